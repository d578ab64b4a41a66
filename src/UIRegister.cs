/*
 * Drives the sign-up panel: a commit with a connected socket runs CheckInfo, which validates the
 * form and writes any error into that field's error label. A valid form shows a loading overlay
 * and starts ShowRegisterWait, which posts the registration; a success reply is followed at once
 * by a login with the same credentials, whose reply fills Game.role. Going back reverses the
 * panel's slide and, one second later, destroys the register camera and replays the login panel's
 * slide-in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using MiniJSON;

public class UIRegister : MonoBehaviour {
	public GameObject _inputUserName;
	public GameObject _inputPassWord;
	public GameObject _inputPassWordRepeat;
	public GameObject _inputReferrer;
	public UICheckbox _uicbTreaty;
	public GameObject _panelTreaty;
	public GameObject _btnRegister;
	
	private bool _showDialog = false;
	
	// Use this for initialization
	public void Init () {
		_showDialog = true;
		PlayUIAnimation(false, true);
	}
	
	/// <summary>
	/// play true runs the tween forward to bring the panel in, and false runs it in reverse. When
	/// destroy is set, HiddenRegisterGui is invoked by name one second later, so renaming that
	/// method breaks the exit.
	/// </summary>
	public void PlayUIAnimation(bool destroy, bool play){
		TweenPosition tp = gameObject.GetComponent<TweenPosition>();
		tp.Play(play);
		if(destroy){
			Invoke("HiddenRegisterGui",1f);
		}
	}

	public void AnimationFinish(){
		if(_showDialog){
			_showDialog = false;
		}
	}
	
	void CheckTreaty(){
		if(_uicbTreaty.isChecked){
			_btnRegister.GetComponent<UIImageButton>().isEnabled = true;
		}else{
			_btnRegister.GetComponent<UIImageButton>().isEnabled = false;
		}
	}

	/// <summary>
	/// True only for exactly nine ASCII digits: "123456789" passes, while "12345678a" or an
	/// eight-digit code fails. Nine digits stay below int.MaxValue, so int.Parse in the caller
	/// cannot overflow.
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
	
	/// <summary>
	/// Checks run in a fixed order and stop at the first failure: username length, email form,
	/// password length, password characters, then the repeat. Each stage that passes restores its
	/// hint and hides its error label, so old errors clear on a later submit.
	/// </summary>
	void CheckInfo(){
		string userName = _inputUserName.transform.FindChild("Input/Label").GetComponent<UILabel>().text;
		UILabel lbUserNameError = _inputUserName.transform.FindChild("Label_Error").GetComponent<UILabel>();
		GameObject lb = _inputUserName.transform.FindChild("Label").gameObject;
		
		string passWord = _inputPassWord.transform.FindChild("Input/Label").GetComponent<UILabel>().text;
		UILabel lbPwdError = _inputPassWord.transform.FindChild("Label_Error").GetComponent<UILabel>();
		GameObject pwd = _inputPassWord.transform.FindChild("Label").gameObject;
		
		string passWordRepeat = _inputPassWordRepeat.transform.FindChild("Input/Label").GetComponent<UILabel>().text;
		UILabel lbPwdRepeatError = _inputPassWordRepeat.transform.FindChild("Label_Error").GetComponent<UILabel>();

		// An empty username passes this length check and is then rejected by EmailCheck.
		if(userName.Length <= 30){
			lb.SetActive(true);
			lbUserNameError.gameObject.SetActive(false);
			
			if(EmailCheck(userName)){
				if(passWord.Length >= 8 && passWord.Length <= 15){
					pwd.SetActive(true);
					lbPwdError.gameObject.SetActive(false);
					
					if(PwdCheck(passWord)){
						lbPwdRepeatError.gameObject.SetActive(false);
						if(passWord == passWordRepeat){
							HandleMessage.ShowLoading(1, 10, 2);
							StartCoroutine(ShowRegisterWait(userName, passWord));
						}else{
							lbPwdRepeatError.text = "两次密码不一致";
							lbPwdRepeatError.gameObject.SetActive(true);
						}
					}else{
						pwd.SetActive(false);
						lbPwdError.text = "密码格式不正确";
						lbPwdError.gameObject.SetActive(true);
					}
				}else{
					pwd.SetActive(false);
					lbPwdError.text = "请输入8~15位密码";
					lbPwdError.gameObject.SetActive(true);	
				}
			}else{
				lb.SetActive(false);
				lbUserNameError.text = "邮箱格式不正确";
				lbUserNameError.gameObject.SetActive(true);
			}
		}else{
			lb.SetActive(false);
			lbUserNameError.text = "不多于30个字符, 可使用字母、数字、下划线";
			lbUserNameError.gameObject.SetActive(true);
		}

	}
	
	bool EmailCheck(string name){
		Regex r = new Regex(@"^\s*([A-Za-z0-9_-]+(\.\w+)*@(\w+\.)+\w{2,5})\s*$");
		if(r.IsMatch(name)){
			return true;
		}
		return false;	
	}
	//密码大小写数字
	bool PwdCheck(string pwd){
		Regex r = new Regex("^[A-Za-z0-9]+$");
		if(r.IsMatch(pwd)){
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// HttpPost hands back its reply directly, so SendRegister blocks. Yielding first lets at least
	/// one frame pass after ShowLoading.
	/// </summary>
	IEnumerator ShowRegisterWait(string name, string pwd){
		yield return new WaitForSeconds(0.01f);
		
		SendRegister(name, pwd);
	}
	
	/// <summary>
	/// Null and empty pass through unchanged; everything else is percent-encoded so characters like
	/// &amp; or + in a password don't split the form's parameters.
	/// </summary>
	string EscapeParam(string value){
		if(string.IsNullOrEmpty(value)){
			return value;
		}
		return System.Uri.EscapeDataString(value);
	}
	
	public void SendRegister(string name, string pwd){
		string showDatas = net.GHttp.HttpPost(net.GHttp.plamUrl + "/UserSystem/client/user_register.action", "platformId=" + net.GHttp.plamId + "&username=" + EscapeParam(name) + "&password=" + EscapeParam(pwd));
		
		//成功返回{"code":"1","bindingEmailTip":"验证邮件已经发送到您的注册邮箱,请登录邮箱激活账号。"}
		if(showDatas.Length > 1){
			var dict = Json.Deserialize(showDatas) as Dictionary<string, object>;
			string tipStr = dict["bindingEmailTip"].ToString();
			HandleMessage.ShowMessageGui(1, tipStr, "OnClickOk", null);
			
			SendLogin(name,pwd);
		}else if(showDatas == "5"){//用户名已存在
			UILabel lbUserNameError = _inputUserName.transform.FindChild("Label_Error").GetComponent<UILabel>();
			GameObject lbName = _inputUserName.transform.FindChild("Label").gameObject;
			
			lbName.SetActive(false);
			lbUserNameError.text = "该用户名已存在";
			lbUserNameError.gameObject.SetActive(true);
		}else if(showDatas == "6"){
			HandleMessage.ShowMessageGui(1, "服务器异常, 请稍后再试", "OnClickOk", null);
		}
		//1002植入页不能有中断菊花图层
		HandleMessage.DestroyLoading(1002);
	}
	
	/// <summary>
	/// Expects JSON with userId as an integer string and randFlag. A reply of one character or less
	/// is ignored without any message.
	/// </summary>
	public void SendLogin(string name, string pwd){
		string sendlogin = net.GHttp.HttpPost(net.GHttp.plamUrl + "/UserSystem/client/user_login.action", "platformId=" + net.GHttp.plamId + "&username=" + EscapeParam(name) + "&password=" + EscapeParam(pwd));
		Debug.Log("Recv Login");
		if(sendlogin.Length > 1){
			var dict = Json.Deserialize(sendlogin) as Dictionary<string, object>;
			int uid = int.Parse(dict["userId"].ToString());
			string randFlag = dict["randFlag"].ToString();
			HandleMessage.SendLogin(uid, randFlag);
			Game.role.userId = uid;
			Game.role.userName = name;
			Game.role.passWord = pwd;
			Game.role.randFlag = randFlag;	
		}
	}
	
	/// <summary>
	/// A code that is not nine digits is dropped without feedback. The second argument is 0 here,
	/// while the user-info panel sends 1.
	/// </summary>
	public void SendReferrer(){
		string code = _inputReferrer.transform.FindChild("Input/Label").GetComponent<UILabel>().text;
		if(NumberCheck(code)){
			HandleMessage.SendReferrer(int.Parse(code), 0);
		}
	}
	
	public void HiddenRegisterGui(){
		Object.DestroyImmediate(GameObject.Find("UI_Camera_Register"));
		
		if(GameObject.Find("UI_Camera_Login/Camera/Anchor/UI_Panel_Login") != null){
			GameObject.Find("UI_Camera_Login/Camera/Anchor/UI_Panel_Login").GetComponent<UILogin>().PlayUIAnimation(false, true);
		}
	}
	
	public void ShowTreatyGui(){
		TweenPosition.Begin(_panelTreaty, 1, new Vector3(0, _panelTreaty.transform.localPosition.y, _panelTreaty.transform.localPosition.z));
	}
	
	public void HiddenTreatyGui(){
		TweenPosition.Begin(_panelTreaty, 1, new Vector3(-1100, _panelTreaty.transform.localPosition.y, _panelTreaty.transform.localPosition.z));
	}
	
	public void OnClickCommit(){
		if(!Game.socket.isConnected){
			HandleMessage.ShowMessageGui(1, "请先连接网络", "OnClickOk", null);
		}else{
			CheckInfo();
		}
	}
	
	public void OnClickBack(){
		PlayUIAnimation(true, false);
	}
	
	/// <summary>
	/// Keeps the register button enabled only while the terms checkbox is ticked.
	/// </summary>
	public void OnActivate(){
		CheckTreaty();
	}
	
	public void OnClickTreaty(){
		ShowTreatyGui();
	}
	
	public void OnClickCloseTreaty(){
		HiddenTreatyGui();
	}
}
