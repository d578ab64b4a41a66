/*
 * A row click sets arID as the current collection, then loads this object's SenceChange scene.
 */
using UnityEngine;

//图集列表的一行
public class collectionClass : MonoBehaviour {
	public int arID;
	//下载/打开按钮
	public GameObject BtndownLoad;

	//点击整行：打开图集，同 BtnDownLoadOpt.OpenItem
	void OpenCs(){
		GlobalManager.curItemID = arID;
		GetComponent<SenceChange>().ChangeSence();
	}
}
