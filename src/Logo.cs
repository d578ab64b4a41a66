/*
 * Plays the opening screen and refreshes the Xml data files before the Menu scene loads. If the
 * socket is connected, init asks the server for its file list; otherwise it just loads after
 * ShowDelay. UpdateXmlData queues downloads, and Update tracks their progress each frame. The Menu
 * scene loads through DLoadSuccess once every download finishes, and DLoadFail reports an error or
 * a stall.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

//登录界面开场动画和更新资源
public class Logo : MonoBehaviour {
	
	List<GHttpDown> ghttpDownLoad = new List<GHttpDown>();
	
	AsyncOperation async;
	
	//开场结束后等待时间，此时可能在更新数据
	public float ShowDelay;
	
	private int fileNo = 0;

	private long downloadedsize = 0;
	
	private bool IsDone = false;
	private bool IsCheck = false;
	private float readLoadSize =0;

	private float ColorA = 1f;

	// Use this for initialization
	void Start () {
		Invoke("init",2.0f);
	}

	void init()
	{
		if(Game.socket.isConnected)
		{
			HandleMessage.sendGetMainMenuData(GlobalManager.Platform_Str+"/Xml",1);
		}
		else
		{
			Invoke("LoadScene",ShowDelay);
		}
	}
	
	public void UpdateXmlData(game.GMainMenu.Msg_20_1_ msg)
	{	
		List<game.MFileObj>  tempfileList = new List<game.MFileObj>();
		tempfileList.AddRange(msg.fileList);	
		foreach(game.MFileObj tempfile in tempfileList)
		{
			if(tempfile.name.Contains(".") && IsInXmlFolder(tempfile.name))
			{
				// A file is fetched when its listed size differs from the local size; an equal
				// size counts as current.
				if(tempfile.size!=FileUtils.GetDirSize(GlobalManager.datapath+"Xml/"+tempfile.name))
				{
					GHttpDown ghttp = new GHttpDown(GlobalManager.Urldatapath+"Xml/"+tempfile.name,GlobalManager.datapath+"Xml/"+tempfile.name);
					ghttpDownLoad.Add(ghttp);
					Debug.Log(tempfile.name);
					fileNo ++;
				}
			}
		}
		
		if(ghttpDownLoad.Count==0)
		{
			DLoadSuccess();
		}
		// IsCheck starts the watchdog and progress checks in Update, while there are downloads.
		IsCheck = ghttpDownLoad.Count > 0;
	}
	
	float waitTime =0;
	float tempReadLoadSize =0;
	
	/// <summary>
	/// Unlike UpdateXmlData, this adds the sizes of current files to downloadedsize, and it neither
	/// sets IsCheck nor finishes when the queue is empty.
	/// </summary>
	public void UpdateProData(game.GMainMenu.Msg_20_1_ msg)
	{
		List<game.MFileObj>  tempfileList = new List<game.MFileObj>();
		tempfileList.AddRange(msg.fileList);	
		foreach(game.MFileObj tempfile in tempfileList)
		{
			Debug.Log("name:"+tempfile.name+"size:"+tempfile.size);
			if(tempfile.name.Contains(".") && IsInXmlFolder(tempfile.name))
			{
				if(tempfile.size!=FileUtils.GetDirSize(GlobalManager.datapath+"Xml/"+tempfile.name))
				{
					GHttpDown ghttp = new GHttpDown(GlobalManager.Urldatapath+"Xml/"+tempfile.name,GlobalManager.datapath+"Xml/"+tempfile.name);
					ghttpDownLoad.Add(ghttp);
					fileNo++;
				}
				else
				{
					downloadedsize+=tempfile.size;
				}
			}
		}
	}
	
	
	void Update()
	{
		if(!IsCheck)
		{
			return;
		}
		waitTime +=Time.deltaTime;
		// Every ten seconds the progress total is compared with its value at the last check, and
		// no change counts as a stall and fails.
		if(waitTime>10.0f)
		{
			waitTime = 0;
			if(tempReadLoadSize == readLoadSize)
			{
				IsDone = true;
				IsCheck = false;
		  		DLoadFail();
			}
			else
			{
				tempReadLoadSize = readLoadSize;
			}
		}
		if(!IsDone)
		{
			long downParameter = downloadedsize;
			if(ghttpDownLoad.Count > 0)
			{
			    IsDone = true;
			    for (int i = 0; i < ghttpDownLoad.Count; i++)
				{
					downParameter+= ghttpDownLoad[i].down_size;
					if(!ghttpDownLoad[i].finishDown)
					{
					  IsDone = false;
					}
					// On a failed download IsDone stays false, so success is not reported for that
					// frame.
					if(ghttpDownLoad[i].YiChang)
					{
						IsDone = false;
						DLoadFail();
					  break;
					}
				}
			}
			readLoadSize = downParameter;
			if(IsDone)
			{
				Debug.Log("_____________downFinish");
				DLoadSuccess();
			}
		}
	}
	
	
	private static bool IsInXmlFolder(string name)
	{
		try
		{
			// Both paths are made absolute and the base gets a trailing separator, so names such
			// as ../x, or a sibling folder whose name starts with Xml, are rejected; any path
			// error also returns false.
			string baseDir = Path.GetFullPath(GlobalManager.datapath+"Xml");
			if(!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
				baseDir += Path.DirectorySeparatorChar;
			string target = Path.GetFullPath(GlobalManager.datapath+"Xml/"+name);
			return target.StartsWith(baseDir, System.StringComparison.Ordinal);
		}
		catch(System.Exception)
		{
			return false;
		}
	}
	
	void DLoadSuccess()
	{
		IsCheck = false;
		Invoke("LoadScene",ShowDelay);
	}
	
	void DLoadFail()
	{
		// The tips dialog opens only if no object named UI_Dialog_CommonTips already exists.
		if(GameObject.Find("UI_Dialog_CommonTips")==null)
			HandleMessage.ShowMessageGui (1, "网络异常,请检查网络并重启软件！","OnClickOk", null);
	}
	
	private void LoadScene() {
       
        Application.LoadLevel ("Menu");
    }
}
