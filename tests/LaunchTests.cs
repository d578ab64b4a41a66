using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class LaunchTests
{
	const string FirstScene = "Main DontDestroy Game HandleMessage\nUILogo Logo(ShowDelay=1)";

	// Builds the first scene; online, steps (in small engine steps) until Game's own connection is up, as it is long before Logo's 2 s check.
	static void Launch(string scene)
	{
		Host.Build(scene);
		Host.Step(0.001f);
		Host.RunUntil(() => Game.socket.isConnected, 1f, 0.001f);
	}

	static int Tips(string text)
	{
		return GameObject.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>().Count(l => l.transform.parent != null && l.transform.parent.name == "UI_Dialog_CommonTips" && l.text == text);
	}

	[Fact]
	public void OnlineLaunchFetchesTheCataloguesThenLoadsMenu()
	{
		string data = World.Begin();
		// Images.xml is cached with the server's size but other bytes: it must not be fetched again.
		string images = File.ReadAllText(World.DataRoot + "/android/Xml/Images.xml").Replace('e', 'E');
		Directory.CreateDirectory(data + "/Xml");
		File.WriteAllText(data + "/Xml/Images.xml", images);
		File.WriteAllText(data + "/Xml/Cards.xml", "<root/>");
		Launch(FirstScene);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Menu", 20f, 0.02f));
		foreach (string d in new[] { "CsType", "Collections", "Xml", "CsInfo", "MainMenu", "Message", "Pictures" })
			Assert.True(Directory.Exists(data + "/" + d), d);
		Assert.Equal(File.ReadAllText(World.DataRoot + "/android/Xml/Cards.xml"), File.ReadAllText(data + "/Xml/Cards.xml"));
		Assert.Equal(File.ReadAllText(World.DataRoot + "/android/Xml/AppInfo.xml"), File.ReadAllText(data + "/Xml/AppInfo.xml"));
		Assert.Equal(images, File.ReadAllText(data + "/Xml/Images.xml"));
		Assert.Equal(0, Tips("网络异常,请检查网络并重启软件！"));
	}

	[Fact]
	public void OfflineLaunchLoadsMenuAfterShowDelay()
	{
		World.Begin(false);
		Host.Build(FirstScene.Replace("ShowDelay=1", "ShowDelay=3"));
		Host.Run(4.9f);
		Assert.Equal("", Application.loadedLevelName);
		Host.Run(0.2f);
		Assert.Equal("Menu", Application.loadedLevelName);
		Assert.True(GameObject.Find("Main") != null);
	}

	// A download that fails (nothing listens) or stalls (a server that never answers) shows the network tip once and stays.
	[Fact]
	public void FailedOrStalledDownloadShowsTheNetworkTipOnce()
	{
		TcpListener stall = new TcpListener(IPAddress.Loopback, 0);
		stall.Start();
		string was = Environment.GetEnvironmentVariable("RESOURCE_URL");
		try
		{
			foreach (string url in new[] { "http://127.0.0.1:1/", "http://127.0.0.1:" + ((IPEndPoint)stall.LocalEndpoint).Port + "/" })
			{
				World.Begin();
				Environment.SetEnvironmentVariable("RESOURCE_URL", url);
				Launch(FirstScene);
				Assert.True(Host.RunUntil(() => Tips("网络异常,请检查网络并重启软件！") > 0, 20f, 0.02f), url);
				Host.Run(12f, 0.05f);
				Assert.Equal(1, Tips("网络异常,请检查网络并重启软件！"));
				Assert.Equal("", Application.loadedLevelName);
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("RESOURCE_URL", was);
			stall.Stop();
		}
	}
}
