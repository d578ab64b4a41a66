using UnityEngine;

//模型的一个形态（PlayIdle.Bx_Model）：模型本体、特效（0 开场，2 攻击，3 对战攻击）、变形特效
[System.Serializable]
public class BxModel {
	public GameObject aniModel;
	public GameObject[] aniObjects;
	public GameObject aniBxObject;
}
