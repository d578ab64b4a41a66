/*
 * Drives one tracked image target. On detection it loads or reshows a model from a
 * platform-specific asset bundle and sets up the shared AR camera UI; on loss it hides the model
 * and schedules its destruction after 30 seconds. Start reads the card's settings by objectID and
 * must run before tracking events arrive. Instances coordinate through the public foundOrLost
 * flag, which OnFound, OnLost and CountModels scan across all instances, and CountModels publishes
 * the found count to GlobalManager.
 */
using UnityEngine;
using System.Collections;
public class ResetImageTartet : MonoBehaviour, ITrackableEventHandler {
	
	
	/// <summary>
	/// Key passed to XmlCards.GetCard in Start; the card's values then overwrite fmCode,
	/// ResourceName and ImageTargetName set in the inspector.
	/// </summary>
	public int objectID = -1;
	/// <summary>
	/// -1 marks a target with no fm code; OnFound lets a coded target displace found uncoded ones,
	/// but not the reverse.
	/// </summary>
	public int fmCode = -1;
	
	
	public string ImageTargetName = string.Empty;
	
	public string ResourceName=string.Empty;
	
	public string urladdress=string.Empty;
    public Texture2D moreImage;
    private int moreBtn;
	public bool foundOrLost = false;
	private bool Activation = false;
	private WWW _modelWWW;
	private GameObject _modelObject;
	/// <summary>
	/// Set when FoundLoadModel starts; while true, OnFound reshows the existing children instead of
	/// loading again, and DestroyModel clears it.
	/// </summary>
	private bool ShowBool = false;	
	private CardObj cardObject;
	void Awake(){
	}
	
	void Start(){
		cardObject = XmlCards.GetCard(objectID);
		Activation = cardObject.activeBool;
		fmCode = cardObject.fmCode;
		ResourceName=cardObject.modelName;
		ImageTargetName=cardObject.imgTarget;
		GetComponent<TrackableBehaviour>().RegisterTrackableEventHandler(this);

	}

