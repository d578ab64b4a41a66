/*
 * Forwards a click to UIMyCollection.OnClickObj with this button's objID.
 */
using UnityEngine;

public class BtnMyCollection : MonoBehaviour {
	public int objID;
	public GameObject Object;
	void OnClickOneCate(){
		Object.GetComponent<UIMyCollection>().OnClickObj(objID);
	}
}
