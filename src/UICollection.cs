/*
 * Builds the collection screen in one of two forms: a one-column list of collections from
 * XmlCollection (new, hot, one category or a search), or a three-column grid of category tiles
 * from XmlType. Each form keeps its objects in the parallel arrays arIDarray and objectArray.
 * Images then load one at a time through coroutines that restart themselves, with downLoadID as
 * the shared cursor. An image comes from the local copy unless LoadCollection lists it as stale;
 * then it is fetched from the server URL and written to disk. List rows also ask for the CsInfo
 * listing to flag downloaded collections that changed. Each layout sets the clipping panel's
 * position and re-applies it if the panel has drifted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

public class UICollection : MonoBehaviour
{
		public GameObject UIGrid;
		public GameObject TipsObj;
		public GameObject TitleObject;
		float scaleGameObject;
		int[] arIDarray;
		GameObject[] objectArray;
		int objCount;
		/// <summary>
		/// Static, so it outlives this component and the offline notice is not shown again each
		/// time the screen opens.
		/// </summary>
		static bool showBool = false;
		int checkID;
		bool LoadDataBool;
		/// <summary>
		/// Shared cursor of the image coroutines: each one reads the row at downLoadID and then
		/// advances it.
		/// </summary>
		int downLoadID;
		/// <summary>
		/// Selected tab, from 1 to 4, read by BtnShow; on tab 1 every list row also gets the 0.9
		/// alpha cover tint.
		/// </summary>
		int btnID = 1;
		float cellWidth, cellHeight;
		string titleName;
		private List<CollectionObj> collectionlistObj = new List<CollectionObj>();	
	
		void Awake()
		{
				// Current aspect relative to 768 by 1280: a 768x1280 screen gives 1, and a
				// 1080x1920 screen gives 1080·1280 / (768·1920) = 0.9375; the category layout
				// scales its x offsets by it.
				scaleGameObject = Screen.width * 1280f / (768f * Screen.height);
				GlobalManager.FreeAR_Bool = false;
				// The row cell size the grid has in the scene; the category view changes it.
				cellWidth = UIGrid.GetComponent<UIGrid>().cellWidth;
				cellHeight = UIGrid.GetComponent<UIGrid>().cellHeight;
		}
		void Start()
		{
				if (!Game.socket.isConnected && !showBool)
						base.Invoke("ShowNet", 1f);
				collectionlistObj = XmlCollection.GetNewCollections();
				LoadCollectionData();
		}

		/// <summary>
		/// Sets showBool first, so a later Start skips the notice.
		/// </summary>
		void ShowNet()
		{
				showBool = true;
				HandleMessage.ShowMessageGui(1, "网络已断开，图集无法及时更新", "OnClickOk", null);
		}

		/// <summary>
		///加载图集列表数据
		/// </summary>
		public void LoadCollectionData()
		{
				GlobalManager.DestroyObject();
				LoadDataBool = false;
				// Stops image coroutines and the cover poll from the previous list, because they
				// index objectArray through downLoadID.
				StopAllCoroutines();
				CancelInvoke("LoadCsPic");
				StartCoroutine(LoadUITitle("title.png"));
				objCount = collectionlistObj.Count;
				arIDarray = new int[objCount];
				objectArray = new GameObject[objCount];
				int i = 0;
				downLoadID = 0;
				// Put back on every rebuild, because a category grid may have left 3 tiles per
				// line and 240 by 340 cells.
				UIGrid.GetComponent<UIGrid>().maxPerLine = 1;
				UIGrid.GetComponent<UIGrid>().cellWidth = cellWidth;
				UIGrid.GetComponent<UIGrid>().cellHeight = cellHeight;
				foreach (CollectionObj cs in collectionlistObj) {
						arIDarray[i] = cs.id;
						GameObject temp = Instantiate(Resources.Load("UIPrefabs/Collections/Collection")) as GameObject;
						temp.transform.parent = UIGrid.transform;
						objectArray[i] = temp;
						temp.transform.localScale = Vector3.one;
						// Parked far to the left until the grid's repositionNow pass places it.
						temp.transform.localPosition = new Vector3(-2000, 1, 1);
						temp.GetComponent<collectionClass>().arID = arIDarray[i];
						if (btnID == 1 || XmlCollection.IsActive(arIDarray[i])) {
								temp.transform.FindChild("Item_Img").GetComponent<UITexture>().color = new Color(1, 1, 1, 0.9f);
						}
						
						GameObject downBtn = temp.GetComponent<collectionClass>().BtndownLoad;
						Debug.Log("sdfas:::" + PlayerPrefs.GetString("item" + cs.id, "0"));
						// A collection counts as downloaded when its PlayerPrefs flag item<id> is
						// "1" and its CsInfo folder is not empty; such rows open instead of
						// downloading, with the row calling OpenCs and the button calling
						// OpenItem.
						if (PlayerPrefs.GetString("item" + cs.id, "0") == "1" && FileUtils.GetDirSize(GlobalManager.datapath + "CsInfo/" + cs.id) > 0) {
								downBtn.GetComponentInChildren<UILabel>().text = "打开\nopen";
								downBtn.GetComponentInChildren<UILabel>().color = Color.white; 
								temp.GetComponent<UIButtonMessage>().functionName = "OpenCs";
								downBtn.GetComponent<UIButtonMessage>().functionName = "OpenItem";
						}
						temp.transform.FindChild("Item_Title").GetComponent<UILabel>().text = cs.name;
						temp.transform.FindChild("Item_Title_En").GetComponent<UILabel>().text = cs.enname;
						temp.transform.FindChild("Item_FileSize").GetComponent<UILabel>().text = cs.size + "M";
						temp.transform.FindChild("Item_Count").GetComponent<UILabel>().text = cs.pnum + "P";
						i++;
				}
				UIGrid.GetComponent<UIGrid>().repositionNow = true;
				CollectionSort();
				// With no rows, neither the images nor the update check are requested.
				if (objCount > 0) {
						LoadCsPic();
						CheckUpdate();
				}
		}
		public void CheckUpdate()
		{
				checkID = 0;
				LoadDataBool = true;
				if (objCount > 0)
						HandleMessage.sendGetMainMenuData(GlobalManager.Platform_Str + "/CsInfo", 8);
		}
	
		/// <summary>
		/// Compares a CsInfo listing with the rows on screen. Each file name is parsed as a
		/// collection id, so Convert.ToInt32 throws on a name that is not a number. The id is then
		/// looked up in arIDarray to find its row.
		/// </summary>
		public void CheckUpdateCsInfoData(List<game.MFileObj> fileList)
		{
				List<game.MFileObj> tempList = new List<game.MFileObj>();
				tempList.AddRange(fileList);// hacks..  rather than storing a direct reference, this is a bit a safer way
				foreach (game.MFileObj fi in tempList) {
						bool BoolUpdate = false;
						int index = 0;
						int filename = System.Convert.ToInt32(fi.name);
						for (int section = 0; section<arIDarray.Length; section++) {
								if (filename == arIDarray[section]) {
										index = section;
										BoolUpdate = true;
										break;
								}
						}
						// A row is flagged only when it is in the current list, is marked
						// downloaded and has local files, and its size on disk differs from the
						// listing's, for example 5000 listed against 4200 on disk.
						if (PlayerPrefs.GetString("item" + filename, "0") == "1" && fi.size != FileUtils.GetDirSize(GlobalManager.datapath + "CsInfo/" + fi.name) && BoolUpdate&&FileUtils.GetDirSize(GlobalManager.datapath + "CsInfo/" + filename)>0) {
								//更新
								GameObject downBtn = objectArray[index].GetComponent<collectionClass>().BtndownLoad;
								// An enabled collider means the button is idle, so it becomes an
								// update button that downloads again. A disabled one belongs to a
								// running or waiting download, so only the row's open action is
								// cleared.
								if (downBtn.GetComponent<BoxCollider>().enabled) {
										downBtn.GetComponentInChildren<UILabel>().text = "更新\nupdate";
										downBtn.GetComponentInChildren<UILabel>().color = new Color(0 / 255f, 255 / 255f, 255 / 255f); 
										objectArray[index].GetComponent<UIButtonMessage>().functionName = string.Empty;
										downBtn.GetComponent<UIButtonMessage>().functionName = "DownLoad";
								} else {
										objectArray[index].GetComponent<UIButtonMessage>().functionName = string.Empty;
										Debug.Log("sdfdfdfd" + objectArray[index].GetComponent<UIButtonMessage>().functionName + "   ssss");
								}
						}
				}
		}

		/// <summary>
		/// List layout: the grid and panel go back to x 0. Pending category-layout calls are
		/// cancelled first so the two layouts do not overwrite each other. Half a second later a
		/// check runs this again if the panel is more than 1 unit off x 0.
		/// </summary>
		public void CollectionSort()
		{
				CancelInvoke("CateReSort");
				CancelInvoke("CheckCateReSort");
				UIGrid.transform.localPosition = new Vector3(0 , UIGrid.transform.localPosition.y, UIGrid.transform.localPosition.z);
				// Panel offset plus clip centre comes to x 0 and y 538 − 627.5 = −89.5 here; the
				// category layout keeps the same sums with −360·s + 360·s and 519.5 − 609.
				Vector4 onetemp = UIGrid.transform.parent.GetComponent<UIPanel>().clipRange;
				onetemp.x = 0;
				onetemp.y = -627.5f;
				UIGrid.transform.parent.GetComponent<UIPanel>().clipRange = onetemp;
				UIGrid.transform.parent.localPosition = new Vector3(0, 538, -1);
				Invoke("CheckCollectionSort", .5f);
		}

		void CheckCollectionSort()
		{
				if (Mathf.Abs(UIGrid.transform.parent.localPosition.x) > 1) {
						CancelInvoke("CateReSort");
						CancelInvoke("CheckCateReSort");
						Invoke("CollectionSort", 0.2f);
				}
		}

		/// <summary>
		/// Category layout, the mirror of CollectionSort: the grid shifts 120·scaleGameObject right
		/// and the panel 360·scaleGameObject left; at scale 1 the check accepts a panel x within 1
		/// unit of −360.
		/// </summary>
		public void CateReSort()
		{
				CancelInvoke("CollectionSort");
				CancelInvoke("CheckCollectionSort");
				UIGrid.transform.localPosition = new Vector3(120 * scaleGameObject, UIGrid.transform.localPosition.y, UIGrid.transform.localPosition.z);
				Vector4 onetemp = UIGrid.transform.parent.GetComponent<UIPanel>().clipRange;
				onetemp.x = 360 * scaleGameObject;
				onetemp.y = -609;
				UIGrid.transform.parent.GetComponent<UIPanel>().clipRange = onetemp;
				UIGrid.transform.parent.localPosition = new Vector3(-360 * scaleGameObject, 519.5f, -1);
				Invoke("CheckCateReSort", .5f);
		}

		void CheckCateReSort()
		{
				if (Mathf.Abs(UIGrid.transform.parent.localPosition.x + 360 * scaleGameObject) > 1) {
						CancelInvoke("CollectionSort");
						CancelInvoke("CheckCollectionSort");
						Invoke("CateReSort", 0.2f);
				}
		}

		/// <summary>
		/// Polls every 0.1 s until LoadCollection.collectionFile holds the finish marker, so the
		/// stale-file list is complete before any cover picks its URL.
		/// </summary>
		public void LoadCsPic()
		{
				if (LoadCollection.collectionFile.Contains("finish")) {
						downLoadID = 0;
						StartCoroutine(LoadCsTexture());
				} else
						base.Invoke("LoadCsPic", 0.1f);
		}

		/// <summary>
		/// 加载图集图片资源，对应第一级界面和图集数据
		/// </summary>
		IEnumerator LoadCsTexture()
		{				
				// Offline, rows whose logo is not on disk are skipped, since no server can supply
				// them; if none remain, the chain ends here.
				if (!Game.socket.isConnected) {
						for (int i = downLoadID;i < objCount;i++) {
								if (!File.Exists(GlobalManager.datapath + "Collections/" + XmlCollection.GetCsInfo(arIDarray[downLoadID]).logo))
										downLoadID++;
								else
										break;
						} 
				}
				if (downLoadID < objCount) {
						bool UpdateBool = false;
						string logoname = XmlCollection.GetCsInfo(arIDarray[downLoadID]).logo;
						string img_url = "file:///" + GlobalManager.datapath + "Collections/" + logoname;
						// A logo listed as stale is fetched from the server, and its bytes are
						// saved over the local file.
						if (LoadCollection.collectionFile.Contains(logoname)) {
								UpdateBool = true;
								img_url = GlobalManager.Urldatapath + "Collections/" + logoname;
						}
						WWW wwwdownload = new WWW(img_url);
						yield return wwwdownload;		
						// A failed load is only logged; the cursor still advances, so one bad
						// image does not stop the rest.
						if (wwwdownload.error != null)
								Debug.Log("文件出错" + img_url);
						else {
								if (UpdateBool)
										File.WriteAllBytes(GlobalManager.datapath + "Collections/" + logoname, wwwdownload.bytes);
								objectArray[downLoadID].transform.FindChild("Item_Img").GetComponent<UITexture>().mainTexture = wwwdownload.texture;
								GlobalManager.resourceDestroy.Add(wwwdownload.texture);
						}
						// Each step starts a fresh coroutine for the next row instead of looping,
						// and after the last row GlobalManager.DestroyObject is called.
						downLoadID = downLoadID + 1;
						if (downLoadID < objCount)
								StartCoroutine(LoadCsTexture());
						else
								GlobalManager.DestroyObject();
				}
		}
	
		/// <summary>
		/// 加载图集类型图片资源，对应二级界面和图集类型数据
		/// </summary>
		public void LoadCsTypePic()
		{
				Debug.Log("加载类型图片");
				StartCoroutine(LoadCsTypeTitle());
		}

		/// <summary>
		/// First pass over the category tiles: loads each type's namelogo into Title_Img at the
		/// texture's pixel size. It then resets the cursor and starts LoadCsTypeTexture for the
		/// second pass, even when nothing was loaded.
		/// </summary>
		IEnumerator LoadCsTypeTitle()
		{
				if (!Game.socket.isConnected) {
						for (int i = downLoadID;i < objCount;i++) {
								string temptypeLogoName = XmlType.GetTypeObj(arIDarray[downLoadID]).namelogo;
								if (!File.Exists(GlobalManager.datapath + "CsType/" + temptypeLogoName)) {
										downLoadID++;
								} else
										break;
						} 
				}
				if (downLoadID < objCount) {
						string typeLogoName = XmlType.GetTypeObj(arIDarray[downLoadID]).namelogo;
						string img_url = "file:///" + GlobalManager.datapath + "CsType/" + typeLogoName;
						bool UpdateBool = false;
						if (LoadCollection.typeFile.Contains(typeLogoName)) {
								UpdateBool = true;
								img_url = GlobalManager.Urldatapath + "CsType/" + typeLogoName;
						}
						WWW wwwdownload = new WWW(img_url);
						yield return wwwdownload;	
						if (wwwdownload.error != null) {
								Debug.Log("文件出错");
						} else {
								if (UpdateBool) {
										// Removed once saved, so later loads in this session read
										// the fresh local copy.
										LoadCollection.typeFile.Remove(typeLogoName);
										File.WriteAllBytes(GlobalManager.datapath + "CsType/" + typeLogoName, wwwdownload.bytes);
								}
								objectArray[downLoadID].transform.FindChild("Title_Img").GetComponent<UITexture>().mainTexture = wwwdownload.texture;
								objectArray[downLoadID].transform.FindChild("Title_Img").localScale = new Vector3(wwwdownload.texture.width, wwwdownload.texture.height, objectArray[downLoadID].transform.FindChild("Title_Img").localScale.z);
								GlobalManager.resourceDestroy.Add(wwwdownload.texture);
						}
						downLoadID = downLoadID + 1;
						if (downLoadID < objCount) {
								StartCoroutine(LoadCsTypeTitle());
						} else {
								downLoadID = 0;
								StartCoroutine(LoadCsTypeTexture());
						}
				} else {
						downLoadID = 0;
						StartCoroutine(LoadCsTypeTexture());
				}
		}

		/// <summary>
		/// Second pass: each type's logo goes into the tile's Img.
		/// </summary>
		IEnumerator LoadCsTypeTexture()
		{
				if (!Game.socket.isConnected) {
						for (int i = downLoadID;i < objCount;i++) {
								if (!File.Exists(GlobalManager.datapath + "CsType/" + XmlType.GetTypeObj(arIDarray[downLoadID]).logo))
										downLoadID++;
								else
										break;
						} 
				}
				if (downLoadID < objCount) {
						string typeLogo = XmlType.GetTypeObj(arIDarray[downLoadID]).logo;
						string img_url = "file:///" + GlobalManager.datapath + "CsType/" + typeLogo;
						bool UpdateBool = false;
						if (LoadCollection.typeFile.Contains(typeLogo)) {
								UpdateBool = true;
								img_url = GlobalManager.Urldatapath + "CsType/" + typeLogo;
						}
						WWW wwwdownload = new WWW(img_url);
						yield return wwwdownload;
						if (wwwdownload.error != null) {
								Debug.Log("文件出错" + img_url);
						} else {
								if (UpdateBool) {
										LoadCollection.typeFile.Remove(typeLogo);
										File.WriteAllBytes(GlobalManager.datapath + "CsType/" + typeLogo, wwwdownload.bytes);
								}
								objectArray[downLoadID].transform.FindChild("Img").GetComponent<UITexture>().mainTexture = wwwdownload.texture;
								GlobalManager.resourceDestroy.Add(wwwdownload.texture);
						}
						downLoadID = downLoadID + 1;
						if (downLoadID < objCount) {
								StartCoroutine(LoadCsTypeTexture());
						} else { 
								GlobalManager.DestroyObject();		
						}
				}
		}

		/// <summary>
		/// Loads the header image from the local CsType folder, or from the server when no local
		/// file exists and then saves it; the header is resized to the texture's pixel size.
		/// </summary>
		IEnumerator LoadUITitle(string filename)
		{
				titleName = filename;
				string titleIMg = "file://" + GlobalManager.datapath + "CsType/" + filename;
				bool Updatebool = false;
				if (!File.Exists(GlobalManager.datapath + "CsType/" + filename)) {
						Updatebool = true;
						titleIMg = GlobalManager.Urldatapath + "CsType/" + filename;
				}
				WWW titleWWW = new WWW(titleIMg);
				yield return titleWWW;
				// A title asked for meanwhile (a category's) is the one shown.
				if (filename != titleName)
						yield break;
				if (titleWWW.error != null) {
						Debug.Log("文件出错" + "file://" + GlobalManager.datapath + "CsType/" + filename);
				} else {			
						Debug.Log("file://" + GlobalManager.datapath + "CsType/" + filename);
						TitleObject.GetComponent<UITexture>().mainTexture = titleWWW.texture;
						if (Updatebool)
								File.WriteAllBytes(GlobalManager.datapath + "CsType/" + filename, titleWWW.bytes);
						TitleObject.transform.localScale = new Vector3(titleWWW.texture.width, titleWWW.texture.height, TitleObject.transform.localScale.z);
						GlobalManager.resourceDestroy.Add(titleWWW.texture);
				}
		}		

		void OnClickNew()
		{
				btnID = 1;
				Invoke("BtnShow", 0.1f);
				foreach (var go in GameObject.FindGameObjectsWithTag("TrackImage"))
						Destroy(go);
				collectionlistObj = XmlCollection.GetNewCollections();
				LoadCollectionData();
		}

		void OnClickHot()
		{
				btnID = 2;
				Invoke("BtnShow", 0.1f);
				foreach (var go in GameObject.FindGameObjectsWithTag("TrackImage"))
						Destroy(go);
				collectionlistObj = XmlCollection.GetHotCollections();
				LoadCollectionData();
		}

		public void OnClickOneCate(int typeID)
		{
				foreach (var go in GameObject.FindGameObjectsWithTag("TrackImage"))
						Destroy(go);
				collectionlistObj = XmlCollection.GetOneCateCollections(typeID);
				LoadCollectionData();
				// Started after LoadCollectionData, so this name is the latest titleName and the
				// title.png load begun inside that call is dropped.
				StartCoroutine(LoadUITitle(XmlType.GetTypeObj(typeID).namelogo));
		}

		/// <summary>
		/// Sets all four tab buttons to their normal sprite, then shows the one for btnID as
		/// pressed; any other btnID leaves all four normal.
		/// </summary>
		void BtnShow()
		{
				GameObject btn1 = GameObject.Find("Btn1_New");
				GameObject btn2 = GameObject.Find("Btn2_Hot");
				GameObject btn3 = GameObject.Find("Btn3_FenLei");
				GameObject btn4 = GameObject.Find("Btn4_Search");
				btn1.GetComponent<UIImageButton>().target.spriteName = btn1.GetComponent<UIImageButton>().normalSprite;
				btn2.GetComponent<UIImageButton>().target.spriteName = btn2.GetComponent<UIImageButton>().normalSprite;
				btn3.GetComponent<UIImageButton>().target.spriteName = btn3.GetComponent<UIImageButton>().normalSprite;
				btn4.GetComponent<UIImageButton>().target.spriteName = btn4.GetComponent<UIImageButton>().normalSprite;
				switch(btnID)
				{
				case 1:
						btn1.GetComponent<UIImageButton>().target.spriteName = btn1.GetComponent<UIImageButton>().pressedSprite;
						break;
				case 2:
						btn2.GetComponent<UIImageButton>().target.spriteName = btn2.GetComponent<UIImageButton>().pressedSprite;
						break;
				case 3:
						btn3.GetComponent<UIImageButton>().target.spriteName = btn3.GetComponent<UIImageButton>().pressedSprite;
						break;
				case 4:
						btn4.GetComponent<UIImageButton>().target.spriteName = btn4.GetComponent<UIImageButton>().pressedSprite;
						break;
						
				}
		}

		void OnClickCategory()
		{
				// Switches to category tiles: stops the list's image chain and cover poll, sets a
				// grid 3 tiles wide with 240 by 340 cells, and rebuilds the parallel arrays from
				// XmlType.xmltype, so downLoadID now indexes tiles.
				GlobalManager.DestroyObject();
				btnID = 3;
				Invoke("BtnShow", 0.1f);
				TipsObj.SetActive(false);
				foreach (var go in GameObject.FindGameObjectsWithTag("TrackImage"))
						Destroy(go);
				StopAllCoroutines();
				CancelInvoke("LoadCsPic");
				UIGrid.GetComponent<UIGrid>().cellWidth = 240;
				UIGrid.GetComponent<UIGrid>().cellHeight = 340;
				UIGrid.GetComponent<UIGrid>().maxPerLine = 3;
				objCount = XmlType.xmltype.Count;
				objectArray = new GameObject[objCount];
				arIDarray = new int[objCount];

				int i = 0;
				downLoadID = 0;
				foreach (TypeObj cs in XmlType.xmltype) {
						arIDarray[i] = cs.id;
						GameObject temp = Instantiate(Resources.Load("UIPrefabs/Collections/TypeObj")) as GameObject;
						temp.transform.parent = UIGrid.transform;
						temp.transform.localPosition = new Vector3(temp.transform.localPosition.x, temp.transform.localPosition.y, -1);
						temp.GetComponent<BtnCollection>().UIObj = gameObject;
						temp.GetComponent<BtnCollection>().objID = arIDarray[i];

						objectArray[i] = temp;
						temp.transform.FindChild("Item_Title").GetComponent<UILabel>().text = cs.enname;
						temp.transform.localScale = new Vector3(1, 1, 1);
						i++;
				}	
				UIGrid.GetComponent<UIGrid>().repositionNow = true;
				CateReSort();
				if (objCount > 0) {
						downLoadID = 0;
						LoadCsTypePic();	
				}
		}

		void OnClickSearch()
		{
				foreach (var go in GameObject.FindGameObjectsWithTag("TrackImage"))
						Destroy(go);
				// The search label's current text is the keyword, and the result replaces the list
				// as any tab does.
				string tempKeyWord = GameObject.Find("SearchLabel").GetComponent<UILabel>().text;
				collectionlistObj = XmlCollection.GetSearchCollections(tempKeyWord);
				LoadCollectionData();
		}

		void ShowSearchPanel()
		{
				// Marks tab 4 and toggles the panel; the list itself changes only in
				// OnClickSearch.
				btnID = 4;
				Invoke("BtnShow", 0.1f);
				GameObject.Find("SearchPanel").GetComponent<UISearchPanel>().ShowSearchPanel();
		}
}
