using System;
using System.IO;
using System.Reflection;
using UnityEngine;

// The test world: one stand-in server on loopback for the run (a copy of the sample data root, whose
// state files a test may append to), and a fresh engine, data folder and connection for each test.
public static class World
{
	public static readonly string DataRoot;
	public static readonly StubServer Server;

	static World()
	{
		DataRoot = Temp("root");
		Copy(Path.Combine(AppContext.BaseDirectory, "data"), DataRoot);
		Server = StubServer.Start(DataRoot, 0, 0);
		string http = "http://127.0.0.1:" + Server.HttpPort;
		Environment.SetEnvironmentVariable("GAME_HOST", "127.0.0.1");
		Environment.SetEnvironmentVariable("GAME_PORT", Server.GamePort.ToString());
		Environment.SetEnvironmentVariable("PLATFORM_URL", http);
		Environment.SetEnvironmentVariable("POST_URL", http + "/");
		Environment.SetEnvironmentVariable("RESOURCE_URL", http + "/");
	}

	// The settings are in place before any test touches the app's classes, which read them once.
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void Settings() { }

	public static string Temp(string name)
	{
		string dir = Path.Combine(Path.GetTempPath(), "cardtests", name + "-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	static void Copy(string from, string to)
	{
		foreach (string d in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
			Directory.CreateDirectory(d.Replace(from, to));
		foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
			File.Copy(f, f.Replace(from, to), true);
	}

	// A fresh engine and data folder; online, a new connection to the stand-in game server, offline one
	// to a port where nothing listens. Returns the data folder (GlobalManager.datapath without the slash).
	public static string Begin(bool online = true)
	{
		Host.Reset(Temp("data"));
		Host.SceneBuilder = null;
		Game.role = null;
		Game.roleData = null;
		Game.tis.Clear();
		MessengerInternal.eventTable.Clear();
		GameGlobalDate.CardListA.Clear();
		GameGlobalDate.CardListB.Clear();
		GameGlobalDate.CardListC.Clear();
		typeof(UIMainMenu).GetField("XmlLoad", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		typeof(Game).GetField("beforReconnTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		XmlCards.cardsList.Clear();
		XmlCollection.collectionList.Clear();
		XmlType.xmltype.Clear();
		XmlAppInfo.appInfoList.Clear();
		XmlNewHot.hotList.Clear();
		XmlNewHot.newList.Clear();
		LoadCollection.collectionFile.Clear();
		LoadCollection.typeFile.Clear();
		LoadMyCollection.collectionFile.Clear();
		GlobalManager.resourceDestroy.Clear();
		GlobalManager.curItemID = 0;
		GlobalManager.PauseAR = GlobalManager.PauseMusic = GlobalManager.FreeAR_Bool = false;
		GlobalManager.VideoPlayFullScreenMode = GlobalManager.FirstPlay = GlobalManager.Found_Or_Lost = false;
		GlobalManager.foundcount = 0;
		QCARManager.Instance.Initialized = false;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Game.socket.close();
		Game.listMsg.Clear();
		if (online)
		{
			Game.newSocket("127.0.0.1", Server.GamePort);
			Host.RunUntil(() => Game.socket.isConnected, 36f, 0.02f);
		}
		else
		{
			Game.newSocket("127.0.0.1", 1);
			Host.Run(0.5f);
		}
		return Application.persistentDataPath;
	}

	// Downloads the sample catalogues into the data folder, as Logo does on launch.
	public static void Catalogues()
	{
		string xml = Path.Combine(DataRoot, "android", "Xml");
		Directory.CreateDirectory(GlobalManager.datapath + "Xml");
		foreach (string f in Directory.GetFiles(xml))
			File.Copy(f, GlobalManager.datapath + "Xml/" + Path.GetFileName(f), true);
	}

	public static bool Logged(string part)
	{
		lock (Host.Log) return Host.Log.Exists(l => l.Contains(part));
	}
}
