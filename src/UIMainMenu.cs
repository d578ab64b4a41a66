/*
 * Runs the main menu scene. It loads the XML catalogs once per process and checks Cards.xml
 * against a hash saved while online. It then builds one image tile per entry in MainMenuUrls.xml
 * and fills each tile from disk or from the server. Server replies arrive through
 * UpdateMainMenuData and UpdateVersionData; these fill the list of stale logo files and may start
 * an auto-login or an upgrade prompt. LoadPic polls until that list holds the "finish" marker,
 * then LoadTempTexture walks the tiles one by one, using downLoadID as the shared cursor.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.IO;
using game;

public class UIMainMenu : MonoBehaviour
{
    /// <summary>
    /// Static, so the catalogs load only on the first Awake in the process, not each time the scene
    /// opens.
    /// </summary>
    static bool XmlLoad = false;
    private void Awake()
    {
        if (!XmlLoad)
        {
            XmlLoad = true;
            XmlNewHot.LoadXml();
            XmlType.LoadXml();
            XmlCards.LoadXml();
            XmlCollection.LoadXml();
        }
        // BitConverter.ToString gives hyphen-separated hex pairs. This string is stored while
        // online and compared while offline.
        HashAlgorithm hash = SHA1.Create();
        FileStream fs = new FileStream(GlobalManager.datapath + "Xml/Cards.xml", FileMode.Open);
        byte[] hashbyte= hash.ComputeHash(fs);
        fs.Close();
        string hashstr = System.BitConverter.ToString(hashbyte);
        if (Game.socket.isConnected)
        {
            PlayerPrefs.SetString("CardsXmlHash", hashstr);
        }
        else
        {
            // Offline, a hash that differs from the one saved online empties every catalog list
            // and shows a message dialog after one second. If no hash was ever saved, the empty
            // default never matches either.
            if (PlayerPrefs.GetString("CardsXmlHash", string.Empty) != hashstr)
            {
                isServiceFile = true;
                XmlNewHot.hotList.Clear();
                XmlNewHot.newList.Clear();
                XmlCards.cardsList.Clear();
                XmlType.xmltype.Clear();
                XmlCollection.collectionList.Clear();
                Invoke("ShowDiaLog", 1);
            }
        }
    }
    /// <summary>
    /// Called through Invoke by name, so renaming it breaks the delayed dialog.
    /// </summary>
    void ShowDiaLog()
    {
        HandleMessage.ShowMessageGui(1, "出现非法操作行为,请联网进行修复。", "OnClickOk", null);

    }
	public GameObject UGridObject;
	GameObject[] objectArray;
	string[] ImgName;
    int[] ImgfileSize;
	int imgCount;
	int downLoadID;
    /// <summary>
    /// Set only when the offline hash check fails.
    /// </summary>
    bool isServiceFile;
    bool IsDone;
    bool IsYichang;
    string freeCardList = "101,102,103,104,105,2201,2202,2203,2204,2205,2206,2207,2208";
	void Start(){
		// With no server reply coming, the marker is added at once so LoadPic does not poll
		// forever.
		if (!Game.socket.isConnected)
        {
            mainLogoUpdate.Add("finish");
        }
        // The reply to this request is expected in UpdateMainMenuData, and the version request's
        // reply in UpdateVersionData.
        HandleMessage.sendGetMainMenuData(GlobalManager.Platform_Str + "/MainMenu", 2);
        HandleMessage.sendGetVersionData();
        LoadUI();
	}

	void LoadingObject(){

	}

    /// <summary>
    /// Marks each free card id known to XmlCards as active and free. It saves the accepted ids as a
    /// comma list, then rebuilds mainLogoUpdate from the reply's file list.
    /// </summary>
    public void UpdateMainMenuData(game.GMainMenu.Msg_20_1_ msg)
    {
        List<int> FreeDownCards = new List<int>();
        FreeDownCards.AddRange(msg.freelist);
        string tempStr = string.Empty;
        foreach (int ss in FreeDownCards)
        {
            Debug.Log(ss);
            // Ids unknown to XmlCards are skipped. For example, freelist 101, 999, 102 with 999
            // unknown gives "101,102".
            if (XmlCards.GetCard(ss) != null)
            {
                tempStr = tempStr + ss + ",";
                XmlCards.GetCard(ss).activeBool = true;
                XmlCards.GetCard(ss).freeBool = true;
            }
        }
        if (tempStr != string.Empty)
        {
            // Drops the trailing comma; an empty result is saved as an empty string.
            tempStr = tempStr.Substring(0, tempStr.Length - 1);
        }
        PlayerPrefs.SetString("FreeCardList", tempStr);
        List<MFileObj> fileList = new List<MFileObj>();
        fileList.AddRange(msg.fileList);
        // Clearing first removes the earlier "finish", so LoadPic waits until the new list is
        // complete.
        mainLogoUpdate.Clear();
        foreach (MFileObj ss in fileList)
        {
            // A logo counts as stale when its name has a dot and the server size differs from the
            // local size under MainMenu.
            if (ss.name.Contains(".") && ss.size != FileUtils.GetDirSize(GlobalManager.datapath + "MainMenu/" + ss.name))
            {
                mainLogoUpdate.Add(ss.name);
            }
        }
        mainLogoUpdate.Add("finish");
    }
    /// <summary>
    /// Holds the names of logos to fetch from the server, plus the "finish" marker once the list is
    /// ready. It is read by LoadPic and LoadTempTexture.
    /// </summary>
    List<string> mainLogoUpdate = new List<string>();
    public void UpdateVersionData(game.GUser.Msg_10_0_ msg)
    {
        // State 1 means the version is accepted. Any other state shows the upgrade prompt, which
        // is marked mandatory when bMust is 2.
        if (msg.state == 1)
        {
            int loginStatus = PlayerPrefs.GetInt("VIP.AutoLogin", 0);
            string loginName = PlayerPrefs.GetString("VIP.UserName", null);
            string loginPwd = PlayerPrefs.GetString("VIP.PassWord", null);
            // Auto-login runs only if no one is logged in and the saved auto-login flag is 1.
            if (!Game.role.isLogin && loginStatus == 1)
            {
                SendAutoLogin(loginName, loginPwd);
            }
        }
        else
        {
            GameObject UpgradeObj = Instantiate(Resources.Load("UIPrefabs/MainMenu/UpdateApp")) as GameObject;
            UpgradeObj.GetComponent<MenuUpdateApp>().UpdateAppBool = msg.bMust == 2;
            UpgradeObj.GetComponent<MenuUpdateApp>().updateAppUrl = msg.url;
            UpgradeObj.transform.Find("Label").GetComponent<UILabel>().text = msg.tis;
        }
    }
	//3 初始化MenuUI
	void LoadUI(){

		
		//3.2加载下载Logo
        System.Xml.XmlDocument xd = new System.Xml.XmlDocument();
        // Replacing "&" lets unescaped ampersands in url attributes parse as XML.
        xd.LoadXml(File.ReadAllText(GlobalManager.datapath + "Xml/MainMenuUrls.xml").Replace("&", "&amp;"));
        System.Xml.XmlNode node = xd.DocumentElement;
        // Each "e" child of the root element gives one tile: its logo attribute is the image file
        // name, and its url attribute becomes the button's levelName.
        System.Xml.XmlNodeList nodeList = node.SelectNodes("e");
        imgCount = nodeList.Count;
        int tempID = 0;
        ImgName = new string[imgCount];
        objectArray = new GameObject[imgCount];
        foreach (System.Xml.XmlElement xe in nodeList)
        {
			ImgName[tempID]=xe.GetAttribute("logo");

			GameObject tempObj = Instantiate(Resources.Load("UIPrefabs/MainMenu/Menu_Img")) as GameObject;
			// Tiles are parented under the grid in file order, so index i in objectArray matches
			// ImgName[i].
			tempObj.transform.parent = UGridObject.transform;
			objectArray[tempID] = tempObj;
			tempObj.transform.localScale = new Vector3(1f,1f,1f);

            tempObj.GetComponent<BtnEvent>().levelName = xe.GetAttribute("url");

            tempID += 1;
        }

		//tempID 为个数
		//排列按钮位置
		UGridObject.GetComponent<LoadMenuUIGrid>().imgCount = imgCount;
		// The grid is told the tile count and asked to lay out again on its next update.
		UGridObject.GetComponent<UIGrid>().repositionNow = true;
		// With no entries, no image loading starts.
		if (imgCount > 0)
		{
            downLoadID = 0; 
			LoadPic();
		}
	}
    /// <summary>
    /// Polls every 0.1 s through Invoke until mainLogoUpdate holds "finish", then starts the
    /// texture chain.
    /// </summary>
    void LoadPic()
    {
        if (mainLogoUpdate.Contains("finish"))
            StartCoroutine(LoadTempTexture());///开启协同
        else
            Invoke("LoadPic", 0.1f);
    }
    /// <summary>
    /// Loads the tile at downLoadID, then starts a new run of itself for the next index until
    /// imgCount is reached.
    /// </summary>
    IEnumerator LoadTempTexture()
	{
		///加载远程图片，采用www进行连接加载

        if (!Game.socket.isConnected)
        {
            // Offline, tiles whose file is missing are skipped by moving downLoadID forward to the
            // first existing file. If none exist, downLoadID reaches imgCount and nothing loads.
            for (int i = downLoadID; i < imgCount; i++)
            {
                if (File.Exists(GlobalManager.datapath + "MainMenu/" + ImgName[downLoadID]))
                {
                    break;
                }
                else
                {
                    downLoadID++;
                }
            }

		}

        if (downLoadID < imgCount)
        {
            string LogoImgpath = "file:///" + GlobalManager.datapath + "MainMenu/" + ImgName[downLoadID];
            bool updateFileBool = false;
            FileInfo imgFileInfo = new FileInfo(GlobalManager.datapath + "MainMenu/" + ImgName[downLoadID]);
            // A logo comes from the server when it is listed as stale or is missing locally;
            // otherwise it is read from disk through a file URL.
            if (mainLogoUpdate.Contains(ImgName[downLoadID]) || !imgFileInfo.Exists)
            {
                updateFileBool = true;
                LogoImgpath = GlobalManager.Urldatapath + "MainMenu/" + ImgName[downLoadID];
            }
            WWW wwwdownload = new WWW(LogoImgpath); //使用GET方式请求基础连接
            yield return wwwdownload;
            // A failed request only logs. The chain still moves on to the next tile below.
            if (wwwdownload.error != null)
            {
                //保存文件出错时，将链接地址写入输出文本中
                Debug.Log("文件出错" + LogoImgpath);
            }
            else
            {
                ///将下载的资源赋予UITexture
                if (updateFileBool)
                {
                    // Removing the name means a later pass reads the fresh file from disk.
                    mainLogoUpdate.Remove(ImgName[downLoadID]);
                    // The bytes are written only if the resolved path stays inside MainMenu.
                    if (IsInsideFolder(GlobalManager.datapath + "MainMenu/", ImgName[downLoadID]))
                    {
                        System.IO.File.WriteAllBytes(GlobalManager.datapath + "MainMenu/" + ImgName[downLoadID], wwwdownload.bytes);
                    }
                }
                objectArray[downLoadID].transform.FindChild("Img").GetComponent<UITexture>().mainTexture = wwwdownload.texture;
                ///将本次的资源加入到资源池中，加入到 GlobalManager.resourceDestroy 中的资源会在下次进入UI场景时释放，避免爆内存警告
                GlobalManager.resourceDestroy.Add(wwwdownload.texture);

            }

            // Moves the cursor past this tile whether or not the load succeeded.
            downLoadID = downLoadID + 1;
            if (downLoadID < imgCount)
            {
                StartCoroutine(LoadTempTexture());
            }
        }

	}
	

	void Update(){
		// Both the Escape key and the Menu key open the quit dialog.
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu))
		{
			ExitDialog();
		}
	}

	void ExitDialog()
	{
		// The name check keeps a second QuitApp dialog from opening while one exists.
		if(GameObject.Find("QuitApp") == null)
			{
				GameObject tempObj = Instantiate(Resources.Load("UIPrefabs/MainMenu/QuitApp")) as GameObject;
				tempObj.name="QuitApp";
			}
	}

   /// <summary>
   /// On platform 2, reads every AR id from ARinfo.db and expands each one's active item list into
   /// ids of the form arID*100 + item. For example, AR id 3 with "5,12" gives 305 and 312. Other
   /// platforms send the device id instead.
   /// </summary>
   public static void ActiveInfo()
    {
        if (GlobalManager.Platform_ID == 2)
        {
            if (File.Exists(GlobalManager.datapath + "ARinfo.db"))
            {
                SqlDataOpt sql = new SqlDataOpt();
                int[] arIDArray = sql.GetArIDList();

                int tempInt = 0;
                int cardID = 0;
                string tempStr =null;
                string[] tempArr =null;
                List<int> actList = new List<int>();
                for (int i = 0; i < arIDArray.Length; i++)
                {
                    tempInt = (arIDArray[i])*100;
                    tempStr = sql.Get_Item_Active(arIDArray[i]);
                    // Each entry must be an integer; int.Parse throws on anything else, including
                    // an empty item string.
                    tempArr = tempStr.Split(',');
                    for (int j = 0; j < tempArr.Length; j++)
                    {
                        cardID = int.Parse(tempArr[j]);
                        actList.Add(tempInt +cardID);
                    }
	
                }
              // On platform 2, nothing is sent if ARinfo.db does not exist.
              SendCardInfoMove("2", "1", actList);
            }

        }
        else
        {
            SendCardInfoMove("1", SystemInfo.deviceUniqueIdentifier,null);
        }

    }
   public static void SendCardInfoMove(string type,string id,List<int> list)
    {
        HandleMessage.SendActiveInfoMove(type,id,list);
    }
    /// <summary>
    /// Posts the saved credentials over HTTP. A reply longer than one character is read as JSON
    /// with userId and randFlag, which are sent on through HandleMessage.SendLogin and stored on
    /// Game.role.
    /// </summary>
    public void SendAutoLogin(string username,string pwd)
    {
        // After an explicit logout, auto-login does nothing.
        if (Game.role.isLogout)
        {
            return;
        }
        // Both credentials are URL-escaped before they go into the form body.
        string tempStr = net.GHttp.HttpPost(net.GHttp.plamUrl + "/UserSystem/client/user_login.action", "platformId=" + net.GHttp.plamId + "&username=" + System.Uri.EscapeDataString(username)+"&password=" + System.Uri.EscapeDataString(pwd));
        
        if (tempStr.Length > 1)
        {

            Dictionary<string, object> userinfo = Json.Deserialize(tempStr) as Dictionary<string, object>;
            int tempUserID = int.Parse(userinfo["userId"].ToString());
            string tempRandflag = userinfo["randFlag"].ToString();
            HandleMessage.SendLogin(tempUserID, tempRandflag);
            Game.role.userId = tempUserID;
            Game.role.userName = username;
            Game.role.passWord = pwd;
            Game.role.randFlag = tempRandflag;
            PlayerPrefs.SetInt("VIP.LoginStatus", 1);
        }
        else
        {
            // A one-character reply of "7" shows a server-error dialog. Other short replies are
            // ignored without a message.
            if (tempStr == "7")
            {
                HandleMessage.ShowMessageGui(1, "服务器异常, 请稍后再试", "OnClickOk", null);
            }
        }
    }

    /// <summary>
    /// Returns true only when folder + fileName resolves to a path under folder. A separator is
    /// appended so that a sibling such as "MainMenu2" does not match, and a name like "../x"
    /// returns false. Any exception from path resolution also returns false.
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

    private float showTime = 0;
    /// <summary>
    /// Opens in the system browser the URL returned by XmlGetUrl.LoadXml.
    /// </summary>
    void GetInfoUrl()
    {
       
        Application.OpenURL(XmlGetUrl.LoadXml());
    }
}
