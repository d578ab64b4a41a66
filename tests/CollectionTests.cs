/*
 * Exercises the collection screens against the stub server and a per-test data folder: the list
 * with its New, Hot, Category and Search tabs, cover and category image caching, downloads with a
 * queue, failure and retry, opening, and My collections. Begin starts a world, waits for the
 * socket when online, loads the catalogue XMLs, installs a builder for the Collection and MyBook
 * levels and builds the persistent Main object. Server maps a path into the stub server's files
 * under World.DataRoot/android, and Downloaded copies from there into the data folder to fake a
 * finished download. Rows are found by the TrackImage tag.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

// Collection jobs: the list (New, Hot, Category, Search), downloading a collection, opening it, My collections.
public class CollectionTests
{
	/// <summary>
	/// Shared middle of each tab button: sprites n and p and a UIButtonMessage aimed at itself;
	/// each use appends the handler name and ")".
	/// </summary>
	const string Tab = " UISprite UIImageButton(normalSprite=n, pressedSprite=p) UIButtonMessage(target=., functionName=";
	/// <summary>
	/// The grid's 700 by 180 cell size is what the list must return to after categories;
	/// SearchPanel starts at y -130, its hidden position.
	/// </summary>
	const string ListScene = "UICollection UICollection(UIGrid=Panel/Grid, TipsObj=Tips, TitleObject=Title) LoadCollection\n  Panel UIPanel\n    Grid UIGrid(cellWidth=700, cellHeight=180)\n  Tips\n  Title UITexture\n"
		+ "  Btn1_New" + Tab + "OnClickNew)\n  Btn2_Hot" + Tab + "OnClickHot)\n  Btn3_FenLei" + Tab + "OnClickCategory)\n  Btn4_Search" + Tab + "ShowSearchPanel)\n"
		+ "  SearchPanel UISearchPanel Transform(localPosition=0|-130|0)\n    SearchLabel UILabel\n    BtnSearch UIButtonMessage(target=., functionName=OnClickSearch)";
	/// <summary>
	/// Back is the object KeyboardEvent uses for Escape.
	/// </summary>
	const string MyBookScene = "UIMyCollections UIMyCollection(UIGrid=Panel/Grid, TipsObj=Tips) LoadMyCollection KeyboardEvent(BackBtn=Back)\n"
		+ "  Panel UIPanel\n    Grid UIGrid\n  Tips\n  Back SenceChange UIButtonMessage(functionName=ChangeSence)";
	/// <summary>
	/// Open is a downloaded row's button label; Btn is that label's path inside a row.
	/// </summary>
	const string Open = "打开\nopen", Btn = "BtnDownLoad/Label";

	// A fresh world with the catalogues loaded as Menu does, the kept object of the first scene, and the two scenes.
	static string Begin(bool online = true)
	{
		string data = World.Begin(online);
		// Online runs wait up to 30 s for the socket; offline runs skip the wait.
		Assert.True(!online || Wait(() => Game.socket.isConnected, 30f));
		World.Catalogues();
		XmlNewHot.LoadXml(); XmlType.LoadXml(); XmlCards.LoadXml(); XmlCollection.LoadXml();
		// Only Collection and MyBook get a hierarchy; Menu, ARScene and FreeAR load empty.
		Host.SceneBuilder = name => { if (name == "Collection") Host.Build(ListScene); if (name == "MyBook") Host.Build(MyBookScene); };
		Host.Build("Main DontDestroy HandleMessage");
		return data;
	}

	static void Load(string scene) { Application.LoadLevel(scene); Host.Step(0.02f); }
	static bool Wait(Func<bool> done, float seconds = 20f) { return Host.RunUntil(done, seconds, 0.02f); }
	static GameObject[] Rows() { return GameObject.FindGameObjectsWithTag("TrackImage"); }
	/// <summary>
	/// A null path means the object itself, for row-level clicks and handlers.
	/// </summary>
	static GameObject Go(GameObject g, string path) { return path == null ? g : g.transform.Find(path).gameObject; }
	static string Text(GameObject g, string path) { return Go(g, path).GetComponent<UILabel>().text; }
	static string Fn(GameObject g, string path = null) { return Go(g, path).GetComponent<UIButtonMessage>().functionName; }
	/// <summary>
	/// Null until the texture is set, which the Wait calls poll on.
	/// </summary>
	static string Tex(GameObject g, string path) { Texture t = Go(g, path).GetComponent<UITexture>().mainTexture; return t ? t.name : null; }
	static string[] Titles() { return Rows().Select(r => Text(r, "Item_Title")).ToArray(); }
	static void Click(GameObject g, string path = null) { Host.Click(Go(g, path)); Host.Step(0.02f); }
	static void Click(string path) { Click(GameObject.Find(path)); }
	/// <summary>
	/// Texts of the tips dialogs currently open, in object search order.
	/// </summary>
	static string[] Tips() { return UnityEngine.Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>().Where(l => l.transform.parent && l.transform.parent.name == "UI_Dialog_CommonTips").Select(l => l.text).ToArray(); }
	/// <summary>
	/// Counted under the log's lock so it does not race other writers.
	/// </summary>
	static int Replies() { lock (Host.Log) return Host.Log.Count(l => l.StartsWith("reve ")); }
	static string Server(string path) { return Path.Combine(World.DataRoot, "android", path); }

	// The files under a folder, by relative path, with their contents.
	static string[] Tree(string dir)
	{
		// Ordinal sort makes two trees compare entry by entry; an entry is the relative path plus
		// base64 contents, e.g. "/a.jpg=eA==" for a file holding "x".
		return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
			.Select(f => f.Substring(dir.Length) + "=" + Convert.ToBase64String(File.ReadAllBytes(f))).ToArray();
	}

	/// <summary>
	/// Copies the server's CsInfo/id tree into the data folder and sets PlayerPrefs item&lt;id&gt;
	/// to "1", the value a real download leaves.
	/// </summary>
	static void Downloaded(string data, int id)
	{
		foreach (string f in Directory.GetFiles(Server("CsInfo/" + id), "*", SearchOption.AllDirectories))
		{
			string to = data + "/CsInfo/" + id + f.Substring(Server("CsInfo/" + id).Length);
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to, true);
		}
		// Existing files are overwritten, so this can follow hand-made stale files.
		PlayerPrefs.SetString("item" + id, "1");
	}

	[Fact]
	public void ListShowsNewHotCategoriesAndSearch()
	{
		string data = Begin();
		// New holds id 2 and Hot holds 1 and 2; both lists are cleared first so LoadXml does not
		// add to old entries.
		File.WriteAllText(data + "/Xml/ImagesTJ.xml", "<root><e name=\"new\"><id>2</id></e><e name=\"hot\"><id>1</id><id>2</id></e></root>");
		XmlNewHot.newList.Clear(); XmlNewHot.hotList.Clear(); XmlNewHot.LoadXml();
		Load("Collection");
		Assert.True(Wait(() => Rows().Length == 1 && Tex(Rows()[0], "Item_Img") != null && Tex(GameObject.Find("Title"), null) != null));
		GameObject row = Rows()[0];
		// The cover saved locally must match the server's bytes exactly.
		Assert.Equal(new[] { "星空卡", "Star Cards", "0.01M", "2P", "下载", "cs_2.png", "title.png" }, new[] { Text(row, "Item_Title"),
			Text(row, "Item_Title_En"), Text(row, "Item_FileSize"), Text(row, "Item_Count"), Text(row, Btn), Tex(row, "Item_Img"), Tex(GameObject.Find("Title"), null) });
		Assert.Equal(File.ReadAllBytes(Server("Collections/cs_2.png")), File.ReadAllBytes(data + "/Collections/cs_2.png"));

		Click("UICollection/Btn2_Hot");
		Assert.Equal(new[] { "元素战兽", "星空卡" }, Titles());
		Assert.True(Wait(() => Rows().All(r => Tex(r, "Item_Img") != null)));
		// The Hot tab shows its pressed sprite "p" within a second.
		Assert.True(Wait(() => GameObject.Find("Btn2_Hot").GetComponent<UISprite>().spriteName == "p", 1f));

		Click("UICollection/Btn3_FenLei");
		// One row per category with its name, title image and image; clicking the second narrows
		// the list to its single collection.
		Assert.True(Wait(() => Rows().Length == 2 && Rows().All(r => Tex(r, "Img") != null)));
		Assert.Equal(new[] { "Beasts type_1_name.png type_1.png", "Stars type_2_name.png type_2.png" },
			Rows().Select(r => Text(r, "Item_Title") + " " + Tex(r, "Title_Img") + " " + Tex(r, "Img")));
		Assert.Equal(File.ReadAllBytes(Server("CsType/type_2.png")), File.ReadAllBytes(data + "/CsType/type_2.png"));
		Click(Rows()[1]);
		Assert.Equal(new[] { "星空卡" }, Titles());
		Assert.True(Wait(() => Tex(GameObject.Find("Title"), null) == "type_2_name.png"));
		// The rows take the grid's own cell size again, not the categories' one.
		UIGrid grid = GameObject.Find("UICollection/Panel/Grid").GetComponent<UIGrid>();
		Assert.Equal(new[] { 700f, 180f, 1f }, new[] { grid.cellWidth, grid.cellHeight, grid.maxPerLine });

		Transform panel = GameObject.Find("SearchPanel").transform;
		// Search slides the panel to y 0; "Beasts" keeps one row, "Moon" empties the list, and a
		// second press slides it back to -130.
		Click("UICollection/Btn4_Search");
		Assert.True(Wait(() => panel.localPosition.y == 0, 1f));
		GameObject.Find("SearchLabel").GetComponent<UILabel>().text = "Beasts";
		Click("SearchPanel/BtnSearch");
		Assert.Equal(new[] { "元素战兽" }, Titles());
		GameObject.Find("SearchLabel").GetComponent<UILabel>().text = "Moon";
		Click("SearchPanel/BtnSearch");
		Assert.Empty(Titles());
		Click("UICollection/Btn4_Search");
		Assert.True(Wait(() => panel.localPosition.y == -130, 1f));
	}

	[Fact]
	public void TabsChosenBeforeTheCoverListingArrivesLoadOnlyTheShownList()
	{
		string data = Begin();
		// Category images are cached beforehand so the category rows can fill while the server is
		// held.
		foreach (string f in new[] { "type_1.png", "type_1_name.png", "type_2.png", "type_2_name.png" })
			File.Copy(Server("CsType/" + f), data + "/CsType/" + f);
		// The server holds its replies: the list is left for the categories before the covers are listed.
		lock (typeof(StubServer).GetField("gate", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(World.Server))
		{
			// While the gate is held the server replies to nothing, so Hot and Category are chosen
			// before the cover listing arrives.
			Load("Collection");
			Click("UICollection/Btn2_Hot");
			Click("UICollection/Btn3_FenLei");
			Assert.True(Wait(() => Rows().Length == 2 && Rows().All(r => Tex(r, "Img") != null && Tex(r, "Title_Img") != null)));
		}
		// Once released the listing finishes; for 3 s more no exception may be logged and no
		// category row may lose an image.
		Assert.True(Wait(() => LoadCollection.collectionFile.Contains("finish")));
		Assert.False(Wait(() => World.Logged("Exception") || Rows().Any(r => Tex(r, "Img") == null || Tex(r, "Title_Img") == null), 3f));
	}

	[Fact]
	public void CoversAndTypeImagesComeFromTheCacheUnlessChangedAndDownloadedRowsShowUpdate()
	{
		string data = Begin();
		byte[] cs1 = File.ReadAllBytes(Server("Collections/cs_1.png")), type1 = File.ReadAllBytes(Server("CsType/type_1.png"));
		// Flipping the last bit of each cached file; the test expects these kept, while cs_2
		// holding "old" must be replaced by the server's bytes.
		cs1[cs1.Length - 1] ^= 1; type1[type1.Length - 1] ^= 1;
		File.WriteAllBytes(data + "/Collections/cs_1.png", cs1);
		File.WriteAllText(data + "/Collections/cs_2.png", "old");
		File.WriteAllBytes(data + "/CsType/type_1.png", type1);
		Downloaded(data, 1);
		// The extra file under id 1 should make its row offer update, while id 2 offers open.
		File.WriteAllText(data + "/CsInfo/1/extra.jpg", "x");
		Downloaded(data, 2);
		Load("Collection");
		GameObject[] rows = Rows();
		Assert.True(Wait(() => Text(rows[0], Btn) == "更新\nupdate" && rows.All(r => Tex(r, "Item_Img") != null) && LoadCollection.typeFile.Count > 0));
		// The update row has no row handler and DownLoad on its button; the open row uses OpenCs
		// and OpenItem.
		Assert.Equal(new[] { "", "DownLoad", Open, "OpenCs", "OpenItem" }, new[] { Fn(rows[0]), Fn(rows[0], "BtnDownLoad"), Text(rows[1], Btn), Fn(rows[1]), Fn(rows[1], "BtnDownLoad") });
		Assert.Equal(cs1, File.ReadAllBytes(data + "/Collections/cs_1.png"));
		Assert.Equal(File.ReadAllBytes(Server("Collections/cs_2.png")), File.ReadAllBytes(data + "/Collections/cs_2.png"));

		Click("UICollection/Btn3_FenLei");
		Assert.True(Wait(() => Rows().Length == 2 && Rows().All(r => Tex(r, "Img") != null)));
		Assert.Equal(type1, File.ReadAllBytes(data + "/CsType/type_1.png"));
		Assert.Equal(File.ReadAllBytes(Server("CsType/type_2.png")), File.ReadAllBytes(data + "/CsType/type_2.png"));
	}

	[Fact]
	public void OfflineListsShowCachedCoversAndTheNoticeOnceAndDownloadShowsTheTip()
	{
		string data = Begin(false);
		// Only cs_1 is cached, so the first row shows a cover and the second none.
		File.Copy(Server("Collections/cs_1.png"), data + "/Collections/cs_1.png");
		Load("Collection");
		Assert.True(Wait(() => Tips().Length > 0, 2f));
		Assert.Equal(new[] { "网络已断开，图集无法及时更新" }, Tips());
		Assert.Equal(new[] { "cs_1.png", null }, Rows().Select(r => Tex(r, "Item_Img")));
		// Offline, Download shows the network tip, leaves the label unchanged and creates no
		// DownLoadObj.
		Click(Rows()[1], "BtnDownLoad");
		Assert.Equal("网络异常啦！要重新下载图集！", Tips().Last());
		Assert.Equal("下载", Text(Rows()[1], Btn));
		Assert.Empty(GameObject.FindGameObjectsWithTag("DownLoadObj"));
		// Reloading in the same run must not show the notice again.
		Load("Collection");
		Host.Run(2f);
		Assert.Empty(Tips());
		// My collections with no network shows the cached cover.
		Application.internetReachability = NetworkReachability.NotReachable;
		// Marks cards 103 and 201 active so My collections lists CsObj1 and CsObj2.
		XmlCards.GetCard(103).activeBool = XmlCards.GetCard(201).activeBool = true;
		Load("MyBook");
		Host.Run(1f);
		Assert.Equal(new[] { "cs_1.png", null }, new[] { "CsObj1", "CsObj2" }.Select(n => Tex(GameObject.Find(n), "Item_Img")));
	}

	[Fact]
	public void DownloadFetchesChangedFilesQueuesTheSecondRowAndSurvivesARebuild()
	{
		string data = Begin();
		Directory.CreateDirectory(data + "/CsInfo/1/android");
		// A cached file the test expects left untouched, while both stale files are removed and
		// the rest match the server.
		string kept = new string('k', 141);
		File.WriteAllText(data + "/CsInfo/1/card_logo_1.jpg", kept);
		File.WriteAllText(data + "/CsInfo/1/stale.jpg", "s");
		File.WriteAllText(data + "/CsInfo/1/android/stale.unity3d", "s");
		Load("Collection");
		GameObject[] rows = Rows();
		// The first click downloads; the second is queued and shows its progress bar at once.
		Click(rows[0], "BtnDownLoad");
		Assert.Equal("下载中\ndownload", Text(rows[0], Btn));
		Click(rows[1], "BtnDownLoad");
		Assert.Equal("等待中\nwaiting", Text(rows[1], Btn));
		Assert.True(Go(rows[1], "JinDuTiao").activeSelf);
		// Highest slider value seen while waiting, proving progress moved above 0.
		float most = 0;
		Assert.True(Wait(() =>
		{
			most = Math.Max(most, Go(rows[0], "JinDuTiao").GetComponent<UISlider>().sliderValue);
			// Done when the first row shows Open and a DownLoadObj for id 2 exists, meaning the
			// queued download started.
			return Text(rows[0], Btn) == Open && GameObject.FindGameObjectsWithTag("DownLoadObj").Any(d => d.GetComponent<DownLoadObject>().arID == 2);
		}));
		Assert.True(most > 0);
		Assert.False(Go(rows[0], "JinDuTiao").activeSelf);
		Assert.Equal(new[] { "OpenCs", "OpenItem", "1" }, new[] { Fn(rows[0]), Fn(rows[0], "BtnDownLoad"), PlayerPrefs.GetString("item1") });
		string[] want = Tree(Server("CsInfo/1"));
		// Expected tree is the server's with card_logo_1.jpg holding the kept contents.
		want[Array.FindIndex(want, f => f.StartsWith("/card_logo_1.jpg="))] = "/card_logo_1.jpg=" + Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(kept));
		Assert.Equal(want, Tree(data + "/CsInfo/1"));

		// Hot rebuilds the rows; the new second row must pick up the running download's label and
		// progress bar.
		Click("UICollection/Btn2_Hot");
		Host.Step(0.02f);
		rows = Rows();
		Assert.Equal("下载中\ndownload", Text(rows[1], Btn));
		Assert.True(Go(rows[1], "JinDuTiao").activeSelf);
		Assert.True(Wait(() => Text(rows[1], Btn) == Open));
		Assert.Equal("1", PlayerPrefs.GetString("item2"));
		Assert.Equal(Tree(Server("CsInfo/2")), Tree(data + "/CsInfo/2"));
	}

	[Fact]
	public void DownloadFailureShowsTheTipAndOffersDownloadAgain()
	{
		// RESOURCE_URL is process-wide, so it is restored in finally; port 0 gives the listener a
		// free port.
		string url = Environment.GetEnvironmentVariable("RESOURCE_URL");
		TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		try
		{
			Begin();
			Load("Collection");
			GameObject[] rows = Rows();
			Assert.True(Wait(() => rows.All(r => Tex(r, "Item_Img") != null)));
			// Nothing listens: each file fails over and over.
			Environment.SetEnvironmentVariable("RESOURCE_URL", "http://127.0.0.1:1/");
			Click(rows[0], "BtnDownLoad");
			Click(rows[1], "BtnDownLoad");
			Assert.Equal("等待中\nwaiting", Text(rows[1], Btn));
			// The waiting row starts when the first fails, and fails too.
			Assert.True(Wait(() => Tips().Length > 1));
			// The server takes the connections and never answers: no progress for 10 s.
			Environment.SetEnvironmentVariable("RESOURCE_URL", "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/");
			// Retrying against the silent listener: the tip must take more than 9.9 s.
			Click(rows[1], "BtnDownLoad");
			float start = Time.time;
			Assert.True(Wait(() => Tips().Length > 2, 15f));
			Assert.True(Time.time - start > 9.9f);
			// Three tips: both rows failing, then the timed-out retry.
			Assert.Equal(Enumerable.Repeat("网络异常啦！要重新下载图集！", 3), Tips());
			foreach (GameObject r in rows)
			{
				// Each row is back to the download state with its button enabled and bar hidden.
				Assert.Equal(new[] { "下载\ndownload", "DownLoad", "" }, new[] { Text(r, Btn), Fn(r, "BtnDownLoad"), Fn(r) });
				Assert.True(Go(r, "BtnDownLoad").GetComponent<BoxCollider>().enabled);
				Assert.False(Go(r, "JinDuTiao").activeSelf);
			}
			// Both flags default to "0" here, so "00" means neither was set to "1".
			Assert.Equal("00", PlayerPrefs.GetString("item1", "0") + PlayerPrefs.GetString("item2", "0"));
		}
		finally
		{
			Environment.SetEnvironmentVariable("RESOURCE_URL", url);
			silent.Stop();
		}
	}

	[Fact]
	public void OpenLoadsTheRowsSceneFromTheRowAndItsOpenButton()
	{
		string data = Begin();
		Downloaded(data, 1);
		Downloaded(data, 2);
		Load("Collection");
		// Both faked downloads show Open; the row and its button both load ARScene and set
		// curItemID.
		Assert.Equal(new[] { Open, Open }, Rows().Select(r => Text(r, Btn)));
		Host.Click(Rows()[0]);
		Assert.Equal("ARScene 1", Application.loadedLevelName + " " + GlobalManager.curItemID);
		Load("Collection");
		Host.Click(Go(Rows()[1], "BtnDownLoad"));
		Assert.Equal("ARScene 2", Application.loadedLevelName + " " + GlobalManager.curItemID);
		// Marked downloaded but its files are gone: the row offers Download and does not open.
		Directory.Delete(data + "/CsInfo/2", true);
		Load("Collection");
		Host.Click(Rows()[1]);
		// Still on Collection, with the label back to the download text.
		Assert.Equal("Collection 下载", Application.loadedLevelName + " " + Text(Rows()[1], Btn));
	}

	[Fact]
	public void MyCollectionsListOpenDownloadDeleteUpdateAndBack()
	{
		string data = Begin();
		XmlCards.GetCard(103).activeBool = XmlCards.GetCard(201).activeBool = true;
		Downloaded(data, 1);
		// FreeAR.xml lists 101 and 201; only collection 1 is downloaded.
		File.WriteAllText(data + "/FreeAR.xml", "<root><e id=\"101\" order=\"1\" /><e id=\"201\" order=\"2\" /></root>");
		Load("MyBook");
		GameObject one = GameObject.Find("CsObj1"), two = GameObject.Find("CsObj2");
		Assert.True(Wait(() => Tex(one, "Item_Img") == "cs_1.png" && Tex(two, "Item_Img") == "cs_2.png"));
		// Collection 1 opens and its button offers delete; collection 2 offers download.
		Assert.Equal(new[] { "OpenCs", "ShowDelObj", "", "DownLoad", "下载\ndownload" }, new[] { Fn(one), Fn(one, "BtnDownLoad"), Fn(two), Fn(two, "BtnDownLoad"), Text(two, Btn) });
		Assert.False(Go(GameObject.Find("UIMyCollections"), "Tips").activeSelf);

		Click(two, "BtnDownLoad");
		// Downloading here hides the button once done and makes the row open.
		Assert.True(Wait(() => !Go(two, "BtnDownLoad").activeSelf));
		Assert.Equal("OpenCs 1", Fn(two) + " " + PlayerPrefs.GetString("item2"));

		Click(one, "BtnDownLoad");
		// Cancel keeps the folder; OK deletes it, sets item1 to "0", restores the download button
		// and leaves only the 201 entry in FreeAR.xml.
		Click("DelObjTip(Clone)/BtnCancel");
		Assert.Null(GameObject.Find("DelObjTip(Clone)"));
		Assert.True(Directory.Exists(data + "/CsInfo/1"));
		Click(one, "BtnDownLoad");
		Click("DelObjTip(Clone)/BtnOk");
		Assert.Null(GameObject.Find("DelObjTip(Clone)"));
		Assert.False(Directory.Exists(data + "/CsInfo/1"));
		Assert.Equal(new[] { "0", "DownLoad", "xiazaianniu", "" }, new[] { PlayerPrefs.GetString("item1"), Fn(one, "BtnDownLoad"), Go(one, "BtnDownLoad").GetComponent<UIImageButton>().normalSprite, Fn(one) });
		Assert.Matches("^<root>\\s*<e id=\"201\" order=\"2\" />\\s*</root>$", File.ReadAllText(data + "/FreeAR.xml"));

		// Back while the server is slow: the listing replies come in Menu and must not hold up later ones.
		int seen = Replies();
		lock (typeof(StubServer).GetField("gate", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(World.Server))
		{
			// Replies are held, yet Escape must reach Menu without waiting.
			Load("MyBook");
			Host.PressKey(KeyCode.Escape);
			Host.Step();
			Assert.Equal("Menu", Application.loadedLevelName);
		}
		// After release at least two more replies arrive and Game.listMsg must drain to empty.
		Assert.True(Wait(() => Replies() >= seen + 2 && Game.listMsg.Count == 0));
		// An extra file under collection 2 makes its row offer update.
		File.WriteAllText(data + "/CsInfo/2/extra.jpg", "x");
		Load("MyBook");
		two = GameObject.Find("CsObj2");
		Assert.True(Wait(() => Text(two, Btn) == "更新\nupdate"));
		Assert.Equal("DownLoad", Fn(two, "BtnDownLoad"));
		// With FreeAR_Bool set and the files matching again, the row has no download button and
		// Escape goes to FreeAR instead of Menu.
		GlobalManager.FreeAR_Bool = true;
		File.Delete(data + "/CsInfo/2/extra.jpg");
		Load("MyBook");
		Assert.False(GameObject.Find("CsObj2/BtnDownLoad"));
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		Assert.Equal("FreeAR", Application.loadedLevelName);
	}
}
