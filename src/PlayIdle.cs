/*
 * Plays a named clip on the shown form and returns it to idle when the clip ends; CurModel takes
 * the second form only when it exists and is active.
 */
using UnityEngine;

//模型的待机与动作：Bx_Model 为变形前、变形后两个形态，显示中的形态播放动作，播完回到待机（idle）
public class PlayIdle : MonoBehaviour {
	public BxModel[] Bx_Model;
	//正在播放动作（对战开始时也会置为 true）
	public bool isPlayANI = false;

	//载入模型后会直接调用
	public void Start(){
		PlayIdleAni();
	}

	//开场动作
	public void PlayOpening(){
		PlayAni("opening");
	}

	public void AnimationPlay(){
		PlayAni("ACT2");
	}

	public void AnimationPose(){
		PlayAni("ACT1");
	}

	public void PlayAni(string aniName){
		Animation ani = CurModel().animation;
		isPlayANI = true;
		ani.Play(aniName);
		CancelInvoke("PlayIdleAni");
		// The return to idle waits the clip's length; cancelling first stops an earlier clip's
		// timer from cutting the new one short.
		Invoke("PlayIdleAni", ani[aniName].length);
	}

	void PlayIdleAni(){
		isPlayANI = false;
		CurModel().animation.Play("idle");
	}

	GameObject CurModel(){
		if(Bx_Model.Length > 1 && Bx_Model[1].aniModel.activeSelf)
			return Bx_Model[1].aniModel;
		return Bx_Model[0].aniModel;
	}
}
