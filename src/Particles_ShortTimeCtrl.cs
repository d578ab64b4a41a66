/*
 * Update clears chack before playing, so one set plays once; Play restarts the hide timer on each
 * trigger.
 */
using UnityEngine;

//短时特效：chack 置为 true 后显示 effect shortTime 秒，aniName 不为空时模型同时播放该动作
public class Particles_ShortTimeCtrl : MonoBehaviour {
	public bool chack = false;
	public GameObject effect;
	public float shortTime = 1f;
	public PlayIdle playIdle;
	public string aniName = string.Empty;

	protected void Update(){
		if(chack){
			chack = false;
			Play();
		}
	}

	protected virtual void Play(){
		effect.SetActive(true);
		// With shortTime 1, a retrigger at 0.5 s hides the effect at 1.5 s, not at 1 s.
		CancelInvoke("HideEffect");
		Invoke("HideEffect", shortTime);
		if(aniName != string.Empty)
			playIdle.PlayAni(aniName);
	}

	protected void HideEffect(){
		effect.SetActive(false);
	}
}
