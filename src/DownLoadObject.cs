/*
 * Downloads the files listed for one arID into a local CsInfo folder and its ios or android
 * subfolder, then reports the outcome to returnObj and destroys itself. Start reads the expected
 * size, sends a request for the folder's path and creates the folders. UpdateCsInfoData and then
 * UpdateCardsModelData each take a file listing, queue a GHttpDown for every listed file whose
 * local size differs and add matching sizes to downloadedsize. UpdateCardsModelData also sets
 * IsCheck, which lets Update poll the downloads. Update calls DLoadSuccess when all finish, or
 * DLoadFail on a download error or a ten-second stall.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Text;
using System.Collections.Generic;
using game.GMainMenu;
using game;
//游戏下载器


public class DownLoadObject : MonoBehaviour
{
    private int[] LoadARdata;
    private int LoadARdataID;
    /// <summary>
    /// Selects the CsInfo subfolder, the XmlCollection size entry and the PlayerPrefs key written
    /// on success.
    /// </summary>
    public int arID;
    /// <summary>
    /// Bytes counted so far: downloadedsize plus the live byte count of every queued download,
    /// recomputed by Update each frame.
    /// </summary>
    public float readLoadSize;
    /// <summary>
    /// Bytes of listed files whose local size already matched, so they are counted as done without
    /// being fetched.
    /// </summary>
    private long downloadedsize;
    /// <summary>
    /// Receives SendMessage "DownLoadSuccess" or "DownLoadFail"; when null, the outcome is only
    /// logged.
    /// </summary>
    public GameObject returnObj;

    private string datastr = string.Empty;
    private string downTip = string.Empty;

    private string UpdateTime = string.Empty;
    private string insertMainSql = string.Empty;
    private string ArID_ActiveStrInfo = string.Empty;
    private List<Fileobject> resourceObject = new List<Fileobject>();
    /// <summary>
    /// One entry per mismatched file; each transfer starts inside the GHttpDown constructor, so
    /// adding to this list happens after the download is already running.
    /// </summary>
    List<GHttpDown> ghttpDownLoad = new List<GHttpDown>();



    private int downLoadID = 0;
    private bool DownLoadPause = true;

    private bool IsDone = false;
    private bool IsYichang = false;

    private bool YichangBool = true;
    private string[] card_Img_Array;
    private int _largeID;
    private int iCount;

    /// <summary>
    /// Stays false until the platform listing has been handled, so Update does nothing before every
    /// download is queued.
    /// </summary>
    private bool IsCheck;
    /// <summary>
    /// Seconds since the last stall check; Update resets it every 10 seconds.
    /// </summary>
    private float waitTime=0;

    /// <summary>
    /// Expected total in bytes; it is not read by the completion logic, which counts downloads
    /// instead.
    /// </summary>
    public float filesSize = 1;
    /// <summary>
    /// readLoadSize as it was at the previous stall check.
    /// </summary>
    private float tempReadLoadSize = 0;

    void Awake()
    {       
        // Keeps the object alive across scene loads, so downloads continue until DLoadSuccess or
        // DLoadFail destroys it.
        DontDestroyOnLoad(this.gameObject);        
    }

    void Start()
    {
        // The size entry is in megabytes: "2.5" becomes 2.5 * 1048576 = 2621440 bytes.
        filesSize = (float)Convert.ToDouble(XmlCollection.GetCsInfo(arID).size) * 1024 * 1024;
        HandleMessage.sendGetMainMenuData(GlobalManager.Platform_Str + "/CsInfo/" + arID, 6);
        // The folders are created synchronously here, so they exist before any GHttpDown writes a
        // file into them.
        CreateDir();
    }

    //更新游戏信息
    public void UpdateCsInfoData(Msg_20_1_ msg)
    {
        List<MFileObj> files = new List<MFileObj>();
        files.AddRange(msg.fileList);
        List<string> list = new List<string>();
        foreach(MFileObj f in files)
        {
            // A listed name is used only if it has a dot and resolves to a path below the arID
            // folder; a name such as "../x.dat" is neither downloaded nor added to list.
            if(f.name.Contains(".") && IsInsideFolder(GlobalManager.datapath + "CsInfo/" + arID + "/", GlobalManager.datapath + "CsInfo/" + arID + "/" + f.name))
            {
                list.Add(f.name);
                // A local size different from the listed size queues a fresh download of that
                // file.
                if(f.size != FileUtils.GetDirSize(GlobalManager.datapath + "CsInfo/" + arID + "/" + f.name ))
                {
                    GHttpDown ghttpDown = new GHttpDown(GlobalManager.Urldatapath + "CsInfo/" + arID + "/" + f.name, GlobalManager.datapath + "CsInfo/" + arID + "/" + f.name);
                    ghttpDownLoad.Add(ghttpDown);
                }
                else
                {
                    downloadedsize = downloadedsize + f.size;
                }                
            }
        }

        // Passes the names kept above together with the arID folder.
        FileUtils.DeleteFile(list,GlobalManager.datapath + "CsInfo/" + arID + "/");
        // Platform_ID 2 selects the ios subfolder and any other value selects android; CreateDir
        // and UpdateCardsModelData apply the same test, so the three must stay in agreement.
        if (GlobalManager.Platform_ID == 2)
        {
            HandleMessage.sendGetMainMenuData(GlobalManager.Platform_Str + "/CsInfo/" + arID + "/ios", 7);
        }
        else
        {
            HandleMessage.sendGetMainMenuData(GlobalManager.Platform_Str + "/CsInfo/" + arID + "/android", 7);
        }
    }
    //更新游戏模型信息（ios/android）
    public void UpdateCardsModelData(Msg_20_1_ msg)
    {
        List <string> file_list = new List<string>();
        
        List<MFileObj> files = new List<MFileObj>();
        files.AddRange(msg.fileList);

        string platform_str = "android";
        if (GlobalManager.Platform_ID == 2)
        {
            platform_str = "ios";
        }

        foreach (MFileObj f in files)
        {
            // The same filter as in UpdateCsInfoData, applied to the platform subfolder.
            if (f.name.Contains(".") && IsInsideFolder(GlobalManager.datapath + "CsInfo/" + arID + "/" + platform_str + "/", GlobalManager.datapath + "CsInfo/" + arID + "/" + platform_str + "/" + f.name))
            {
                file_list.Add(f.name);
                if (f.size != FileUtils.GetDirSize(GlobalManager.datapath + "CsInfo/" + arID + "/"+ platform_str + "/" + f.name))
                {
                    GHttpDown ghttpDown = new GHttpDown(GlobalManager.Urldatapath + "CsInfo/" + arID + "/"+ platform_str + "/" + f.name, GlobalManager.datapath + "CsInfo/" + arID + "/" + platform_str + "/" + f.name);
                    ghttpDownLoad.Add(ghttpDown);
                }
                else
                {
                    downloadedsize = downloadedsize + f.size;
                }
            }
        }

        // Setting this last means the first stall check and completion check see downloads from
        // both listings.
        IsCheck = true;
        FileUtils.DeleteFile(file_list, GlobalManager.datapath + "CsInfo/" + arID + "/" + platform_str);
    }

    /// <summary>
    /// True only when path resolves strictly below folder; the folder itself, sibling folders and
    /// paths that cannot be resolved give false.
    /// </summary>
    private static bool IsInsideFolder(string folder, string path)
    {
        try
        {
            string root = Path.GetFullPath(folder);
            // The trailing separator stops ".../12" from matching ".../123/a.png" as a plain
            // prefix.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                root = root + Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(path);
            // The length test excludes the folder itself; the comparison is ordinal, so case
            // differences count as outside.
            return full.Length > root.Length && full.StartsWith(root, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            // An exception from GetFullPath, for example on invalid path characters, counts as
            // outside.
            return false;
        }
    }

    //创建下载目录
    void CreateDir()
    {
        DirectoryInfo dir = new DirectoryInfo(GlobalManager.datapath + "CsInfo/" + arID);
        if (!dir.Exists)
        {
            dir.Create();
        }

        if (GlobalManager.Platform_ID == 2)
        {
            dir = new DirectoryInfo(GlobalManager.datapath  + "CsInfo/" + arID + "/ios");
            if (!dir.Exists)
            {
                dir.Create();
            }
        }
        else
        {
            dir = new DirectoryInfo(GlobalManager.datapath + "CsInfo/" + arID + "/android");
            if (!dir.Exists)
            {
                dir.Create();
            }
        }
    }
    void Update()
    {
        if(!IsCheck)
        {
            return;
        }

        waitTime = waitTime + Time.deltaTime;
        if (waitTime > 10)
        {
            waitTime = 0;

            // No progress over a 10-second window is treated as a failed download.
            if (tempReadLoadSize == readLoadSize)
            {
                IsDone = true;
                IsCheck = false;
                DLoadFail();
            }
            else
            {
                tempReadLoadSize = readLoadSize;
            }
        }

        // Starts from downloadedsize and adds each downloader's byte count. Example: 300 already
        // present, plus 100 and 50 received, gives readLoadSize 450. With no queued downloads the
        // loop does nothing, and success comes on the first checked frame.
        if (!IsDone)
        {
            long tempSize = downloadedsize;
            IsDone = true;
            for (int i = 0; i < ghttpDownLoad.Count; i++)
            {
                tempSize = tempSize + ghttpDownLoad[i].down_size;
                if(!ghttpDownLoad[i].finishDown)
                {
                    IsDone = false;
                }
                // A single downloader that has given up fails the whole set.
                if(ghttpDownLoad[i].YiChang)
                {
                    IsDone = false;
                    IsCheck = false;
                    DLoadFail();
                    break;
                }
            }
            readLoadSize = tempSize ;
            if (IsDone)
            {
                DLoadSuccess();
            }
        }
    }

    //下载成功
    void DLoadSuccess()
    {
        // Stores "1" under "item" plus arID as the record of a completed download.
        PlayerPrefs.SetString("item" + arID, "1");
        if (returnObj != null)
            returnObj.SendMessage("DownLoadSuccess");
        Debug.Log("下载成功了");
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Coroutine that loads card_Img_Array[_largeID] from the arID image folder and writes a PNG
    /// copy one quarter the size with "Thumbs" before the name. It then restarts itself for the
    /// next index until iCount is reached.
    /// </summary>
    IEnumerator GetNewSmall()
    {

        int CompressionRate = 4;

        Texture2D largePic = new Texture2D(10, 10, TextureFormat.ARGB32, false);
        WWW _www = new WWW("file:///" + GlobalManager.datapath + arID + "/image/" + card_Img_Array[_largeID]);
        Debug.Log("file:///" + GlobalManager.datapath + arID + "/image/" + card_Img_Array[_largeID]);
        yield return _www;
        largePic = _www.texture;

        Texture2D newimg = new Texture2D(largePic.width / CompressionRate, largePic.height / CompressionRate, TextureFormat.ARGB32, false);

        for (int i = 0; i < largePic.width; i++)
        {
            for (int j = 0; j < largePic.height; j++)
            {
                // Keeps each pixel whose x and y are both multiples of 4. Example: 800x600 gives
                // 200x150, and source pixel (8,4) lands at (2,1).
                if (i % CompressionRate == 0 && j % CompressionRate == 0)
                {
                    newimg.SetPixel(i / CompressionRate, j / CompressionRate, largePic.GetPixel(i, j));
                }
            }
        }
        newimg.Apply();
        Destroy(largePic);
        File.WriteAllBytes(GlobalManager.datapath + arID + "/image/Thumbs" + card_Img_Array[_largeID], newimg.EncodeToPNG());
        _largeID = _largeID + 1;

        if (_largeID < iCount)
        {
            StartCoroutine(GetNewSmall());
        }
        else
        {
            // After the last image the object destroys itself.
            Destroy(this.gameObject);
        }
    }

    //下载失败
    void DLoadFail()
    {
        // Like DLoadSuccess, this notifies returnObj and destroys the object, but writes no
        // PlayerPrefs entry.
        DownLoadPause = true;
        if (returnObj != null)
            returnObj.SendMessage("DownLoadFail");
        Debug.Log("失败了");
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Writes every UTF-8 byte as a decimal number preceded by a comma: "A" gives ",65", "é" gives
    /// ",195,169", and an empty string gives an empty string.
    /// </summary>
    public static string StringToByte(string oldStr)
    {
        Byte[] StrB = System.Text.Encoding.UTF8.GetBytes(oldStr);
        string ss = string.Empty;
        for (int i = 0; i < StrB.Length; i++)
        {
            ss = ss + "," + StrB[i].ToString();
        }

        return ss;
    }
    /// <summary>
    /// Reverses StringToByte: drops the leading comma, parses each number as a byte and decodes the
    /// bytes as UTF-8, so ",65,66" gives "AB".
    /// </summary>
    public static string ByteToString(string oldUTF)
    {
        string newStr = string.Empty;
        if (oldUTF != string.Empty)
        {
            string oldStr = oldUTF.Substring(1, oldUTF.Length - 1);

            string[] Str = oldStr.Split(',');
            byte[] ByteStr = new byte[Str.Length];
            for (int i = 0; i < Str.Length; i++)
            {
                ByteStr[i] = byte.Parse(Str[i]);
            }

            newStr = System.Text.Encoding.UTF8.GetString(ByteStr, 0, ByteStr.Length);
        }
        return newStr;
    }
}
/// <summary>
/// Pairs a file name with a one-byte type value.
/// </summary>
public class Fileobject
{
    public string fName = string.Empty;
    public byte fType=0;

    public Fileobject(string _fName,byte _fType)
    {
        fName = _fName;
        fType = _fType;
    }
}
