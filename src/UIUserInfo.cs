/*
 * Runs the account panel: Init shows Game.role.userName and slides the panel in, and going back
 * reverses the slide and destroys the UserInfo camera one second later. OnClickOk reads a referrer
 * code from a label found by absolute path and sends it with second argument 1 only if it has nine
 * digits; otherwise it shows an error dialog.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class UIUserInfo : MonoBehaviour {
	
	public GameObject _panelReferrer;
	
	void Start () {
	
	}
	
	public void Init () {
		gameObject.transform.FindChild("Content/Name").GetComponent<UILabel>().text = Game.role.userName;
		PlayUIAnimation(false, true);
	}
	
	public void PlayUIAnimation(bool destroy, bool play){
		TweenPosition tp = gameObject.GetComponent<TweenPosition>();
		tp.Play(play);
		if(destroy){
			Invoke("HiddenUserInfoGui",1f);
		}
	}
	
	public void HiddenUserInfoGui(){
		Object.DestroyImmediate(GameObject.Find("UI_Camera_UserInfo"));
	}
	
	public void HiddenReferrer(){
		gameObject.transform.FindChild("Content/Information/Btn_Referrer").gameObject.SetActive(false);
	}
	
	public void HiddenReferrerPanel(){
		_panelReferrer.SetActive(false);
	}
	
	public void SendReferrer(int code){
		HandleMessage.SendReferrer(code, 1);
	}
	
	/// <summary>
	/// Same nine-digit rule as UIRegister.NumberCheck.
	/// </summary>
	bool NumberCheck(string code){
		if(!string.IsNullOrEmpty(code) && code.Length == 9){
			Regex r = new Regex("^[0-9]*$");
			if(r.IsMatch(code)){
				return true;
			}
		}
		return false;
	}
	
	public void OnClickLogout(){
		// The confirm dialog's buttons send to the tips controller: OnClickLogout logs out, OnClickOk
		// only closes the dialog.
		HandleMessage.ShowMessageGui(2, "是否注销当前帳號", "OnClickLogout", "OnClickOk");
	}
	
	public void OnClickDetail(){	
		HandleMessage.ShowMessageGui(1, "该功能暂未开放", "OnClickOk", null);
	}
	
	public void OnClickReferrer(){
		HandleMessage.ShowMessageGui(1, "该功能暂未开放", "OnClickOk", null);
	}
	
	
	public void OnClickOk(){
		// The path must match the scene hierarchy exactly. If the label is missing, Find returns
		// null and the GetComponent call throws.
		string code = GameObject.Find("UI_Camera_UserInfo/Camera/UI_Panel_Referrer/Content/Input/Label").GetComponent<UILabel>().text;
		if(NumberCheck(code)){
			SendReferrer(int.Parse(code));
		}else{
			HandleMessage.ShowMessageGui(1, "推荐码错误", "OnClickOk", null);
		}
	}
	
	public void OnClickClose(){
		_panelReferrer.SetActive(false);
	}
	
	public void OnClickBack(){
		PlayUIAnimation(true, false);
	}
}
