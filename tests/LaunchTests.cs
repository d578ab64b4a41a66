using System.IO;
using UnityEngine;
using Xunit;

public class LaunchTests
{
	const string FirstScene = "Main DontDestroy Game HandleMessage\nUILogo Logo(ShowDelay=1)";

	[Fact]
	public void OnlineLaunchFetchesTheCataloguesThenLoadsMenu()
	{
		string data = World.Begin();
		Host.Build(FirstScene);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Menu", 20f, 0.02f));
		Assert.True(Directory.Exists(data + "/CsInfo"));
		Assert.Equal(File.ReadAllText(World.DataRoot + "/android/Xml/Cards.xml"), File.ReadAllText(data + "/Xml/Cards.xml"));
	}
}
