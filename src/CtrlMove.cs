/*
 * Holds the handled model; distance and the hint flags are static, so all instances share them.
 */
using UnityEngine;

//自由AR中拖动、旋转模型
public class CtrlMove : MonoBehaviour {
	//当前操作的模型
	public Transform ToysObj;
	//模型到摄像机的距离
	public static float distance;
	//首次进入时提示缩放、移动、旋转
	public static bool flagChange;
	public static bool flagMove;
	public static bool flagRotation;
}
