/*
 * Connects the game socket to the Unity UI. sendMsg wraps each outgoing request in a CMsg envelope
 * whose evt is group*100+sub. Update takes queued replies from Game.listMsg one per frame, and
 * doMsg routes them to the login (group 10) or main menu (group 20) handlers. Handlers deserialize
 * the body into the matching reply type, then write into Game.role, Game.roleData and XmlCards
 * cards, or call scene objects found by name. Senders open a loading view with ShowLoading, and
 * doMsg calls DestroyLoading for every reply that arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using game.GMsg;
using game.GMainMenu;
using game.GUser;
using ProtoBuf;

public class HandleMessage:MonoBehaviour
{
   /// <summary>
   /// Holds the type last given to SendReferrer so RecvReferrer can read it when the reply arrives;
   /// if two referrer requests go out before a reply, the later type is the one read.
   /// </summary>
   private static int _referrerFlag;
   
	/// <summary>
	/// 发送消息
	/// </summary>
	static void sendMsg(int event1, int event2, IExtensible body)
	{
		CMsg msg = new CMsg();
		// Packs group and sub-event into one code, e.g. (10, 2) becomes 1002; doMsg splits it back
		// with /100 and %100, so event2 must stay within 0 to 99 to round-trip.
		msg.evt = event1 * 100 + event2;
		// A null body, as SendLogout passes, sends the envelope with msgbody unset and skips the
		// debug log.
		if (body == null)
		{
     		Game.socket.Send(msg);
			return;
		}
		msg.msgbody = Serializer.serialize(body);
	    Game.socket.Send(msg);
	    Debug.Log("send " + event1+"_"+event2);
	}
	public void doMsg(CMsg msg)
	{
		int evt1 = msg.evt/100;
		// Closes the loading view with the full code, e.g. 2004 for the reply to SendActiveCard,
		// before any other step, so it also runs for replies with no body.
		DestroyLoading(msg.evt);
		
		// The tip is shown before the body check, so a message carrying only tis text still
		// reaches the user.
		if (!string.IsNullOrEmpty(msg.tis))
		{
			// Swaps two simplified Chinese words, login and account, for their traditional forms
			// before display.
			ShowMessageGui(1,msg.tis.Replace("登录","登錄").Replace("账号","帳號"),"OnClickOk",null);	
		}
		
		if (msg.msgbody == null)
		{
			return;
		}

		Debug.Log("reve evt1:" + evt1 + ",evt2:" + msg.evt % 100);
		switch (evt1)
		{
			case 10:
				LoginHandler(msg);
				break;
			
			case 20:
				MainMenuHandles(msg);
				break;
		}
	}
	
	void Update(){
       // Only one message is handled per frame, so a burst of replies is spread over several
       // frames in arrival order. It leaves the queue first, so one whose handler throws is not
       // handled again each frame ahead of the rest.
       if (Game.listMsg.Count > 0)
		{
			lock (Game.listMsg)
			{
				CMsg msg = Game.listMsg[0];
				Game.listMsg.Remove(msg);
				doMsg(msg);
			}
		}
    }
 
    //提示框
 	public static void ShowMessageGui(int type,string content,string function1,string function2)
 	{
 		TipsData _data = new TipsData();
 		_data.TipsType = type;
		_data.TipsText = content;
		_data.TipsListener_1 = function1;
		_data.TipsListener_2 = function2;
 		
 		GameObject _tipsCon = GameObject.Find("TipsController");
 		if(_tipsCon == null)
 		{
 			_tipsCon = Instantiate(Resources.Load("UIPrefabs/Dialog/Tips/TipsController")) as GameObject;
 			// The rename drops Unity's "(Clone)" suffix so the next GameObject.Find call reuses
 			// this controller instead of loading another.
 			_tipsCon.name = "TipsController";
 		}
 		
 		UICommonTipsController _tipsController = _tipsCon.GetComponent<UICommonTipsController>();
 		_tipsController.AddTipsData(_data);
 		_tipsController.CreatTips(_data);
 	}
 	
 	public static void ShowLoading(int type,int evt1,int evt2)
 	{
  		GameObject _loadingCon = GameObject.Find("LoadingController");
 		if(_loadingCon == null)
 		{
 			_loadingCon = Instantiate(Resources.Load("UIPrefabs/Common/LoadingController")) as GameObject;
 			_loadingCon.name = "LoadingController";
 		}
 		UILoadingController _loadingController = _loadingCon.GetComponent<UILoadingController>();
 		
 		// Type 1 and 2 pick between two display methods; any other type only makes sure the
 		// controller exists. Every caller in HandleMessage passes 1.
 		switch (type)
		{
			case 1:
				_loadingController.ShowLoadingGui(evt1,evt2);
				break;
			case 2:
			    _loadingController.ShowLoadingGuis(evt1,evt2);
				break;
		}
 	}
 	
 	/// <summary>
 	/// Does nothing when no loading controller exists yet, which lets doMsg call it for every
 	/// reply.
 	/// </summary>
 	public static void DestroyLoading(int chackMark)
 	{
 		GameObject _loadingCon = GameObject.Find("LoadingController");
 		if(_loadingCon != null)
 		{
 			UILoadingController _loadingController = _loadingCon.GetComponent<UILoadingController>();
	 		_loadingController.DestroyLoadingGui(chackMark);
 		}
 	}

	/// <summary>
	/// 处理登录消息
	/// </summary>
	static void LoginHandler(CMsg msg)
    {
    	// Group 10 replies by sub-event: 0 version, 1 referrer, 2 login, 4 logout; sub-event 3 and
    	// any other value are dropped.
    	int evt2 = msg.evt % 100;
        switch (evt2)
		{
             case 0://获取服务器版本号
				RecvVersionData(msg);
                break;
            case 1://提交推荐人
				RecvReferrer(msg);
                break;
            case 2://登录请求
				RecvLogin(msg);
                break;
            case 4://退出请求
				RecvLogOut(msg);
                break;
		}
    }
    
    /// <summary>
	/// 请求版本信息
	/// </summary>
	public static void sendGetVersionData()
	{
		Msg_10_0 msg = new Msg_10_0();
		msg.plam = GlobalManager.Platform_ID;
		msg.verstion = Game.version;
		sendMsg(10, 0, msg);
	}
	
	/// <summary>
	/// 发送推荐人
	/// </summary>
	public static void SendReferrer(int code,int type)
	{
		Msg_10_1 msg = new Msg_10_1();
		msg.recomuid = code;
		msg.flag = type;
		_referrerFlag = type;
		sendMsg(10, 1, msg);
		ShowLoading(1, 10, 1);
	}
 
	/// <summary>
	/// 发送登入
	/// </summary>
	public static void SendLogin(int uid,string code)
	{
		Msg_10_2 msg = new Msg_10_2();
		msg.uid = uid;
		msg.randFlag = code;
		sendMsg(10, 2, msg);
		ShowLoading(1, 10, 2);
	}

	/// <summary>
	/// 发送登出
	/// </summary>
	public static void SendLogout()
	{
		// Deactivates every card not marked free before sending, so only free cards stay active,
		// without waiting for the server.
		foreach (CardObj obj in XmlCards.cardsList)
		{
			if (!obj.freeBool)
			{
				obj.activeBool = false;
			}
		}
		sendMsg(10, 4, null);
		Game.role.isLogin = false;
	}

	#region//接受登录数据处理
   
	public static void RecvVersionData(CMsg msg)
    {
    	Msg_10_0_ _msg = Serializer.deserialize<Msg_10_0_>(msg.msgbody);
		if (GameObject.Find("UIMenu") != null)
			GameObject.Find("UIMenu").GetComponent<UIMainMenu>().UpdateVersionData(_msg);
	}
	
	public static void RecvReferrer(CMsg msg)
	{
		Msg_10_1_ _msg = Serializer.deserialize<Msg_10_1_>(msg.msgbody);
		Game.roleData.mRoleData = _msg.data;
		
		// The referrer controls are hidden only when the server reports a referrer id above zero
		// and the request was sent with type 1.
		if(_msg.data.recomUid > 0 && _referrerFlag == 1)
		{
			GameObject _uiUserInfo = GameObject.Find("UI_Camera_UserInfo/Camera/UI_Panel_UserInfo");
			_uiUserInfo.GetComponent<UIUserInfo>().HiddenReferrer();
			_uiUserInfo.GetComponent<UIUserInfo>().HiddenReferrerPanel();
		}
	}

	public static void RecvLogin(CMsg msg)
	{
		Msg_10_2_ _msg = Serializer.deserialize<Msg_10_2_>(msg.msgbody);
		Game.role.isLogin = true;
		Game.role.isLogout = false;
		// A reconnect reply (isReconn 1) only replays the login panel animation, if that panel is
		// present, and returns with role data and card states left as they were.
		if (_msg.isReconn == 1)
		{
			GameObject loginObj = GameObject.Find("UI_Camera_Login");
			if (loginObj != null)
			{
				UILogin loginCtrl = loginObj.transform.FindChild("Camera/Anchor/UI_Panel_Login").GetComponent<UILogin>();
				loginCtrl.PlayUIAnimation(true, false);
			}
			return;
		}
		Game.roleData.mRoleData = _msg.data;
		GameObject loginPanelObj = GameObject.Find("UI_Camera_Login");
		GameObject registCtrlObj = GameObject.Find("UI_Camera_Register");
		GameObject dialogObj = GameObject.Find("UI_Dialog");


		// The login, register and dialog objects are each optional; those in the scene get
		// PlayUIAnimation(true, false) or, for the dialog, are destroyed at once.
		if (loginPanelObj != null)
		{
			UILogin loginCtrl = loginPanelObj.transform.FindChild("Camera/Anchor/UI_Panel_Login").GetComponent<UILogin>();
			loginCtrl.PlayUIAnimation(true, false);
		}

		if (registCtrlObj != null)
		{
			UIRegister registCtrl = registCtrlObj.transform.FindChild("Camera/UI_Panel_Register").GetComponent<UIRegister>();
			registCtrl.PlayUIAnimation(true, false);
		}

		if (dialogObj != null)
		{

			GameObject.DestroyImmediate(dialogObj);
		}
		for (int i = 0; i < _msg.kaIdList.Count; i++)
		{
			if (XmlCards.GetCard(_msg.kaIdList[i]) != null)
			{
				XmlCards.GetCard(_msg.kaIdList[i]).activeBool = true;
			}
		}
		// Card views are refreshed only while the ARCard scene is loaded; the big card view is
		// optional there.
		if (SenceChange.LevelName.ARCard.ToString() == SenceChange.SceneName)
		{
			GameObject.Find("UICards").GetComponent<UICards>().UnLocked();
			if (GameObject.Find("BigCard") != null)
			{
				UIBigCard _uiBigCard = GameObject.Find("BigCard").GetComponent<UIBigCard>();
				_uiBigCard.UnLocked();
			}
		}
	}

	public static void RecvLogOut(CMsg msg)
	{
		// Flags the logout and clears NetworkStatus._showDialog first, then SendLogout deactivates
		// non-free cards, sends 10_4 back and clears isLogin; the server's tis text is shown last.
		Game.role.isLogout = true;
		NetworkStatus._showDialog = false;
		Msg_10_4_ _msg = Serializer.deserialize<Msg_10_4_>(msg.msgbody);
		SendLogout();
		
		ShowMessageGui(1,_msg.tis,"OnClickOk",null);
	}

	#endregion

	#region//接受主菜单数据处理

    static void MainMenuHandles(CMsg msg)
    {
    	int evt2 = msg.evt % 100;
        switch (evt2)
		{
             case 1://获取主菜单数据
				RecvMainMunuData(msg);
                break;
            case 3://迁移请求
				RecvActiveInfoMove(msg);
                break;
            case 4://激活卡请求
				RecvActiveCard(msg);
                break;
		}
    }
	
	
	#region 发送
	
	public static void sendGetMainMenuData(string _path,int _optID)
	{
		Msg_20_1 msg = new Msg_20_1();
		msg.path = _path;
		// The optId values match the cases RecvMainMunuData switches on in Msg_20_1_.optId.
		msg.optId = _optID;
        msg.type = GlobalManager.Platform_ID;
		sendMsg(20, 1, msg);
	}
	
	/// <summary>
	/// 发送迁移账号
	/// </summary>
	public static void SendActiveInfoMove(string type,string id,List<int> list)
	{
		Msg_20_3 msg = new Msg_20_3();
		// Only type "2" carries the card id list, which must not be null there since AddRange
		// throws on null; other types send just the phone id.
		if (type == "2")
		{
			msg.phoneid = id;
			msg.activeList.AddRange(list);
		}
		else
		{
			msg.phoneid = id;
		}
		
		sendMsg(20, 3, msg);
	}
	
	/// <summary>
	/// 发送激活卡
	/// </summary>
	public static void SendActiveCard(string code)
	{
		Msg_20_4 msg = new Msg_20_4();
		msg.qrCode = code;
		sendMsg(20, 4, msg);
		ShowLoading(1, 20, 4);
	}

	#endregion
	 
	public static void RecvMainMunuData(CMsg msg)
	{
		Msg_20_1_ msgd = Serializer.deserialize<Msg_20_1_>(msg.msgbody);
		// Each optId feeds a different receiver: 1, 2, 5 and 8 are skipped when their scene object
		// is absent, 6 and 7 use the object tagged DownLoadObj, and 3, 4 and 9 call static
		// methods.
		switch (msgd.optId)
		{
			case 1:
				if (GameObject.Find("UILogo") != null)
					GameObject.Find("UILogo").GetComponent<Logo>().UpdateXmlData(msgd);
				break;
			case 2:
				if (GameObject.Find("UIMenu") != null)
					GameObject.Find("UIMenu").GetComponent<UIMainMenu>().UpdateMainMenuData(msgd);
				break;
			case 3:
				LoadCollection.UpdateTypeData(msgd);
				break;
			case 4:
				LoadCollection.UpdateCollectionData(msgd);
				break;
			case 5:
				if (GameObject.Find("UIMyCollections") != null)
					GameObject.Find("UIMyCollections").GetComponent<LoadMyCollection>().UpdateCollectionData(msgd);
				break;
			case 6:
				GameObject.FindGameObjectWithTag("DownLoadObj").GetComponent<DownLoadObject>().UpdateCsInfoData(msgd);
				break;
			case 7:
				GameObject.FindGameObjectWithTag("DownLoadObj").GetComponent<DownLoadObject>().UpdateCardsModelData(msgd);
				break;
			case 8:
				if (GameObject.Find("UICollection") != null)
				{
					GameObject.Find("UICollection").GetComponent<UICollection>().CheckUpdateCsInfoData(msgd.fileList);
				}
				if (GameObject.Find("UIMyCollections") != null)
				{
					GameObject.Find("UIMyCollections").GetComponent<UIMyCollection>().CheckUpdateCsInfoData(msgd);
				}
				break;
			case 9:
				UIAppInfo.LoadData(msgd);
				break;
			default:
				Debug.Log("请求GlobalManager.OptID错误");
				break;
		}
	}
	
	/// <summary>
	/// 接受迁移账号
	/// </summary>
	public static void RecvActiveInfoMove(CMsg msg)
	{
		Msg_20_3_ _msg = Serializer.deserialize<Msg_20_3_>(msg.msgbody);
		
		for (int i = 0; i < _msg.activeList.Count; i++)
		{
			if(XmlCards.GetCard(_msg.activeList[i])!=null)
			{
				XmlCards.GetCard(_msg.activeList[i]).activeBool = true;
			}
		}
		// When the local ARinfo.db exists, the AR_JSONAddHongKong table is emptied with a delete
		// statement passed to InsertAR.
		if (File.Exists(GlobalManager.datapath + "ARinfo.db"))
		{
			SqlDataOpt _sqlOpt = new SqlDataOpt();
			_sqlOpt.InsertAR("delete from AR_JSONAddHongKong");
		}
	}
	
	/// <summary>
	/// 接受激活卡
	/// </summary>
	public static void RecvActiveCard(CMsg msg)
	{
		Msg_20_4_ _msg = Serializer.deserialize<Msg_20_4_>(msg.msgbody);
		// Unknown card ids are skipped, and an empty list changes nothing.
		List<int> list = _msg.cardId;
		for (int i = 0; i < list.Count; i++)
		{
			if (XmlCards.GetCard(list[i]) != null)
			{
				XmlCards.GetCard(list[i]).activeBool = true;
			}
		}
	}
	#endregion
}
