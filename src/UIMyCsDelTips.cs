/*
 * Confirmation dialog for deleting downloaded collection objID. On confirm, it clears the saved
 * flag, deletes the CsInfo folder, calls XmlCards.DelFreeAR, and turns the list row named
 * "CsObj<id>" back into a download entry before closing.
 */
using UnityEngine;


public class UIMyCsDelTips : MonoBehaviour {
	public int objID;


	void Start () {
	
	}

	void Close(){
		Destroy(gameObject);
	}

	void DelThisCs(){
		try{
			PlayerPrefs.SetString("item"+objID, "0");
            // Deletes the folder and everything in it.
            System.IO.Directory.Delete(GlobalManager.datapath + "CsInfo/" + objID,true);
            XmlCards.DelFreeAR(objID);
            // The row is found by the name set in UIMyCollection.LoadCollectionData.
            GameObject downLoadObj = GameObject.Find("CsObj" + objID).GetComponent<collectionClass>().BtndownLoad;
            UIImageButton Btncomp = downLoadObj.GetComponent<UIImageButton>();
            Btncomp.normalSprite = "xiazaianniu";
            Btncomp.pressedSprite = "xiazaianxia";
            Btncomp.hoverSprite = "xiazaianxia";

            downLoadObj.GetComponent<UIButtonMessage>().functionName = "DownLoad";
            downLoadObj.transform.parent.GetComponent<UIButtonMessage>().functionName = string.Empty;
			downLoadObj.SetActive(false);
			downLoadObj.SetActive(true);
			Destroy(gameObject);
		}
		catch{
			Debug.Log("删除不成功");
		}

	}
}
