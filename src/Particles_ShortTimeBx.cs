/*
 * Swaps which of playIdle's two forms is active, restarts idle on the shown one, then plays the
 * base effect.
 */
using UnityEngine;

//变形特效：显示特效的同时切换 PlayIdle 的两个形态
public class Particles_ShortTimeBx : Particles_ShortTimeCtrl {
	protected override void Play(){
		GameObject first = playIdle.Bx_Model[0].aniModel;
		bool toSecond = first.activeSelf;
		first.SetActive(!toSecond);
		playIdle.Bx_Model[1].aniModel.SetActive(toSecond);
		playIdle.Start();
		base.Play();
	}
}
