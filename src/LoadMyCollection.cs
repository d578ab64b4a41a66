/*
 * Keeps a static list of collection image names that must be fetched again, ending with a "finish"
 * marker that UIMyCollection.LoadCsPic waits for. When connected, the list is filled later by the
 * server reply.
 */
using UnityEngine;
using game;
using System.Collections.Generic;

public class LoadMyCollection : MonoBehaviour
{
    private void Awake()
    {
        LoadData();
    }
    void Start()
    {
    }
    public void LoadData()
    {
        if (Game.socket.isConnected)
        {
            HandleMessage.sendGetMainMenuData(GlobalManager.Platform_Str + "/Collections", 5);
        }
        else
        {
            // Offline, only the marker is added, so waiting loaders go ahead with local files.
            collectionFile.Clear();
            collectionFile.Add("finish");
        }
	}
    public void UpdateCollectionData(game.GMainMenu.Msg_20_1_ msg)
    {
        List<MFileObj> fileList = new List<MFileObj>();
        fileList.AddRange(msg.fileList);
        collectionFile.Clear();
        foreach (MFileObj ss in fileList)
        {
            // A name is kept when it contains a dot and its size differs from the local file's
            // size.
            if (ss.name.Contains(".") && ss.size != FileUtils.GetDirSize(GlobalManager.datapath + "Collections/" + ss.name))
            {
                collectionFile.Add(ss.name);
            }
        }
        collectionFile.Add("finish");
    }
	public static List<string> collectionFile = new List<string>();

}
