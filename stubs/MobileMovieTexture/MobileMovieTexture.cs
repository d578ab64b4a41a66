// Stand-in for the MobileMovieTexture plugin: no decoding; Play starts, pause holds, isPlaying is true while playing and not paused (audio is the object's AudioSource).
using UnityEngine;

public class MobileMovieTexture : MonoBehaviour
{
	bool mPlaying;
	public bool pause { get; set; }
	public bool isPlaying { get { return mPlaying && !pause; } }

	public void Play() { mPlaying = true; pause = false; }
}
