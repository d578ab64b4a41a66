/*
 * Keeps tip data and dialog objects in parallel lists; OnClickOk removes the same index from both,
 * so each dialog needs its data added through AddTipsData in the same order. CreatTips builds a
 * dialog and wires its buttons to send their listener names back here.
 */
using UnityEngine;
using System.Collections.Generic;

//通用提示框：每条提示生成一个 UI_Dialog_CommonTips，后来的叠在前面
public class UICommonTipsController : MonoBehaviour {

	List<TipsData> tipsList = new List<TipsData>();
	List<GameObject> tipsObjects = new List<GameObject>();

	public void AddTipsData(TipsData _data){
		tipsList.Add(_data);
	}

	public void CreatTips(TipsData _data){
		GameObject obj = Instantiate(Resources.Load("UIPrefabs/Dialog/Tips/UI_Dialog_CommonTips")) as GameObject;
		obj.name = "UI_Dialog_CommonTips";
		// The first dialog gets z -3, the second -4, and so on.
		obj.transform.localPosition = new Vector3(0, 0, -3 - tipsObjects.Count);
		obj.transform.FindChild("Label").GetComponent<UILabel>().text = _data.TipsText;
		SetButton(obj.transform.FindChild("Btn_1").gameObject, _data.TipsListener_1);
		//类型 1 只留一个按钮
		if(_data.TipsType == 2)
			SetButton(obj.transform.FindChild("Btn_2").gameObject, _data.TipsListener_2);
		else
			obj.transform.FindChild("Btn_2").gameObject.SetActive(false);
		tipsObjects.Add(obj);
	}

	//按钮点击把方法名发给本控制器
	void SetButton(GameObject btn, string function){
		UIButtonMessage msg = btn.GetComponent<UIButtonMessage>();
		msg.target = gameObject;
		msg.functionName = function;
	}

	//NGUI 的按钮消息带上按钮本身：关闭它所在的那条提示
	void OnClickOk(GameObject btn){
		// The clicked button must be a direct child of the dialog root.
		GameObject tips = btn.transform.parent.gameObject;
		int i = tipsObjects.IndexOf(tips);
		if(i >= 0){
			tipsObjects.RemoveAt(i);
			tipsList.RemoveAt(i);
		}
		// The dialog is destroyed even when it is not in the list.
		Destroy(tips);
	}

	void OnClickLogout(GameObject btn){
		HandleMessage.SendLogout();
		OnClickOk(btn);
	}
}
