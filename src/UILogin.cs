/*
 * Backs the standalone login screen, which slides in and out with a TweenPosition. Init fills in
 * the user name from PlayerPrefs when auto-login is off and a name was saved, then plays the tween
 * forward. Login uses the same local checks and server-code handling as the dialog version. It
 * also refuses to run while the socket is disconnected, and on success it writes or clears the
 * saved auto-login preferences. Closing and opening registration both play the tween backwards,
 * then act after a one-second delay.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MiniJSON;
using net;

public class UILogin : MonoBehaviour {
	public GameObject _inputUserName;
	public GameObject _inputPassWord;
	public UICheckbox _uibxAutoLogin;
	
    private GameObject _cameraRegister;
    private static Dictionary<string, int> ds;

    public void Init()
	{
        // Defaults are 0 and null when the keys are absent, so on a first launch the label is left
        // untouched.
        int autoLogin = PlayerPrefs.GetInt("VIP.AutoLogin", 0);
        string userName = PlayerPrefs.GetString("VIP.UserName", null);

        if (autoLogin == 0 && !string.IsNullOrEmpty(userName))
        {
            _inputUserName.transform.FindChild("Label").GetComponent<UILabel>().color = Color.black;
            _inputUserName.transform.FindChild("Label").GetComponent<UILabel>().text = userName;
        }

        // play true runs the tween forward; destroy false keeps the screen alive.
        PlayUIAnimation(false, true);
	}
	
	
    public void SendLogin(string name, string pwd)
    {
        UILabel name_Error = _inputUserName.transform.FindChild("Label_Error").GetComponent<UILabel>();
        UILabel pwd_Error = _inputPassWord.transform.FindChild("Label_Error").GetComponent<UILabel>();


        // Same rule as the dialog: replies longer than one character are JSON with userId and
        // randFlag, single characters 4 to 7 pick an error, and other short replies only clear
        // both errors.
        string str = GHttp.HttpPost(GHttp.plamUrl+"/UserSystem/client/user_login.action", "platformId="+GHttp.plamId+"&username=" + System.Uri.EscapeDataString(name) + "&password=" + System.Uri.EscapeDataString(pwd));
        name_Error.gameObject.SetActive(false);
        pwd_Error.gameObject.SetActive(false);
        if (str.Length > 1)
        {
            var jsonStrs = Json.Deserialize(str) as Dictionary<string, object>;
            int userId = int.Parse(jsonStrs["userId"].ToString());
            string randFlag = jsonStrs["randFlag"].ToString();
            HandleMessage.SendLogin(userId, randFlag);
            Game.role.userId = userId;
            Game.role.userName = name;
            Game.role.passWord = pwd;
            Game.role.randFlag = randFlag;

            // When checked, the name and password are stored for later auto-login; when unchecked,
            // the flag is reset to 0 and both strings are overwritten.
            if (_uibxAutoLogin.isChecked)
            {
                PlayerPrefs.SetInt("VIP.AutoLogin", 1);
                PlayerPrefs.SetString("VIP.UserName", name);
                PlayerPrefs.SetString("VIP.PassWord", pwd);
            }
            else
            {
                PlayerPrefs.SetInt("VIP.AutoLogin", 0);
                PlayerPrefs.SetString("VIP.UserName",null);
                PlayerPrefs.SetString("VIP.PassWord", null);
            }
        }

        else if (str == "4")
        {
            pwd_Error.gameObject.SetActive(true);
            pwd_Error.text = "密码格式不正确";
        }
        else if (str == "5")
        {
            name_Error.gameObject.SetActive(true);
            name_Error.text = "您输入的用户名不存在";
        }

        else if (str == "6")
        {
            pwd_Error.gameObject.SetActive(true);
            pwd_Error.text = "密码错误";
        }
        else if (str == "7")
        {
			HandleMessage.ShowMessageGui(1,"服务器异常, 请稍后再试","OnClickOk",null);
        }


    }
    /// <summary>
    /// 邮箱校验
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    private  bool EmailCheck(string name)
    {
        Regex reg = new Regex(@"^\s*([A-Za-z0-9_-]+(\.\w+)*@(\w+\.)+\w{2,5})\s*$");
        if (reg.IsMatch(name))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 密码规格验证
    /// </summary>
    /// <param name="pwd"></param>
    /// <returns></returns>
    private bool PwdCheck(string pwd)
    {
        // One or more ASCII letters or digits and nothing else.
        Regex reg = new Regex(@"^[A-Za-z0-9]+$");
        if (reg.IsMatch(pwd))
        {
            return true;
        }
        return false;

    }

    public void SendForgetPwd(string name)
    {
        string msg = GHttp.getStrByUrl(GHttp.plamUrl+"/UserSystem/userSafe_retrievePwd.action?username=" + System.Uri.EscapeDataString(name));
        // Only status 1 produces a message; codes 2, 3 and 4 each show their own message, and
        // other replies show nothing.
        if(msg.Length > 1){
			 var jsonStrs = Json.Deserialize(msg) as Dictionary<string, object>;
			 string status = jsonStrs["status"].ToString();
			 if(status == "1"){
				HandleMessage.ShowMessageGui(1,"提示: 密码重置邮件已发送到[FF0000]"+ jsonStrs["mail"].ToString()+ "[-], 请注意查收","OnClickOk",null);
			 }
		}else{
			switch (msg)
			{
				case "2":
					HandleMessage.ShowMessageGui(1,"用户名格式不正确","OnClickOk",null);
					break;
				case "3":
					HandleMessage.ShowMessageGui(1,"用户不存在","OnClickOk",null);
					break;
				case "4":
					HandleMessage.ShowMessageGui(1,"服务器错误, 请稍后再试","OnClickOk",null);
					break;
			}
		}
    }

    public void PlayUIAnimation(bool destroy, bool play)
    {
        // Play(false) runs the tween in reverse, which is how the screen slides away.
        gameObject.GetComponent<TweenPosition>().Play(play);
        if (destroy)
        {
            // The one-second delay gives the reverse tween time to run before HiddenLoginGui
            // removes the screen.
            Invoke("HiddenLoginGui", 1.0f);
        }
    }

    public void HiddenLoginGui()
    {
        // Removes the object named UI_Camera_Login at once, so the screen must carry that name.
        DestroyImmediate(GameObject.Find("UI_Camera_Login"));
    }

    public void PlayRegister()
    {
        // Requires OnClickRegister to have set _cameraRegister first; OnClickRegister calls it
        // through Invoke.
        _cameraRegister.transform.FindChild("Camera/UI_Panel_Register").GetComponent<UIRegister>().Init();
    }
	public void OnClickClose(){
		PlayUIAnimation(true, false);
	}
	public void OnClickLogin(){
        // Checked before any field is read, so a disconnected socket shows only the network
        // message.
        if (!Game.socket.isConnected)
        {
        	HandleMessage.ShowMessageGui(1,"请先连接网络","OnClickOk",null);
            return;
        }
	
		string username = _inputUserName.transform.FindChild("Label").GetComponent<UILabel>().text;
		UILabel name_Error = _inputUserName.transform.FindChild("Label_Error").GetComponent<UILabel>();

		string pwd = _inputPassWord.transform.FindChild("Label").GetComponent<UILabel>().text;
		UILabel pwd_Error = _inputPassWord.transform.FindChild("Label_Error").GetComponent<UILabel>();

		name_Error.gameObject.SetActive(false);
        pwd_Error.gameObject.SetActive(false);

		if (EmailCheck(username))
        {
           if (PwdCheck(pwd))
           {
               SendLogin(username, pwd);
           }
           else
           {
               pwd_Error.gameObject.SetActive(true);
               pwd_Error.text = "密码格式不正确";
           }
        }
        else
        {

             name_Error.gameObject.SetActive(true);
             name_Error.text = "用户名格式不正确";
        }
      
	}
	
	public void OnClickRegister(){
		
        if (_cameraRegister == null)
        {
            _cameraRegister = Instantiate(Resources.Load("UIPrefabs/Vip/Register/UI_Camera_Register")) as GameObject;
            _cameraRegister.transform.localPosition = new Vector3(0f, 0f, -6f);
            _cameraRegister.transform.localScale = new Vector3(1f, 1f, 1f);
            _cameraRegister.name = "UI_Camera_Register";
        }
        else {
            _cameraRegister.SetActive(true);
        }
		PlayUIAnimation(false, false);	
		// The register panel is initialised one second after the login screen starts sliding back,
		// without destroying the login screen.
		Invoke("PlayRegister", 1f);
	}
	public void OnClickForgetPwd(){
		string name = _inputUserName.transform.FindChild("Label").GetComponent<UILabel>().text;
		if (!string.IsNullOrEmpty(name))
		{
				 SendForgetPwd(name);
		}
		else
		{
			HandleMessage.ShowMessageGui(1,"请先填写用户名","OnClickOk",null);
		}
	}
}
