/*
 * Static HTTP helpers built on WebClient and HttpWebRequest. The getBytesByUrl and getStrByUrl
 * methods perform plain GETs, and HttpPost sends a form-encoded string. Post wraps a protobuf body
 * in a CMsg, sends it to postUrl through requestPost and parses the reply bytes as a CMsg.
 * requestPost handles one request at a time and turns any exception into a null result.
 */
using net;
using System;
using System.Web;
using System.IO;
using System.Text;

namespace net
{
    public class GHttp
    {
        /// <summary>
        /// PLATFORM_URL overrides the default platform address.
        /// </summary>
        public static string plamUrl = Environment.GetEnvironmentVariable("PLATFORM_URL") ?? "http://203.0.113.10:8010";
        public static int plamId = 5;

        /// <summary>
        /// POST_URL overrides the default; Post sends every message here.
        /// </summary>
        static string postUrl = Environment.GetEnvironmentVariable("POST_URL") ?? "http://192.168.15.19:5000";
        static string getUrl = "";


        public static byte[] getBytesByUrl(string url)
        {
            System.Net.WebClient w = new System.Net.WebClient();

            byte[] vs = w.DownloadData(url);
            return vs;
        }

        public static string getStrByUrl(string url)
        {
            System.Net.WebClient w = new System.Net.WebClient();

            return w.DownloadString(url);
        }

        public static game.GMsg.CMsg Post(int evt1, int evt2, ProtoBuf.IExtensible body)
        {
            game.GMsg.CMsg msg = new game.GMsg.CMsg();
            // Packs both event numbers into one value, for example evt1 3 with evt2 5 gives 305,
            // so evt2 must stay within 0 to 99 to be recovered.
            msg.evt = evt1 * 100 + evt2;
            // The body is serialised first and embedded as bytes inside the outer CMsg.
            msg.msgbody = ProtoBuf.Serializer.serialize(body);
            byte[] b = ProtoBuf.Serializer.serialize(msg);
            UnityEngine.Debug.Log("发送:evt=" + evt1 + ",size:" + b.Length);
            byte[] returnData = requestPost(postUrl, b);
            // A null or empty reply, which includes any failure inside requestPost, makes Post
            // return null.
            if (returnData != null && returnData.Length > 0)
            {
                foreach(var v in returnData)
                {
                    UnityEngine.Debug.Log(v);
                }
                string returnStr = System.Text.Encoding.UTF8.GetString(returnData);
                UnityEngine.Debug.Log(returnStr);
                game.GMsg.CMsg reMsg = ProtoBuf.Serializer.deserialize<game.GMsg.CMsg>(returnData);
                return reMsg;
            }
            return null;
        }
        public static string HttpPost(string Url, string postDataStr)
        {
            System.Net.HttpWebRequest request = 
                (System.Net.HttpWebRequest)System.Net.WebRequest.Create(Url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            // The length is counted in UTF-8 bytes, not characters, so "é" counts as 2.
            request.ContentLength = Encoding.UTF8.GetByteCount(postDataStr);
            // No byte-order mark: the body is exactly ContentLength bytes.
            using (Stream myRequestStream = request.GetRequestStream())
            using (StreamWriter myStreamWriter = new StreamWriter(myRequestStream, new UTF8Encoding(false)))
            {
                myStreamWriter.Write(postDataStr);
            }
            using (System.Net.WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
        public static byte[] requestPost(string url, byte[] data)
        {
            // Locks on the static postUrl string, so concurrent callers wait and requests run one
            // after another, each blocking its caller.
            lock (GHttp.postUrl)
            {
                try
                {
                    // An empty or null URL returns null without sending anything.
                    if (url == null || url.Equals(""))
                    {
                        return null;
                    }
                    UnityEngine.Debug.Log("1");
                    System.Net.WebClient client = new System.Net.WebClient();
                    UnityEngine.Debug.Log("2");
                    client.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
                    UnityEngine.Debug.Log("3" + url + "," + data.Length);
                    byte[] vs = client.UploadData(url, "POST", data);
                    UnityEngine.Debug.Log("4");
                    UnityEngine.Debug.Log("收到:" + vs.Length);
                    return vs;
                }
                catch (System.Exception)
                {
                    UnityEngine.Debug.Log("requestPost请求出错");
                }
                return null;
            }
        }

    }
}
