/*
 * Hides the lock once XmlCards reports the card active; an unknown id stays locked.
 */
using UnityEngine;

//一张卡的显示：未激活时盖着锁
public class UIBigCard : MonoBehaviour {
	public int cardID;
	public GameObject Locked;

	//已激活的卡去掉锁
	public void UnLocked(){
		CardObj card = XmlCards.GetCard(cardID);
		if(card != null && card.activeBool)
			Locked.SetActive(false);
	}
}