	public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus){
		if(newStatus == TrackableBehaviour.Status.DETECTED || newStatus == TrackableBehaviour.Status.TRACKED) OnFound(); else OnLost();
	}

	/// <summary>
	/// Loads the bundle the same way as FoundLoadModel, but parents the model with every renderer
	/// disabled.
	/// </summary>
	IEnumerator LoadModel(string _filename){
		// Example: _filename "dragon" gives "android/dragon.unity3d", or "ios/dragon.u3dios" when
		// Platform_ID is 2, under datapath/CsInfo/curItemID/.
		string filename="android/"+_filename+ ".unity3d";
		if (GlobalManager.Platform_ID == 2) {
			filename="ios/"+_filename+".u3dios";
		}
		
		string path = "file:///" + GlobalManager.datapath + "CsInfo/"+GlobalManager.curItemID+"/"+filename;
		_modelWWW=new WWW(path);
		yield return _modelWWW;
		yield return _modelWWW.assetBundle.mainAsset;
		_modelObject = Instantiate(_modelWWW.assetBundle.mainAsset) as GameObject;

		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.Euler(0,-180,0);
		_modelObject.transform.parent = transform;
		
		Renderer[] renders = _modelObject.GetComponentsInChildren<Renderer>();
		foreach(Renderer iRender in renders){
			iRender.enabled = false;
		}
		// Unload(false) frees the bundle but keeps the instantiated model and its loaded assets.
		_modelWWW.assetBundle.Unload(false);
		Debug.Log("完成1111");
	}
	
	
	//用户识别扫到卡片
	IEnumerator FoundLoadModel(string _filename){
		// Set before the first yield, so a second detection during the load reshows children
		// instead of starting another coroutine.
		ShowBool=true;
		string filename="android/"+_filename+ ".unity3d";
		if (GlobalManager.Platform_ID == 2) {
			filename="ios/"+_filename+".u3dios";
		}
        string path = "file:///" + GlobalManager.datapath + "CsInfo/" + GlobalManager.curItemID + "/" + filename;
		Debug.Log(path);
		_modelWWW=new WWW(path);
		yield return _modelWWW;
		yield return _modelWWW.assetBundle.mainAsset;
		_modelObject = Instantiate(_modelWWW.assetBundle.mainAsset) as GameObject;
		_modelObject.GetComponent<PlayIdle>().Start();
		// If the instance's name does not contain ResourceName, it is destroyed and the bundle is
		// unloaded along with its assets.
		if(_modelObject.name.Contains(ResourceName)==false){
			Debug.Log("请使用正版卡牌");
			Destroy(_modelObject);
			_modelWWW.assetBundle.Unload(true);
			yield break;
		}else{
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.Euler(0,-180,0);
			_modelObject.transform.parent = transform;

			_modelObject.GetComponentInChildren<PlayIdle>().PlayOpening();

			_modelWWW.assetBundle.Unload(false);
			Debug.Log("完成1111");
			// Cancels a DestroyModel scheduled by an earlier loss, so the new model is not removed
			// 30 seconds later.
			CancelInvoke("DestroyModel");
		}
		
	}
	
	
	
	/// <summary>
	/// Priority scan: if another found target has an fm code and this one has none, the detection
	/// is ignored entirely; if this one has a code, found uncoded targets are forced lost first.
	/// </summary>
	public void OnFound() {
		ResetImageTartet[] allIArObjects = (ResetImageTartet[]) FindObjectsOfType(typeof(ResetImageTartet));
		foreach(ResetImageTartet iarObject in allIArObjects){

			if(iarObject.foundOrLost==true&&iarObject.fmCode!=-1&&this.fmCode==-1){
				
				Debug.Log("亲，我不让你识别");
				
				return;
			}else if(iarObject.foundOrLost==true&&iarObject.fmCode==-1&&this.fmCode!=-1){
				iarObject.OnLost();
				Debug.Log("亲，我要隐藏彩图模型");
			}
			
		}
		ARMainUI lineScript = GameObject.Find("ARCamera").GetComponent<ARMainUI>();
		if(Activation == true){
			lineScript.TipsObject.SetActive(false);
	
			if(this.gameObject.tag == "Model"){
				Debug.Log(_modelObject);
				if(ShowBool){
					
					CancelInvoke("DestroyModel");
					// The opening animation replays only when coming from a lost state, not on
					// repeated found events.
					if(foundOrLost == false && this.GetComponentInChildren<PlayIdle>() != null){
						this.GetComponentInChildren<PlayIdle>().PlayOpening();
					}	
					Renderer[] renders = this.GetComponentsInChildren<Renderer>(true);
					Collider[] colliders=this.GetComponentsInChildren<Collider>(true);
					foreach(Renderer iRender in renders){
						iRender.enabled=true;
					}
					foreach(Collider iColl in colliders){
						iColl.enabled=true;
					}
					
				}else{
		
					StartCoroutine(FoundLoadModel(ResourceName));
				}
			}		
			
			moreBtn=this.GetComponent<ResetImageTartet>().moreBtn;
			lineScript.MoreButton.SetActive(false);
			lineScript.MorePanel.SetActive(false);
			
			if(this.gameObject.tag == "Model"){
				if(GameObject.Find("ARCamera").audio.isPlaying){
								

				}
				Debug.Log("hongkong");
				lineScript.ActionButton.SetActive(true);
				lineScript.Btn_Locked.SetActive(true);
				lineScript.Btn_Pose.SetActive(true);
				lineScript.Btn_ChangeUI.SetActive(true);

				lineScript.Btn_Picture.SetActive(true);
				lineScript.Btn_Photo.SetActive(true);
				lineScript.FullSrceenButton.SetActive(false);
				
			}else{

				lineScript.FullSrceenButton.SetActive(false);
				lineScript.ActionButton.SetActive(false);
				
			}
			GlobalManager.FoundImg = ImageTargetName;
			
			Debug.Log("Trackable " + ImageTargetName + " found");
		}else{
			lineScript.TipsObject.SetActive(true);
		}
		foundOrLost = true;

		CountModels();
	}

	private void DestroyModel(){
		ShowBool=false;
		Destroy(_modelObject);
		Resources.UnloadUnusedAssets();
		if(_modelWWW != null) _modelWWW.assetBundle.Unload(true);
		Resources.UnloadUnusedAssets();
	}
	/// <summary>
	/// While GlobalManager.PauseAR is set, loss events are ignored, so the model stays shown and
	/// the flag stays found.
	/// </summary>
	public void OnLost() {
		if(GlobalManager.PauseAR){
			return;
		}
		if(this.gameObject.tag == "Model"){
			// The model is kept for 30 seconds so a quick re-detection can reuse it through
			// ShowBool; OnFound and FoundLoadModel cancel this call.
			Invoke("DestroyModel",30f);
		}	
		foundOrLost = false;
		CountModels();
		Debug.Log("GlobalManager.foundcount==="+GlobalManager.foundcount);
		Renderer[] renders = this.GetComponentsInChildren<Renderer>(true);
		Collider[] colliders=this.GetComponentsInChildren<Collider>(true);
		foreach(Renderer iRender in renders){
			iRender.enabled = false;
		}
		foreach(Collider iColl in colliders){
			iColl.enabled=false;
		}
		
		if(GameObject.Find("ARCamera")==null){
			return;
		}
		ARMainUI lineScript = GameObject.Find("ARCamera").GetComponent<ARMainUI>();
		bool allLost=true;
		ResetImageTartet[] allIArObjects = (ResetImageTartet[]) FindObjectsOfType(typeof(ResetImageTartet));
		foreach(ResetImageTartet iarObject in allIArObjects){
			if(iarObject.foundOrLost==true){
				allLost=false;
				break;
			}
		}
		// Buttons are hidden only when no instance remains found, so losing one of two found
		// targets keeps them visible.
		if(this.gameObject.tag == "Model" && allLost && GlobalManager.PauseAR==false){

			lineScript.ActionButton.SetActive(false);
			lineScript.Btn_Pose.SetActive(false);
			lineScript.Btn_Locked.SetActive(false);
			lineScript.Btn_PauseMusic.SetActive(false);
			lineScript.FullSrceenButton.SetActive(false);
			lineScript.Btn_ChangeUI.SetActive(false);
			lineScript.Btn_Picture.SetActive(false);
			lineScript.Btn_Photo.SetActive(false);
		}
		Debug.Log("Trackable " + ImageTargetName + " lost");
	}
	
	
	//计算有多少个模型 添加或者减少
	private void CountModels(){
		// Recounts found instances from scratch on each call rather than adding or subtracting, so
		// foundcount always matches the flags.
		ResetImageTartet[] allIArObjects = (ResetImageTartet[]) FindObjectsOfType(typeof(ResetImageTartet));
		int count=0;
		foreach(ResetImageTartet iarObject in allIArObjects){
			if(iarObject.foundOrLost==true){
				count++;
			}
		}
		GlobalManager.foundcount=count;
		if(count>0){
			GlobalManager.Found_Or_Lost=true;
		}else{
			GlobalManager.Found_Or_Lost=false;
		}
	}
	
}
