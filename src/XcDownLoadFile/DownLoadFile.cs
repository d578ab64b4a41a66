/*
 * Downloads one URL into "<dataPath>.temp", resuming from the temp file's current length with an
 * HTTP Range request. Progress is reported through public fields on the instance and through two
 * static dictionaries keyed by AR id that every instance shares. run blocks until the transfer
 * ends, and its state moves from Doing to YiChang on any exception.
 */
using System;
using System.Collections.Generic;

namespace XcDownLoadFile
{
    public class DownLoadFile
    {
        /// <summary>
        /// Stored in DownLoadStateDic as a byte.
        /// </summary>
        public enum DownLoadState
        {
            Doing,
            IsDone,
            YiChang
        };
        string m_datapath;
        string m_urlpath;
        string m_filename;
        public bool IsDone;
        public float fileLength;
        public float hasdownedLength;
        public string ErrorStyle;
        public bool StartDown;
        /// <summary>
        /// Running total of bytes counted for each AR id across all instances, including bytes
        /// already on disk when resuming.
        /// </summary>
        public static Dictionary<int, float> DownLoadSize = new Dictionary<int, float>();
        public static Dictionary<int, byte> DownLoadStateDic = new Dictionary<int, byte>();
        int arID;
        /// <summary>
        /// Adds to the AR id's total, creating the entry on first use.
        /// </summary>
        private void AddDownLoadSize(long _size)
        {
            if (DownLoadSize.ContainsKey(arID))
            {
                DownLoadSize[arID] += _size;
            }
            else
            {
                DownLoadSize.Add(arID, _size);
            }
        }

        public System.IO.FileStream FStream;
        public System.IO.Stream myStream;

        /// <summary>
        /// Registers this AR id as Doing, replacing any earlier state for it.
        /// </summary>
        public  DownLoadFile(int _arID,string _urlPath, string _dataPath)
        {
            arID = _arID;
            if (DownLoadStateDic.ContainsKey(arID))
            {
                DownLoadStateDic[arID] = (byte)DownLoadState.Doing;
            }
            else
            {
                DownLoadStateDic.Add(arID, (byte)DownLoadState.Doing);
            }
            m_datapath = _dataPath;
            m_urlpath = _urlPath;
        }

        public void run()
        {
            IsDone = false;
            long startPos = 0;
            // Seeking from Current by the file length, starting at position 0, puts the write
            // pointer at the end of the existing temp file.
            if (System.IO.File.Exists(m_datapath + ".temp"))
            {
                FStream = System.IO.File.OpenWrite(m_datapath + ".temp");
                startPos = FStream.Length;
                FStream.Seek(startPos, System.IO.SeekOrigin.Current); //移动文件流中的当前指针 
            }
            else
            {
                FStream = new System.IO.FileStream(m_datapath + ".temp", System.IO.FileMode.Create);
                startPos = 0;
            }
            try
            {
                ErrorStyle = "none";
                UnityEngine.Debug.Log("33333333");
                System.Net.ServicePointManager.DefaultConnectionLimit = 512;
                UnityEngine.Debug.Log("222222");
                UnityEngine.Debug.Log(m_urlpath);
                System.Net.HttpWebRequest Myrq = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(m_urlpath);
                UnityEngine.Debug.Log("00000000");
                Myrq.Timeout = 300000;
                Myrq.ReadWriteTimeout = 300000;
                UnityEngine.Debug.Log("111111");
                // The first request is used only to learn the full ContentLength.
                fileLength = Myrq.GetResponse().ContentLength;
                UnityEngine.Debug.Log(m_urlpath);
                UnityEngine.Debug.Log(startPos + "777777" + fileLength);

                // When the temp file already has at least that many bytes, nothing is fetched and
                // the download is reported done. For example, 4000 of 10000 bytes resumes with
                // Range 4000, starting hasdownedLength and the size total at 4000.
                if (startPos < fileLength)  //判断是否下载完毕
                {
                    if (startPos > 0)
                    {
                        hasdownedLength = startPos;
                        Myrq = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(m_urlpath);
                        Myrq.AddRange((int)startPos); //设置Range值***核心代码
                        AddDownLoadSize(startPos);
                    }
                    StartDown = true;
                    System.Net.HttpWebResponse myrp = (System.Net.HttpWebResponse)Myrq.GetResponse();//向服务器请求，获得服务器的回应数据流 
                    UnityEngine.Debug.Log("444444444");
                    myStream = Myrq.GetResponse().GetResponseStream();
                    if (myStream.CanTimeout) myStream.ReadTimeout = 3000000;
                    byte[] btArray = new byte[512];
                    int contentSize;
                    // Copies in 512-byte chunks until Read returns 0, adding each chunk to
                    // hasdownedLength and the shared total.
                    contentSize = myStream.Read(btArray, 0, btArray.Length);
                    while (contentSize > 0)
                    {
                        FStream.Write(btArray, 0, contentSize);
                        hasdownedLength = (startPos += contentSize);
                        AddDownLoadSize(contentSize);
                        contentSize = myStream.Read(btArray, 0, btArray.Length);
                    }
                    myStream.Close();  
                }
                UnityEngine.Debug.Log("555555");
                FStream.Close();
                IsDone = true;
                Myrq.Abort();
                UnityEngine.Debug.Log("6666");
            }
            catch (Exception ex)
            {
                // On failure, the state becomes YiChang and StartDown is set. ErrorStyle becomes
                // "timeout" when the exception text contains "timed out", and "disconnect"
                // otherwise. The partial temp file is kept for a later resume.
                DownLoadStateDic[arID] = (byte)DownLoadState.YiChang;
                UnityEngine.Debug.Log(m_urlpath + "hongkong" + ex.ToString());
                StartDown = true;
                if (ex.ToString().Contains("timed out"))
                {
                    ErrorStyle = "timeout";
                }
                else
                {
                    ErrorStyle = "disconnect";
                }
                //服务器出现问题,请重试
                if (myStream != null) myStream.Close();
                FStream.Close();
                IsDone = false;
            }
        }
    }
}
