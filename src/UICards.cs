/*
 * Refreshes the lock of every child card, inactive ones included.
 */
using UnityEngine;

//图集的卡牌列表，每张卡为一个 UIBigCard
public class UICards : MonoBehaviour {
	public void UnLocked(){
		foreach(UIBigCard card in GetComponentsInChildren<UIBigCard>(true))
			card.UnLocked();
	}
}
