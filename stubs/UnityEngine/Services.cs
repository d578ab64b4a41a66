// Stand-in for the Unity engine: Time, Screen, SystemInfo, Debug, Application, PlayerPrefs, Input, GUI and their enums.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed values, unlike Unity, which reports the real screen size.
		/// </summary>
		public static int width = 768, height = 1280;
	}

	public static class SystemInfo
	{
		static string id;
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (id == null)
				{
					string m = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
					id = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(m))).ToLowerInvariant();
				}
				return id;
			}
		}
	}

	public static class Debug
	{
		internal static void Write(string line, string more = null)
		{
			lock (Host.Log) Host.Log.Add(line);
			Console.WriteLine(more == null ? line : line + "\n" + more);
		}
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogException(Exception exception) { Engine.LogException(exception); }
	}

	public static class Application
	{
		static string pdp;
		public static string persistentDataPath
		{
			get { if (pdp == null) { pdp = Path.Combine(AppContext.BaseDirectory, "PersistentData"); Directory.CreateDirectory(pdp); } return pdp; }
			internal set { pdp = value; }
		}
		static string sap;
		public static string streamingAssetsPath { get { return sap ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } set { sap = value; } }
		public static string loadedLevelName { get; internal set; } = "";
		public static bool isEditor { get { return false; } }
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static void LoadLevel(string name) { Engine.LoadLevel(name); }
		/// <summary>
		/// Only logs and records the URL; no browser is opened, unlike Unity.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); lock (Host.OpenedUrls) Host.OpenedUrls.Add(url); }
		public static void Quit() { Debug.Log("Application.Quit"); Host.Quit = true; }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> d;
		internal static string from;
		static string File_ { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, string> D
		{
			get
			{
				if (from != File_)
				{
					from = File_;
					d = File.Exists(from) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(from)) : new Dictionary<string, string>();
				}
				return d;
			}
		}
		/// <summary>
		/// Writes the whole file on every set, while Unity saves on PlayerPrefs.Save or on quit.
		/// Values are all stored as strings, so GetInt parses a value set by SetString, which Unity
		/// treats as a type mismatch.
		/// </summary>
		static void Set(string key, string value) { lock (typeof(PlayerPrefs)) { D[key] = value; File.WriteAllText(from, JsonSerializer.Serialize(d)); } }
		public static void SetString(string key, string value) { Set(key, value); }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static string GetString(string key, string defaultValue = "") { lock (typeof(PlayerPrefs)) return D.TryGetValue(key, out string v) ? v : defaultValue; }
		public static int GetInt(string key, int defaultValue = 0) { return int.TryParse(GetString(key, null), out int v) ? v : defaultValue; }
		public static bool HasKey(string key) { lock (typeof(PlayerPrefs)) return D.ContainsKey(key); }
	}

	public static class Input
	{
		public static LocationService location = new LocationService();
		public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
	}

	public class LocationService
	{
		public bool isEnabledByUser = true;
		public LocationServiceStatus status;
		public LocationInfo lastData;
		public void Start() { Start(10f, 10f); }
		/// <summary>
		/// Jumps straight to Running without passing through Initializing as Unity does, and
		/// lastData is never filled.
		/// </summary>
		public void Start(float desiredAccuracyInMeters, float updateDistanceInMeters) { if (status == LocationServiceStatus.Stopped) status = isEnabledByUser ? LocationServiceStatus.Running : LocationServiceStatus.Failed; }
		public void Stop() { status = LocationServiceStatus.Stopped; }
	}

	public struct LocationInfo
	{
		public float latitude, longitude;
	}

	public static class GUI
	{
		/// <summary>
		/// Draws nothing and ignores the position; it returns true only when the button text is in
		/// Engine.gui.
		/// </summary>
		public static bool Button(Rect position, string text) { return Engine.gui.Contains(text); }
	}

	public enum KeyCode { None = 0, Escape = 27, Home = 278, Menu = 319 }
	public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum TextureFormat { ARGB32 = 5 }
}
