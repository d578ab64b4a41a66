using UnityEngine;

/// <summary>
/// Holds one flip-book group inside a bundle's main asset, for PlayTexture to copy out.
/// </summary>
public class TextureSource : MonoBehaviour {
	public Texture2D[] myTexture;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
