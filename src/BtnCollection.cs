/*
 * Forwards a category click to the UICollection on UIObj, passing this button's objID.
 */
using UnityEngine;

//分类按钮
public class BtnCollection : MonoBehaviour {
	public int objID;
	public GameObject UIObj;
	void OnClickOneCate(){
		UIObj.GetComponent<UICollection>().OnClickOneCate(objID);
	}
}
