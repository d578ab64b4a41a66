using System.IO;
using System.Linq;
using System.Security.Cryptography;
using UnityEngine;
using Xunit;

// Main menu and version check: the kept object (message pump) and the Menu scene of example/Program.cs.
public class MenuTests
{
	public const string Menu = "Main HandleMessage\nUIMenu UIMainMenu(UGridObject=Panel/Grid)\n  Panel UIPanel\n    Grid UIGrid(cellWidth=720) LoadMenuUIGrid";

	static UITexture Img(int i) { return GameObject.Find("UIMenu/Panel/Grid").transform.GetChild(i).Find("Img").GetComponent<UITexture>(); }

	// The text of the newest tip dialog, or null.
	public static string Tip()
	{
		return GameObject.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>().LastOrDefault(l => l.transform.parent != null && l.transform.parent.name == "UI_Dialog_CommonTips")?.text;
	}

	[Fact]
	public void OnlineMenuMarksFreeCardsCachesImagesScrollsAndQuits()
	{
		string data = World.Begin();
		World.Catalogues();
		// menu_1 cached at the server's size (read from the cache, its header says 9 wide); menu_2 cached with a wrong size.
		byte[] one = File.ReadAllBytes(World.DataRoot + "/android/MainMenu/menu_1.png");
		one[19] = 9;
		Directory.CreateDirectory(data + "/MainMenu");
		File.WriteAllBytes(data + "/MainMenu/menu_1.png", one);
		File.WriteAllText(data + "/MainMenu/menu_2.png", "old");
		Host.Build(Menu);
		// The grid rests 5 s, then slides one cell and rests there.
		Transform panel = GameObject.Find("UIMenu/Panel").transform;
		Host.Run(8f, 0.05f);
		Assert.Equal(-720f, panel.localPosition.x);
		Assert.Equal(720f, panel.GetComponent<UIPanel>().clipRange.x);
		Assert.True(Host.RunUntil(() => Img(0).mainTexture != null && Img(1).mainTexture != null, 30f));
		Assert.Equal(9, Img(0).mainTexture.width);
		Assert.Equal(one, File.ReadAllBytes(data + "/MainMenu/menu_1.png"));
		Assert.Equal(File.ReadAllBytes(World.DataRoot + "/android/MainMenu/menu_2.png"), File.ReadAllBytes(data + "/MainMenu/menu_2.png"));
		Assert.Equal("https://example.com/shop", Img(1).transform.parent.GetComponent<BtnEvent>().levelName);
		Assert.Equal("101,102", PlayerPrefs.GetString("FreeCardList"));
		Assert.True(XmlCards.GetCard(102).activeBool && XmlCards.GetCard(102).freeBool);
		Assert.False(XmlCards.GetCard(103).activeBool || XmlCards.GetCard(103).freeBool);
		// Escape twice gives one quit dialog; its cancel closes it, its quit ends the app.
		Host.PressKey(KeyCode.Escape); Host.Step();
		Host.PressKey(KeyCode.Escape); Host.Step();
		Assert.Single(GameObject.FindObjectsOfType(typeof(MenuUpdateApp)));
		Host.Click(GameObject.Find("QuitApp/BtnCancel")); Host.Step();
		Assert.Null(GameObject.Find("QuitApp"));
		Assert.False(Host.Quit);
		Host.PressKey(KeyCode.Escape); Host.Step();
		Host.Click(GameObject.Find("QuitApp/BtnQuit"));
		Assert.True(Host.Quit);
		GameObject.Find("UIMenu").SendMessage("GetInfoUrl");
		Assert.Equal("https://example.com/app", Host.OpenedUrls.Last());
	}

	[Fact]
	public void OfflineMenuShowsCachedImagesAndEmptiesChangedCatalogues()
	{
		string data = World.Begin(false);
		World.Catalogues();
		Directory.CreateDirectory(data + "/MainMenu");
		File.Copy(World.DataRoot + "/android/MainMenu/menu_2.png", data + "/MainMenu/menu_2.png");
		PlayerPrefs.SetString("CardsXmlHash", System.BitConverter.ToString(SHA1.HashData(File.ReadAllBytes(data + "/Xml/Cards.xml"))));
		Host.Build(Menu);
		Host.Step();
		Assert.True(Host.RunUntil(() => Img(1).mainTexture != null, 10f));
		Assert.Null(Img(0).mainTexture);
		Host.Run(2f);
		Assert.Equal(6, XmlCards.cardsList.Count);
		Assert.Null(Tip());
		// Back with a Cards.xml changed while offline: the catalogues are emptied and the tip asks to go online.
		Host.Reset(data);
		File.AppendAllText(data + "/Xml/Cards.xml", " ");
		Host.Build(Menu);
		Assert.Empty(XmlCards.cardsList);
		Assert.Empty(XmlCollection.collectionList);
		Host.Run(1.1f);
		Assert.Equal("出现非法操作行为,请联网进行修复。", Tip());
	}

	static GameObject OpenMenu()
	{
		World.Begin();
		World.Catalogues();
		Host.Build(Menu);
		Host.RunUntil(() => GameObject.Find("UpdateApp(Clone)") != null, 30f);
		return GameObject.Find("UpdateApp(Clone)");
	}

	[Fact]
	public void VersionCheckSignsInByItselfOrOffersTheUpdate()
	{
		// A remembered login with a wrong password stays signed out; the right one signs in by itself.
		foreach (string pwd in new[] { "wrong123", "alice123" })
		{
			World.Begin();
			PlayerPrefs.SetInt("VIP.AutoLogin", 1);
			PlayerPrefs.SetString("VIP.UserName", "alice@example.com");
			PlayerPrefs.SetString("VIP.PassWord", pwd);
			World.Catalogues();
			Host.Build(Menu);
			Assert.True(Host.RunUntil(() => World.Logged("reve evt1:10,evt2:0"), 30f));
			Assert.Equal(pwd == "alice123", Game.role.randFlag != null);
		}
		Assert.True(Host.RunUntil(() => Game.role.isLogin, 30f));
		Assert.True(XmlCards.GetCard(103).activeBool);
		Assert.Equal(1, PlayerPrefs.GetInt("VIP.LoginStatus"));
		Assert.Null(GameObject.Find("UpdateApp(Clone)"));
		// Out of date: the server's tip, its update opens the url, its close closes; a must-update's close quits.
		string version = World.DataRoot + "/state/version.txt", was = File.ReadAllText(version);
		Game.version = 999;
		try
		{
			GameObject up = OpenMenu();
			Assert.Equal("发现新版本，请更新", up.transform.Find("Label").GetComponent<UILabel>().text);
			Host.Click(up.transform.Find("BtnUpdate").gameObject);
			Assert.Equal("https://example.com/app.apk", Host.OpenedUrls.Last());
			Host.Click(up.transform.Find("BtnClose").gameObject);
			Host.Step();
			Assert.True(up == null && !Host.Quit);
			File.WriteAllText(version, was.Replace("|1", "|2"));
			Host.Click(OpenMenu().transform.Find("BtnClose").gameObject);
			Assert.True(Host.Quit);
		}
		finally
		{
			Game.version = 1000;
			File.WriteAllText(version, was);
		}
	}
}
