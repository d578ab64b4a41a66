/*
 * Rebuilds the static list from a 20_1 reply: each name holding a dot whose server size differs
 * from the local size is queued, then finish is appended.
 */
using UnityEngine;
using System.Collections.Generic;

//应用信息页
public class UIAppInfo : MonoBehaviour {
	//服务器上大小与本地不同、需重新下载的图片，最后一项 "finish" 表示列表完整
	public static List<string> appInfoFile = new List<string>();

	public static void LoadData(game.GMainMenu.Msg_20_1_ msg){
		List<game.MFileObj> fileList = new List<game.MFileObj>();
		fileList.AddRange(msg.fileList);
		appInfoFile.Clear();
		foreach(game.MFileObj fi in fileList){
			if(fi.name.Contains(".") && fi.size != FileUtils.GetDirSize(GlobalManager.datapath + "AppInfo/" + fi.name))
				appInfoFile.Add(fi.name);
		}
		appInfoFile.Add("finish");
	}
}
