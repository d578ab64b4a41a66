using UnityEngine;

//日志输出，统一走 Debug
public class PribetraDebug
{
	public static void Log(object message)
	{
		Debug.Log(message);
	}

	public static void LogError(object message)
	{
		Debug.LogError(message);
	}
}
