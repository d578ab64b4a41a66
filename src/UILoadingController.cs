/*
 * Shows and removes a Loading popup whose label holds the mark of the request it waits for.
 */
using UnityEngine;

public class UILoadingController : MonoBehaviour {

	public void DestroyLoadingGui(int chackMark){
		// Example: mark 1203 gives group 1200, and the popup is destroyed if its label is exactly
		// 1203 or if any slash-separated part of it equals 1200.
		int groupMark = (chackMark /100)*100;
		try{
			GameObject Loadingobject = GameObject.Find("Loading");
			string[] ChackClick = Loadingobject.GetComponentInChildren<UILabel>().text.Split('/');
			if(chackMark.ToString() == Loadingobject.GetComponentInChildren<UILabel>().text)
			{
				Destroy(GameObject.Find("Loading"));
			}
			else
			{
				for(int i = 0; i < ChackClick.Length; i++)
				{
					if(groupMark.ToString() == ChackClick[i])
					{
						Destroy(GameObject.Find("Loading"));
					}
				}
			}
		}catch(System.Exception e)
		{
			Debug.Log("MsgChackLoading is missing:" + e.StackTrace);
		}
	}
	
	public void ShowLoadingGui(int evt1, int evt2){
		// evt1 3 and evt2 7 give label 307, while ShowLoadingGuis with the same values gives
		// 300/700.
		int mark = evt1*100 + evt2;
		GameObject obj2 =  Instantiate(Resources.Load("UIPrefabs/Common/Loading")) as GameObject;
		obj2.transform.position = new Vector3(-5,-5,-1);
		obj2.name = "Loading";
		obj2.GetComponentInChildren<UILabel>().text = mark.ToString();
	}
	
	
	public void ShowLoadingGuis(int evt1, int evt2){
		int mark = evt1*100;
		int mark2= evt2*100;
		GameObject obj2 =  Instantiate(Resources.Load("UIPrefabs/Common/Loading")) as GameObject;
		obj2.transform.position = new Vector3(-5,-5,-1);
		obj2.name = "Loading";
		obj2.GetComponentInChildren<UILabel>().text = mark + "/"+mark2;
	}
}
