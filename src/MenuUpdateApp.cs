/*
 * Handles the buttons of an app-update popup: Close quits when UpdateAppBool is set and otherwise
 * removes the popup, and UpdateApp opens updateAppUrl.
 */
using UnityEngine;

public class MenuUpdateApp : MonoBehaviour {

	public bool UpdateAppBool = false;
	public string updateAppUrl = string.Empty;
	
							
//弹窗的Close按钮	
	void Close()
	{
		if(UpdateAppBool)
		{
			Application.Quit();
		}
		else
		{
			Destroy(this.gameObject);
		}
	}		
	
	//退出游戏
	void Quit()
	{
		Application.Quit();
	}
	
	void CloseMe()
	{
		Destroy(this.gameObject);
	}
	
	//更新游戏地址
	void UpdateApp()
	{
		Application.OpenURL(updateAppUrl);
	}
	
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetKeyDown(KeyCode.Escape))
        {
        }
		else if(Input.GetKeyDown(KeyCode.Home))
		{
			
		}
	}
}
