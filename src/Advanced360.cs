/*
 * Plays a sequence of encoded images from one data file, one frame per button press, on this
 * object's material. Start reads comma-separated byte lengths from a text file, turns them into
 * start offsets and keeps the data file open; ShowPic seeks to the frame at playid and decodes it;
 * OnDestroy closes the stream.
 */
using UnityEngine;


/// <summary>
/// 逐帧图片浏览
/// </summary>
public class Advanced360 : MonoBehaviour
{
    private int[] picLength;
    private int[] picPos;
    private System.IO.FileInfo picfile;
    private int playid = 0;
    private System.IO.FileStream fileStream;
    private Texture2D tx;

    void Start()
    {
        string text = System.IO.File.ReadAllText(Application.persistentDataPath + "/dodo.txt");

        string[] len = text.Split(',');
        picLength = new int[len.Length];
        picPos = new int[len.Length];
        int pos = 0;
        // Each offset is the sum of the lengths before it, so lengths "100,200,50" give offsets 0,
        // 100 and 300.
        for (int i = 0; i < picLength.Length; ++i)
        {
            picPos[i] = pos;
            picLength[i] = System.Convert.ToInt32(len[i]);
            pos += picLength[i];
        }

        picfile = new System.IO.FileInfo(Application.persistentDataPath + "/dodo.dat");
        fileStream = picfile.OpenRead();
    }
    void ShowPic()
    {
        if (playid >= 0 && playid < picLength.Length)
        {
            fileStream.Position = picPos[playid];
            byte[] myByte = new byte[picLength[playid]];
            fileStream.Read(myByte, 0, picLength[playid]);

            // The 128x128 size is replaced by LoadImage with the encoded image's own size. The
            // frame shown before is freed.
            Destroy(tx);
            tx = new Texture2D(128, 128, TextureFormat.ARGB32, false);
            tx.LoadImage(myByte);
            renderer.material.mainTexture = tx;
        }
        else
        {
            // An index outside the frames resets to -1, so "next" then brings it to 0 and the
            // sequence restarts.
            playid = -1;
        }
    }
    // Update is called once per frame
    void Update()
    {

    }
    void OnDestroy()
    {
        if (fileStream != null)
            fileStream.Close();
    }
    void OnGUI()
    {
        // "next" shows the current index and then advances, while "last" steps back first and then
        // shows.
        if (GUI.Button(new Rect(0, 0, 100, 50), "next"))
        {
            ShowPic();
            ++playid;
        }
        if (GUI.Button(new Rect(0, 100, 100, 50), "last "))
        {
            --playid;
            ShowPic();
        }
    }
}
