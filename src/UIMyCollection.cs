/*
 * Shows the user's own collections as a one-column list, one row per entry from
 * XmlCollection.GetMyCollections. Each row is marked openable when its content was downloaded, or
 * given a download button when it was not. The list rows are then refined by the server's CsInfo
 * size reply. Row images load one by one once LoadMyCollection.collectionFile holds its "finish"
 * marker, with arIDarray, objectArray and downLoadID shared by index across these methods.
 * CollectionSort resets the scroll panel and repeats itself until the panel settles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using game;
using System.IO;

using Object = UnityEngine.Object;


public class UIMyCollection : MonoBehaviour
{
    /// <summary>
    /// Reset to false on every Start.
    /// </summary>
    static public bool MyCollection = false;
    public GameObject UIGrid;
    public GameObject TipsObj;

    float scaleGameObject;
    GameObject[] objectArray;
    int objCount;
    int checkID;
    int downLoadID;
    List<CollectionObj> collectionlistObj = new List<CollectionObj>();

    void Awake()
    {
        // A screen-aspect factor relative to 1280×768. For example, 1920×1080 gives 2457600 /
        // 829440 ≈ 2.96.
        scaleGameObject = (float)Screen.width * 1280 / (768 * Screen.height);
    }

    void Start()
    {
        // In FreeAR mode, the back button leads to the FreeAR scene.
        if (GlobalManager.FreeAR_Bool)
        {
            GameObject BackBtn = GetComponent<KeyboardEvent>().BackBtn;
            BackBtn.GetComponent<SenceChange>().levelName = SenceChange.LevelName.FreeAR;
        }

        MyCollection = false;
        collectionlistObj = XmlCollection.GetMyCollections();//获得自己的图集

        ///生成图集层级
        LoadCollectionData();
    }
    private int[] arIDarray;
    public void LoadCollectionData()
    {
        // Destroys earlier objects and stops running loaders before rebuilding, so a reload does
        // not write into arrays that are about to be replaced.
        GlobalManager.DestroyObject();
        StopAllCoroutines();
        objCount = collectionlistObj.Count;
        arIDarray = new int[objCount];
        objectArray = new GameObject[objCount];
        int tempID = 0;
        downLoadID = 0;
        TipsObj.SetActive(false);
        UIGrid.GetComponent<UIGrid>().maxPerLine = 1;
        // The tips object shows only when there are no collections.
        if (objCount == 0)
        {
            TipsObj.SetActive(true);
        }
        foreach (CollectionObj tempobj in collectionlistObj)
        {
            arIDarray[tempID] = tempobj.id;
            GameObject listObj = Instantiate(Resources.Load("UIPrefabs/MyCollections/myCollection")) as GameObject;
            listObj.transform.parent = UIGrid.transform;
            listObj.name = "CsObj" + tempobj.id;
            objectArray[tempID] = listObj;
            listObj.transform.localScale = new Vector3(1, 1, 1);
            // Rows start far off to the left; the grid reposition below moves them into place.
            listObj.transform.localPosition = new Vector3(-2000, 1, 1);
            listObj.GetComponent<collectionClass>().arID = arIDarray[tempID];
            listObj.transform.FindChild("Item_Img").GetComponent<UITexture>().color = new Color(1, 1, 1, 0.9f);
            // A row counts as downloaded only when its PlayerPrefs flag "item<id>" is "1" and its
            // CsInfo folder is non-empty. A click on such a row then calls OpenCs.
            if (PlayerPrefs.GetString("item" + tempobj.id, "0") == "1" && FileUtils.GetDirSize(GlobalManager.datapath + "CsInfo/" + tempobj.id) > 0)
            {
                // In FreeAR mode, downloaded rows hide their download button.
                if (GlobalManager.FreeAR_Bool)
                {
                    listObj.GetComponent<collectionClass>().BtndownLoad.SetActive(false);
                }
                listObj.GetComponent<UIButtonMessage>().functionName = "OpenCs";
            }
            else
            {
                // Rows that are not downloaded get an orange download label, and clicking the row
                // itself does nothing.
                GameObject downBtn = listObj.GetComponent<collectionClass>().BtndownLoad;
                downBtn.GetComponentInChildren<UILabel>().text = "下载\ndownload";
                downBtn.GetComponentInChildren<UILabel>().color = new Color(1, 0.6509803921568628f, 0);
                downBtn.GetComponent<UIButtonMessage>().functionName = "DownLoad";
                listObj.GetComponent<UIButtonMessage>().functionName = string.Empty;
            }
            listObj.transform.FindChild("Item_Title").GetComponent<UILabel>().text = tempobj.name;
            listObj.transform.FindChild("Item_Title_En").GetComponent<UILabel>().text = tempobj.enname;
            listObj.transform.FindChild("Item_FileSize").GetComponent<UILabel>().text = tempobj.size + "M";
            listObj.transform.FindChild("Item_Count").GetComponent<UILabel>().text = tempobj.pnum + "P";
            tempID++;
        }
        UIGrid.GetComponent<UIGrid>().repositionNow = true;
        CollectionSort();

        // Images and the update check run only when at least one row exists.
        if (objCount > 0)
        {
            LoadCsPic();
            CheckUpdate();
        }

    }
    /// <summary>
    /// Asks the server for CsInfo folder sizes; the reply is expected in CheckUpdateCsInfoData.
    /// </summary>
    public void CheckUpdate()
    {
        checkID = 0;
        if (objCount > 0)
        {
            HandleMessage.sendGetMainMenuData(GlobalManager.Platform_Str + "/CsInfo", 8);
        }
    }
    /// <summary>
    /// For each server entry, finds the matching row by AR id. If the server size differs from the
    /// local CsInfo folder size, the row's button is shown and turned into an update or a download
    /// action.
    /// </summary>
    public void CheckUpdateCsInfoData(game.GMainMenu.Msg_20_1_ msg)
    {
        List<MFileObj> fileList = new List<MFileObj>();
        fileList.AddRange(msg.fileList);
        foreach (MFileObj ss in fileList)
        {
            bool isCurAr = false;
            int tempObjID = 0;
            // Every file-list name must be numeric; Convert.ToInt32 throws otherwise.
            int arid = System.Convert.ToInt32(ss.name);
            for (int i = 0; i < arIDarray.Length;i++ )
            {
                if (arid ==arIDarray[i])
                {
                    tempObjID = i;
                    isCurAr = true;
                    break;
                }
            }
            // Entries with no matching row are ignored, even when their sizes differ.
            if (ss.size != FileUtils.GetDirSize(GlobalManager.datapath + "CsInfo/" + arid) && isCurAr)
            {

                GameObject downBtn = objectArray[tempObjID].GetComponent<collectionClass>().BtndownLoad;
                downBtn.SetActive(true);
                // With the button collider disabled, only the row click is cleared and the label
                // is left as it is.
                if (downBtn.GetComponent<BoxCollider>().enabled)
                {
                    // Local content plus the saved "1" flag means an update (cyan label). Anything
                    // else means a fresh download (orange label).
                    if (FileUtils.GetDirSize(GlobalManager.datapath + "CsInfo/" + arid) > 0 && PlayerPrefs.GetString("item" + arid, "0") == "1")
                    {
                        downBtn.GetComponentInChildren<UILabel>().text = "更新\nupdate";
                        downBtn.GetComponentInChildren<UILabel>().color = new Color(0, 1, 1);
                        objectArray[tempObjID].GetComponent<UIButtonMessage>().functionName = string.Empty;
                        downBtn.GetComponent<UIButtonMessage>().functionName = "DownLoad";
                    }
                    else
                    {
                        downBtn.GetComponentInChildren<UILabel>().text = "下载\ndownload";
                        downBtn.GetComponentInChildren<UILabel>().color = new Color(1, 0.6509803921568628f, 0);
                        downBtn.GetComponent<UIButtonMessage>().functionName = "DownLoad";
                        objectArray[tempObjID].GetComponent<UIButtonMessage>().functionName = string.Empty;
                    }
                }
                else
                {
                    objectArray[tempObjID].GetComponent<UIButtonMessage>().functionName = string.Empty;
                }

            }

        }
    }
    /// <summary>
    /// Puts the grid back at x 0, sets the panel clip centre to (0, -640) and the panel position to
    /// (0, 538, -1), then checks again after 0.5 s.
    /// </summary>
    public void CollectionSort()
    {
        CancelInvoke("CateReSort");
        ///重新init左右Grid，并刷新Grid位置
        UIGrid.transform.localPosition = new Vector3(0, UIGrid.transform.localPosition.y, UIGrid.transform.localPosition.z);

        Vector4 tempClip = UIGrid.transform.parent.GetComponent<UIPanel>().clipRange;
        tempClip.x = 0;
        tempClip.y = -640;
        UIGrid.transform.parent.GetComponent<UIPanel>().clipRange = tempClip;
        UIGrid.transform.parent.localPosition = new Vector3(0, 538, -1);
        Invoke("CheckCollectionSort", 0.5f);
    }
    void CheckCollectionSort()
    {
        // While the panel sits more than 1 unit off x 0, the reset runs again after 0.2 s.
        if (Mathf.Abs(UIGrid.transform.parent.localPosition.x) > 1)
        {
            Invoke("CollectionSort", 0.2f);
        }
    }
    #region----------------Tab图片加载及点击响应-------
    /// <summary>
    /// Polls every 0.1 s until the collection list is final, then starts loading images from index
    /// 0.
    /// </summary>
    public void LoadCsPic()
    {
        if (LoadMyCollection.collectionFile.Contains("finish"))
        {
            Debug.Log("加载图集图片");
            downLoadID = 0;
            StartCoroutine(LoadCsTexture());//开启协同
        }
        else
            Invoke("LoadCsPic", 0.1f);
    }
    /// <summary>
    /// Loads the image for row downLoadID, then starts a new run of itself for the next row until
    /// objCount is reached.
    /// </summary>
    IEnumerator LoadCsTexture()
    {
        ///加载远程图片，采用www进行连接加载
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Offline, rows whose logo file is missing are skipped. If none exist, no image loads.
            for (int i = downLoadID; i < objCount; i++)
            {
                string temptypeLogoName = XmlCollection.GetCsInfo(arIDarray[downLoadID]).logo;
                if (File.Exists(GlobalManager.datapath + "Collections/" + temptypeLogoName))
                {
                    break;
                }
                else
                {
                    downLoadID++;
                }
            }
        }

        if (downLoadID < objCount)
        {
            ///初始化后台服务器路径 和 本地资源路径及请求信息
            bool UpdateBool = false;
            string logoname = XmlCollection.GetCsInfo(arIDarray[downLoadID]).logo;
            string img_url = "file:///" + GlobalManager.datapath + "Collections/" + logoname;
            // Only logos listed in collectionFile are fetched from the server; all others are read
            // from the local Collections folder.
            if (LoadMyCollection.collectionFile.Contains(logoname))
            {
                UpdateBool = true;
                img_url = GlobalManager.Urldatapath + "Collections/" + logoname;
            }
            WWW wwwdownload = new WWW(img_url); //使用GET方式请求基础连接
            yield return wwwdownload;
            if (wwwdownload.error != null)
            {
                //保存文件出错时，将链接地址写入输出文本中
                Debug.Log("文件出错" + img_url);
            }
            else
            {
                ///将下载的资源赋予UITexture
                if (UpdateBool)
                {
                    // Once the name is removed, a later load reads the freshly written local file.
                    LoadMyCollection.collectionFile.Remove(logoname);
                    // The bytes are saved only if the resolved path stays inside Collections.
                    if (IsInsideFolder(GlobalManager.datapath + "Collections/", logoname))
                    {
                        System.IO.File.WriteAllBytes(GlobalManager.datapath + "Collections/" + logoname, wwwdownload.bytes);
                    }
                }
                objectArray[downLoadID].transform.FindChild("Item_Img").GetComponent<UITexture>().mainTexture = wwwdownload.texture;
                ///将本次的资源加入到资源池中，加入到 GlobalManager.resourceDestroy 中的资源会在下次进入UI场景时释放，避免爆内存警告
                GlobalManager.resourceDestroy.Add(wwwdownload.texture);
            }

            // Moves the cursor on even after a failed request, so one bad image does not stop the
            // rest.
            downLoadID = downLoadID + 1;
            if (downLoadID < objCount)
            {
                StartCoroutine(LoadCsTexture());
            }
        }
    }
    #endregion---------------Tab图片加载及点击响应-------
    /// <summary>
    /// Same containment check as in UIMainMenu: true only when the combined path resolves under
    /// folder. Exceptions give false.
    /// </summary>
    private static bool IsInsideFolder(string folder, string fileName)
    {
        try
        {
            string baseFull = Path.GetFullPath(folder);
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(folder + fileName);
            return full.StartsWith(baseFull, System.StringComparison.Ordinal);
        }
        catch (System.Exception)
        {
            return false;
        }
    }
    public void OnClickObj(int _objID)
    {

    }
}
