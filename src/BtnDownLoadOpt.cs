/*
 * Drives the download button on one collection row, whose parent carries the row's collectionClass
 * arID. It finds a running download by scanning the objects tagged DownLoadObj for a matching
 * arID. DownLoad starts a transfer only when no DownLoadObj exists and otherwise marks the row as
 * waiting. The DownLoadSuccess and DownLoadFail handlers reset the labels and UIButtonMessage
 * targets, so the strings written there decide what the next tap calls.
 */
using UnityEngine;

public class BtnDownLoadOpt : MonoBehaviour
{

		public GameObject JinDuTiao;
		float Posx;
		/// <summary>
		/// When a row is rebuilt while its download is still running, this finds the live
		/// DownLoadObj with the same arID and shows the row as downloading with its bar; with no
		/// match the bar is hidden.
		/// </summary>
		void Start()
		{
				Posx = 238.6f;
				bool tempBool = false;
				GameObject[] tempDownLoadObj = GameObject.FindGameObjectsWithTag("DownLoadObj");
				foreach (GameObject temp in tempDownLoadObj) {
						if (temp.GetComponent<DownLoadObject>().arID == transform.parent.GetComponent<collectionClass>().arID) {
								tempBool = true;
								GetComponent<BoxCollider>().enabled = false;
								GetComponentInChildren<UILabel>().text = "下载中\ndownload";
								// Color takes components from 0 to 1, so 255/255f, 166/255f, 0
								// gives an orange of about (1, 0.65, 0), the downloading colour
								// used here and in DLprocessButton.
								GetComponentInChildren<UILabel>().color = new Color(255 / 255f, 166 / 255f, 0 / 255f); 
								break;
						}
				}
				JinDuTiao.SetActive(tempBool);
		}

		void DownLoad()
		{
				if (Game.socket.isConnected) {
						GameObject[] tempDownLoadObj = GameObject.FindGameObjectsWithTag("DownLoadObj");
						// Any existing DownLoadObj means a transfer is under way, so this row only
						// queues: its bar shows but nothing starts, and the disabled collider
						// blocks a second tap.
						if (tempDownLoadObj.Length >= 1) {
								JinDuTiao.SetActive(true);
								GetComponent<BoxCollider>().enabled = false;
								GetComponentInChildren<UILabel>().text = "等待中\nwaiting";
								GetComponentInChildren<UILabel>().color = new Color(255 / 255f, 255 / 255f, 0 / 255f);
						} else {
								GetComponent<BoxCollider>().enabled = false;
								GetComponentInChildren<UILabel>().text = "下载中\ndownload";
								GetComponentInChildren<UILabel>().color = new Color(255 / 255f, 166 / 255f, 0 / 255f); 
								// Clearing the row's message target stops a tap on the row itself
								// from doing anything while the download runs.
								transform.parent.GetComponent<UIButtonMessage>().functionName = string.Empty;
								JinDuTiao.SetActive(true);
								JinDuTiao.GetComponent<DLprocessButton>().DownLoad();
						}
				} else
						HandleMessage.ShowMessageGui(1, "网络异常啦！要重新下载图集！", "OnClickOk", null);
		}

		void UpdateUIGrid()
		{
				Debug.Log("sssdd");
				gameObject.transform.parent.parent.GetComponent<UIGrid>().repositionNow = true;
		}

		void OpenItem()
		{
				// Set first so it already holds this row's arID when ChangeSence runs.
				GlobalManager.curItemID = transform.parent.GetComponent<collectionClass>().arID;
				gameObject.transform.parent.GetComponent<SenceChange>().ChangeSence();
		}
	
		void DownLoadSuccess()
		{	
				// In the MyBook scene the finished row opens by a tap on the row and this button
				// hides; elsewhere the button turns into an open button calling OpenItem, and the
				// row calls OpenCs.
				if (Application.loadedLevelName == SenceChange.LevelName.MyBook.ToString()) {
						transform.parent.GetComponent<UIButtonMessage>().functionName = "OpenCs";
						gameObject.SetActive(false);
				} else {
						GetComponent<BoxCollider>().enabled = true;
						GetComponentInChildren<UILabel>().text = "打开\nopen";
						GetComponentInChildren<UILabel>().color = Color.white; 
						GetComponent<UIButtonMessage>().functionName = "OpenItem";
						transform.parent.GetComponent<UIButtonMessage>().functionName = "OpenCs";
				}
				JinDuTiao.SetActive(false);
				// FindGameObjectsWithTag returns only active objects, and this row's bar was just
				// turned off, so it finds other rows' bars still shown, such as those of waiting
				// rows; the first one starts.
				GameObject[] tempDownLoadObj = GameObject.FindGameObjectsWithTag("JinDuTiao");
				if (tempDownLoadObj.Length >= 1) {
						tempDownLoadObj [0].GetComponent<DLprocessButton>().DownLoad();
				}
		}
		/// <summary>
		/// Restores the Download state so the user can retry. Tapping the row is disabled because
		/// there is nothing local to open. A waiting row starts, as after a success.
		/// </summary>
		void DownLoadFail()
		{
				HandleMessage.ShowMessageGui(1, "网络异常啦！要重新下载图集！", "OnClickOk", null);
				JinDuTiao.SetActive(false);
				GetComponent<BoxCollider>().enabled = true;
				GetComponentInChildren<UILabel>().text = "下载\ndownload";
				GetComponentInChildren<UILabel>().color = new Color(255 / 255f, 166 / 255f, 0 / 255f); 
				// Pointing the button back at DownLoad makes the next tap pass the connection and
				// queue checks again.
				GetComponent<UIButtonMessage>().functionName = "DownLoad";
				transform.parent.GetComponent<UIButtonMessage>().functionName = string.Empty;
				Debug.Log("DownLoadFail");
				GameObject[] tempDownLoadObj = GameObject.FindGameObjectsWithTag("JinDuTiao");
				if (tempDownLoadObj.Length >= 1) {
						tempDownLoadObj [0].GetComponent<DLprocessButton>().DownLoad();
				}
		}
		void ShowDelObj()
		{
				// Spawns the delete prompt and hands it this row's arID.
				GameObject temp = Instantiate(Resources.Load("UIPrefabs/MyCollections/DelObjTip")) as GameObject;
				temp.GetComponent<UIMyCsDelTips>().objID = transform.parent.GetComponent<collectionClass>().arID;
		}
		// Update is called once per frame
		void Update()
		{
		
		}
}
