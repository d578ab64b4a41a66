/*
 * Each frame, Escape sends OnClick to BackBtn; a missing receiver is ignored.
 */
using UnityEngine;

//返回键等同点击返回按钮
public class KeyboardEvent : MonoBehaviour {
	public GameObject BackBtn;

	void Update(){
		if(Input.GetKeyDown(KeyCode.Escape))
			BackBtn.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
}
