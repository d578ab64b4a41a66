// Stand-in for NGUI's TweenPosition: moves localPosition linearly between from and to over duration while enabled.
using UnityEngine;

public class TweenPosition : MonoBehaviour
{
	public Vector3 from, to;
	public float duration = 1f;
	float mFactor, mDir = 1f;

	public void Play(bool forward) { mDir = forward ? 1f : -1f; enabled = true; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition tp = go.GetComponent<TweenPosition>();
		if (tp == null) tp = go.AddComponent<TweenPosition>();
		tp.from = go.transform.localPosition;
		tp.to = pos;
		tp.duration = duration;
		tp.mFactor = 0f;
		tp.Play(true);
		return tp;
	}

	void Update()
	{
		// Linear, play-once here; NGUI's tweener also applies its animation curve and loop style.
		mFactor += duration > 0f ? mDir * Time.deltaTime / duration : mDir;
		mFactor = System.Math.Clamp(mFactor, 0f, 1f);
		transform.localPosition = Vector3.Lerp(from, to, mFactor);
		if (mFactor == (mDir > 0f ? 1f : 0f)) enabled = false;
	}
}
