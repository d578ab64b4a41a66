/*
 * Shows one row's download progress on a UISlider and owns the DownLoadObject that does the
 * transfer. DownLoad spawns that object and passes it the row's arID and returnObj, while Start
 * adopts a live one that has the same arID. Update then turns the object's readLoadSize and
 * filesSize into the slider value until DownLoadSuccess destroys it.
 */
using UnityEngine;

public class DLprocessButton : MonoBehaviour
{
		/// <summary>
		/// The transfer object being tracked; while it is null, Update leaves the slider alone.
		/// </summary>
		GameObject downLoadObj;
		public GameObject returnObj;
		float alreadydownLoadsize = 0;
		private int arID = -1;

		void Start()
		{
				GameObject[] tempDownLoadObj = GameObject.FindGameObjectsWithTag("DownLoadObj");
				foreach (GameObject temp in tempDownLoadObj) {
						if (temp.GetComponent<DownLoadObject>().arID == gameObject.transform.parent.GetComponent<collectionClass>().arID) {
								downLoadObj = temp;
								downLoadObj.GetComponent<DownLoadObject>().returnObj = returnObj;
								returnObj.GetComponent<BoxCollider>().enabled = false;
								returnObj.GetComponentInChildren<UILabel>().text = "下载中\ndownload";
								returnObj.GetComponentInChildren<UILabel>().color = new Color(255 / 255f, 166 / 255f, 0 / 255f); 
								break;
						}
				}
		}

		public void DownLoad()
		{
				// Fields set right after Instantiate are already in place when the new object's
				// Start runs, though they come after its Awake.
				downLoadObj = Instantiate(Resources.Load("UIPrefabs/Common/DownLoadObj")) as GameObject;
				downLoadObj.GetComponent<DownLoadObject>().returnObj = returnObj;
				downLoadObj.GetComponent<DownLoadObject>().arID = gameObject.transform.parent.GetComponent<collectionClass>().arID;
				arID = gameObject.transform.parent.GetComponent<collectionClass>().arID;
		}

		void DownLoadSuccess()
		{
				Debug.Log("下载成功");
				Destroy(downLoadObj);
				// Set to null at once because Destroy takes effect only at the end of the frame,
				// so Update stops reading the object straight away.
				downLoadObj = null;
		}

		void DownLoadFail()
		{
				Debug.Log("下载失败");
		}
	
		// Update is called once per frame
		void Update()
		{
				if (downLoadObj != null) {
						float t;
						// A zero total would leave the ratio undefined, so the slider reads 0
						// while filesSize is 0.
						if (downLoadObj.GetComponent<DownLoadObject>().filesSize == 0)
								t = 0;
						else
								t = downLoadObj.GetComponent<DownLoadObject>().readLoadSize / downLoadObj.GetComponent<DownLoadObject>().filesSize;
						gameObject.GetComponent<UISlider>().sliderValue = t; 
				}
		}
}
