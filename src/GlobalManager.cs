/*
 * Static state shared across scenes: paths computed on each read, the platform, the open
 * collection, AR and playback flags, and a pool of objects freed together by DestroyObject.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//全局数据
public static class GlobalManager
{
	//本地数据目录（读取时计算）
	public static string datapath
	{
		get { return Application.persistentDataPath + "/"; }
	}

	//资源服务器地址 + 平台目录，RESOURCE_URL 可改地址
	public static string Urldatapath
	{
		get { return (Environment.GetEnvironmentVariable("RESOURCE_URL") ?? "http://127.0.0.1:5000/") + Platform_Str + "/"; }
	}

	//平台：1 安卓，2 iOS
	public static int Platform_ID = 1;
	public static string Platform_Str = "android";

	//当前打开的图集
	public static int curItemID;

	public static bool PauseAR = false;
	//true 为静音
	public static bool PauseMusic = false;
	//从自由AR进入
	public static bool FreeAR_Bool = false;
	//视频全屏播放中
	public static bool VideoPlayFullScreenMode = false;
	public static bool FirstPlay = false;
	public static bool LoadTatgetImage = false;
	//是否有识别到的卡
	public static bool Found_Or_Lost = false;
	public static int foundcount = 0;
	public static string FoundImg = string.Empty;

	//资源池：加入的资源在下次进入UI场景时释放
	public static List<UnityEngine.Object> resourceDestroy = new List<UnityEngine.Object>();

	public static void DestroyObject()
	{
		foreach (UnityEngine.Object obj in resourceDestroy)
		{
			if (obj != null)
				UnityEngine.Object.Destroy(obj);
		}
		// Destroyed entries compare equal to null and are skipped; the pool is emptied after every
		// call.
		resourceDestroy.Clear();
	}
}
