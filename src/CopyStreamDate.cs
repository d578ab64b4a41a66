/*
 * Copies one StreamingAssets file into the open collection's platform folder under the data path,
 * creating folders and overwriting any earlier copy; a missing source only logs.
 */
using UnityEngine;
using System.IO;

//把随应用发布的文件（StreamingAssets）拷到卡牌模型的读取目录
public class CopyStreamDate
{
	public void CopyDatetoCache(string file)
	{
		string from = Application.streamingAssetsPath + "/" + file;
		string dir = GlobalManager.datapath + "CsInfo/" + GlobalManager.curItemID + "/" + (GlobalManager.Platform_ID == 2 ? "ios" : "android") + "/";
		if(!File.Exists(from))
		{
			Debug.Log("文件不存在" + from);
			return;
		}
		Directory.CreateDirectory(dir);
		File.Copy(from, dir + file, true);
	}
}
