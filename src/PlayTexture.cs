/*
 * Plays an image-sequence animation on this object's MeshRenderer. Start loads each file under
 * persistentDataPath/PlayTexture/1 as an asset bundle and stores its TextureSource.myTexture array
 * under the file's index. Update steps through each array in index order. OnGUI offers start and
 * pause buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;


 public class PlayTexture : MonoBehaviour {
	

	System.Collections.ArrayList
		arrayTextures;
	private Texture2D[] tempTextures;
	private System.Collections.ArrayList _mmovie = new System.Collections.ArrayList();
	private bool playBool=false;
	private int sourceID=0;
	private int cur_sourceID=0;
	private int texturesLength;
	private int cur_texturesLength;
	private float timefps=0.04f;
	private float deltaTime;
	
	void Awake()
	{
	}

	
	void Play()
	{
		playBool=true;
		// Slots start as null, so group 0 must have finished loading before Play is pressed.
		tempTextures=(Texture2D[])arrayTextures[0];
		cur_texturesLength=0;
		cur_sourceID=0;
		texturesLength=tempTextures.Length;
	}
	
	
	void Start () {

		//===读取图片组
		DirectoryInfo dir1 = new DirectoryInfo(Application.persistentDataPath+"/PlayTexture/1");
		// Pre-sizes the list to the file count, so coroutines finishing out of order each write
		// into their own slot.
		arrayTextures=System.Collections.ArrayList.Repeat(null,dir1.GetFiles().Length);
		foreach (FileInfo fileInfo1 in dir1.GetFiles())
		{
			// Passes sourceID's current value as the slot index. After the loop, sourceID equals
			// the number of groups.
			StartCoroutine(LoadTexture(fileInfo1.FullName,sourceID));
			sourceID++;
		}
	}
	
	IEnumerator LoadTexture(string fullename,int pos)
	{
		WWW www = new WWW("file:///"+fullename);
		yield return www;

		GameObject TextureTemp = Instantiate(www.assetBundle.mainAsset) as GameObject;
		arrayTextures[pos]=TextureTemp.GetComponent<TextureSource>().myTexture;
		// Unload(false) frees the bundle but keeps the loaded textures, so the stored array stays
		// usable after the temporary instance is destroyed.
		www.assetBundle.Unload(false);
		Destroy(TextureTemp);
	}
	
	// Update is called once per frame
	void Update () {
		if(playBool)
		{
			deltaTime+=Time.deltaTime;
			
			// Shows at most one texture per 0.04 s. A 50-texture group lasts at least 2 s.
			if(deltaTime>timefps)
			{
				deltaTime=0;
				if(cur_texturesLength<texturesLength)
				{
					gameObject.GetComponent<MeshRenderer>().material.mainTexture=tempTextures[cur_texturesLength];
					cur_texturesLength++;
				}
				else
				{
					// Moving to the next group uses up one tick without drawing. Playback stops
					// after the last group.
					cur_sourceID++;
					if(cur_sourceID<sourceID)
					{
						tempTextures=(Texture2D[])arrayTextures[cur_sourceID];
						cur_texturesLength=0;
						texturesLength=tempTextures.Length;
					}
					else
					{
						playBool=false;
					}
				}
			}
		}
	}
	
	void OnGUI()
	{
		if(GUI.Button(new Rect(10, 100, 100, 50), "click PlayA"))
		{
			Play();
		}
		
		// Pausing leaves the indices untouched, so resuming continues from the same frame.
		if(GUI.Button(new Rect(10, 200, 100, 50), playBool?"pause":"play"))
		{
			if(playBool)
			{
				playBool=false;
			}
			else
			{
				playBool=true;
			}
		}
	}
}
