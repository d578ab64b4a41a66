/*
 * Loads one free-AR model from a per-card asset bundle on disk. It parents the model under this
 * object and places it, then moves the ARCamera away during the load and brings it back
 * afterwards. The static ShowModeling flag stops a second load from starting while one is still
 * running.
 */
using UnityEngine;
using System.Collections;

//加载自由AR的模型
public class LoadARfree : MonoBehaviour
{
	
    private WWW _modelWWW;//卡模型的WWW

	public GameObject ModelPanel;
	public GameObject CtrlBtn;//下按键的按钮
	public GameObject CtrlmodelUI;
	
	public int arID = -1;
	
	public string ModelName = string.Empty;

	private bool haobao = false;
	
	private static int showArid = -1;

	//追踪到了图片
	public void FoundLoadModel(int _arID, string _ModelName)
	{
		Debug.Log(string.Empty+gameObject.name);
		// Both branches clear old objects and start the load; only the first-play branch also
		// broadcasts CallSuesses, which requires a listener.
		if(GlobalManager.FirstPlay)
		{
			Debug.Log("FoundLoadModel"+GlobalManager.FirstPlay);
			GlobalManager.DestroyObject();
			StartCoroutine(IEFoundLoadModel(_arID,_ModelName));
			Messenger.Broadcast("CallSuesses", MessengerMode.REQUIRE_LISTENER);
		}
		else
		{
			Debug.Log("FoundLoadModel");
			GlobalManager.DestroyObject();
			StartCoroutine(IEFoundLoadModel(_arID,_ModelName));
		}
	}
	
	//摆正卡牌
	public void FoundLoadModelID()
	{
		// FoundLoadModelID passes this item's arID and ModelName to the LoadARfree on the parent's
		// showObject, and taps are ignored until that load clears ShowModeling.
		if(!ShowModeling)
		{
			ShowModeling = true;
			transform.parent.GetComponent<LoadingARpic>().showObject.GetComponent<LoadARfree>().FoundLoadModel(arID, ModelName);
		}
	}
	
	public static bool ShowModeling = false;
	
	
	
	
	private IEnumerator IEFoundLoadModel(int _arID,string _filename)
	{
		
		// Example: arID 5 and model Cat give CsInfo/5/ios/Cat.u3dios on platform 2, and
		// CsInfo/5/android/Cat.unity3d otherwise.
		string filename = "android/"+_filename+".unity3d";
		
		if(GlobalManager.Platform_ID == 2)
		{
			filename = "ios/"+_filename+".u3dios";
		}
		string path = "file:///"+GlobalManager.datapath+"CsInfo/" + _arID+"/"+filename;
        WWW _modelWWW = new WWW(path);
		Debug.Log(path);
        // The camera is moved to x = 1000 while the bundle loads; ShowCamera returns it to the
        // origin 0.1 s after the model is placed.
        GameObject.Find("ARCamera").transform.localPosition = new Vector3(1000,0,0);
		Debug.Log("hongkong");
		yield return _modelWWW;
		// A bundle that fails to load ends the load, so later loads are not blocked.
		if(_modelWWW.error != null)
		{
			ShowModeling = false;
			yield break;
		}
        yield return _modelWWW.assetBundle.mainAsset;
		
        GameObject _modelObject = Instantiate(_modelWWW.assetBundle.mainAsset) as GameObject;
		// The instance name must contain the requested model name; otherwise the instance is
		// destroyed and the bundle is unloaded together with its assets.
		if(_modelObject.name.Contains(_filename))
		{
			Renderer[] rendererComponents = _modelObject.GetComponentsInChildren<Renderer> (true);
	    	Collider[] colliderComponents = _modelObject.GetComponentsInChildren<Collider> (true);
			GameObject.Find("ARCamera").GetComponent<CtrlMove>().ToysObj = _modelObject.transform;
	
	        Transform showTransform = this.transform;
			haobao = false;
			if(_modelObject.name=="ChongNiang_HAIBAO(Clone)")
				haobao = true;
	
			_modelObject.transform.parent = showTransform;
			CtrlMove.distance = 3;
			// The holder sits 3 units ahead and is turned 180 degrees, with the model 1 unit below
			// it; CtrlMove.distance gets the same 3.
			showTransform.localPosition = new Vector3(0,0,3);
			showTransform.localRotation = Quaternion.Euler(0,180,0);
			_modelObject.transform.localPosition = new Vector3(0,-1,0);
			_modelObject.transform.localRotation = Quaternion.Euler(0,0,0);
			
			GlobalManager.resourceDestroy.Add(_modelObject);
			// Unload(false) frees the bundle but keeps the placed model, which stays listed in
			// resourceDestroy.
			_modelWWW.assetBundle.Unload(false);
			_modelObject.GetComponent<PlayIdle>().Start();
			_modelObject.GetComponent<PlayIdle>().PlayOpening();
			
			Invoke ("ShowCamera", 0.1f);
			Invoke ("HideModel",1f);
		}
		else
		{
			Debug.Log("请使用正版卡牌");
			Destroy (_modelObject);
			_modelWWW.assetBundle.Unload(true);
		}
		ShowModeling = false;
    }
	
	void HideModel()
	{
	    ModelPanel.GetComponent<HideFreeAR>().HideLeft();
	}
	
	void ShowCamera()
	{
		Transform objcamera = GameObject.Find("ARCamera").transform;
		objcamera.localPosition = Vector3.zero;
		objcamera.localRotation = Quaternion.Euler(0,0,0);
		// When haobao is set, the camera moves 3 up and 3 ahead and looks straight down.
		if(haobao)
		{
			objcamera.localPosition = new Vector3(0,3,3);
			objcamera.localRotation = Quaternion.Euler(90,0,0);

		}
	}
}
