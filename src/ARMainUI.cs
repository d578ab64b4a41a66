/*
 * Sets up the AR scan screen for the item in GlobalManager.curItemID. Awake resets the shared
 * GlobalManager flags, hides the optional buttons and panels, starts the item's music if its file
 * exists, and spawns one tracking prefab per card read by XmlCards. Update then blinks ScanObject
 * while GlobalManager.foundcount is at most zero, and OnGUI hides the menus whenever full-screen
 * video mode is on. All coordination with other scripts goes through GlobalManager's static
 * fields.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class ARMainUI : MonoBehaviour {
	public GameObject []MenuObject;
	public GameObject ScanObject;
	public GameObject TipsObject;
	public GameObject ActionButton;
	public GameObject FullSrceenButton;
	public GameObject MoreButton;
	public GameObject ShowSrceenPanel;
	public GameObject MorePanel;
	public GameObject TipsUsing;
	public GameObject Btn_Pose;
	public GameObject Btn_Locked;
	public GameObject Btn_PauseMusic;
	public GameObject Btn_ChangeUI;
	public GameObject Btn_Photo;
	public GameObject Btn_Picture;
	
	public bool ShowScaner=true;
	private float deltaTime;
	private float showTime=0.3f;
	private float hideTime=0.3f;
	private int updwom=-1;
	private int hk;
	private List<CardObj> cardsList=new List<CardObj>();
	/// <summary>
	/// Runs before Start. It clears foundcount here because LoadImageTarget counts up from it.
	/// </summary>
	void Awake()
	{
		GlobalManager.PauseAR = false;
		GlobalManager.DestroyObject();
		GlobalManager.foundcount=0;
		GlobalManager.LoadTatgetImage=true;
		
		ActionButton.SetActive(false);
		Btn_Pose.SetActive(false);
		Btn_Locked.SetActive(false);
		FullSrceenButton.SetActive(false);
		MoreButton.SetActive(false);
		
		ShowSrceenPanel.SetActive(false);
		MorePanel.SetActive(false);
		Btn_ChangeUI.SetActive(false);
		TipsObject.SetActive(false);
		Btn_Photo.SetActive(false);
		Btn_Picture.SetActive(false);
		// Checks the same path that LoadAudio builds its file URL from, so the coroutine only
		// starts when the file is present.
		if(File.Exists(GlobalManager.datapath+"CsInfo/"+GlobalManager.curItemID+"/music.mp3"))
		{ 
			StartCoroutine(LoadAudio());
		}
		
		LoadImageTarget();
	}
	
	IEnumerator LoadAudio()
	{
		WWW tempaudio = new WWW("file:///" + GlobalManager.datapath + "CsInfo/" + GlobalManager.curItemID + "/music.mp3");
		// Waits until the file has finished loading. The clip is only assigned and played when
		// error is null.
		yield return tempaudio;

		if (tempaudio.error != null)
		{
			Debug.Log("出错了");	
		}
		else
		{
			GetComponent<AudioSource>().clip = tempaudio.GetAudioClip(false);
			GetComponent<AudioSource>().Play();
		}
				
	}
	// Use this for initialization
	void Start () {
		deltaTime=0;
		// Removes the usage tip six seconds after the scene starts.
		Destroy(TipsUsing,6);
	}
	//是否暂停、播放声音
	void PauseOrPlayMusic()
	{
		// Toggles GlobalManager.PauseMusic. Playback and the button's three sprite names are
		// switched together, so the icon matches the new state.
		if(GlobalManager.PauseMusic)
		{
			GetComponent<AudioSource>().Play();
					
			Btn_PauseMusic.GetComponent<UIImageButton>().normalSprite="shengyin-sk";
			Btn_PauseMusic.GetComponent<UIImageButton>().pressedSprite="shengyin-sk";
			Btn_PauseMusic.GetComponent<UIImageButton>().hoverSprite="shengyin-sk";
			GlobalManager.PauseMusic=false;
		}
		else
		{
			GlobalManager.PauseMusic=true;

			Btn_PauseMusic.GetComponent<UIImageButton>().normalSprite="jingyin-sk";
			Btn_PauseMusic.GetComponent<UIImageButton>().pressedSprite="jingyin-sk";
			Btn_PauseMusic.GetComponent<UIImageButton>().hoverSprite="jingyin-sk";
			GetComponent<AudioSource>().Pause();
		}
		// Turns the button off and on again, so it is re-enabled after its sprite names change.
		Btn_PauseMusic.SetActive(false);
		Btn_PauseMusic.SetActive(true);
		Debug.Log("GlobalManager.PauseMusic="+GlobalManager.PauseMusic);
	}
	
	private void LoadImageTarget()
	{
		cardsList=XmlCards.GetCardsInfo(GlobalManager.curItemID);

		// Each card raises GlobalManager.foundcount by one, so after three cards it is 3, and
		// Update hides the scanner while it stays above zero.
		for(int i=0;i<cardsList.Count;i++)
		{
			GlobalManager.foundcount++;
			// A card with fmCode of -1 gets an ImageTarget prefab, and any other value gets a
			// FrameMarker prefab. Either way, the card id goes into ResetImageTartet.objectID.
			if(cardsList[i].fmCode==-1)
			{
				GameObject tempObject = Instantiate(Resources.Load("UIPrefabs/AR/ImageTarget_Model")) as GameObject; 
				tempObject.GetComponent<ResetImageTartet>().objectID=cardsList[i].cardid;
			}
			else
			{
				GameObject tempObject = Instantiate(Resources.Load("UIPrefabs/AR/FrameMarker_Model")) as GameObject; 
				tempObject.GetComponent<ResetImageTartet>().objectID=cardsList[i].cardid;
			}
			
		}
		
		
	}
	
	// Update is called once per frame
	void Update () {
		deltaTime+=Time.deltaTime;

		if(ShowScaner&&GlobalManager.foundcount<=0&&!GlobalManager.VideoPlayFullScreenMode)
		{			
			// With showTime and hideTime at 0.3, the blink cycle lasts 0.6 s. At 0.1 s the scanner
			// is shown, at 0.45 s it is hidden, and at 0.62 s the timer resets without changing
			// visibility that frame.
			if(deltaTime<showTime+hideTime)
			{
				if(deltaTime<showTime)
				{
					ScanObject.SetActive(true);
				}
				else 
				{
					ScanObject.SetActive(false);
				}
			}
			else
			{
				deltaTime=0;
			}
			
		}
		else
		{
			ScanObject.SetActive(false);
		}

	}



	void OnGUI()
	{
		if(GlobalManager.VideoPlayFullScreenMode)
		{
			// Deactivates every menu object while full-screen mode is set. Nothing here turns them
			// back on.
			for(int i=0;i<MenuObject.Length;i++)
			{
				MenuObject[i].SetActive(false);
			}
		}
		
		
	}
	
	
}
