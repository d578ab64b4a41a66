/*
 * Deactivates its own game object, hiding the panel it sits on.
 */
using UnityEngine;

//自由AR的卡牌列表面板
public class HideFreeAR : MonoBehaviour {
	//收起卡牌列表
	public void HideLeft(){
		gameObject.SetActive(false);
	}
}
