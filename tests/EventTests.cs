using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// Server events (the message pump, the socket, the loading overlay) and the status label.
public class EventTests
{
	static int Replies(string code) { lock (Host.Log) return Host.Log.Count(l => l == "reve evt1:" + code); }

	[Fact]
	public void RepliesShowTipsAndCloseTheirLoadingOverlay()
	{
		World.Begin();
		World.Catalogues();
		Host.Build(MenuTests.Menu);
		Assert.True(Host.RunUntil(() => Replies("10,evt2:0") == 1, 30f));
		// A tip-only reply shows as a dialog (with its wording mended) and closes the overlay of its own code.
		HandleMessage.SendLogin(10001, "zzzzzz");
		Assert.Equal("1002", GameObject.Find("Loading/Label").GetComponent<UILabel>().text);
		Assert.True(Host.RunUntil(() => MenuTests.Tip() != null, 30f));
		Assert.Equal("登錄失败，请重新登錄", MenuTests.Tip());
		Assert.Null(GameObject.Find("Loading"));
		// The overlay waiting for 20_4 stays through a 10_0 reply and goes with its own.
		HandleMessage.sendGetVersionData();
		HandleMessage.SendActiveCard("NOPE0000");
		Assert.True(Host.RunUntil(() => Replies("10,evt2:0") == 2, 30f));
		Assert.NotNull(GameObject.Find("Loading"));
		Assert.True(Host.RunUntil(() => GameObject.Find("Loading") == null, 30f));
		Assert.Equal("激活码不存在", MenuTests.Tip());
		// An overlay for a pair closes on any reply in either hundred.
		HandleMessage.ShowLoading(2, 10, 20);
		Assert.Equal("1000/2000", GameObject.Find("Loading/Label").GetComponent<UILabel>().text);
		HandleMessage.sendGetVersionData();
		Assert.True(Host.RunUntil(() => GameObject.Find("Loading") == null, 30f));
	}

	[Fact]
	public void LostConnectionSignsInAgainAndServerLogoutSignsOut()
	{
		AccountTests.SignedIn(MenuTests.Menu, "alice@example.com", "alice123");
		GSocket lost = Game.socket;
		int logins = AccountTests.Got<game.GUser.Msg_10_2>(1002).Length;
		lost.socket.Shutdown(SocketShutdown.Both);
		HandleMessage.sendGetVersionData();
		Assert.NotSame(lost, Game.socket);
		Assert.True(Host.RunUntil(() => AccountTests.Got<game.GUser.Msg_10_2>(1002).Length > logins && Game.listMsg.Count == 0, 30f));
		Host.Step();
		Assert.True(Game.role.isLogin && Game.socket.isConnected);
		// The same account signs in elsewhere: the server's 10_4 signs this one out with its tip, and the client answers it.
		int outs = AccountTests.Got<game.GUser.Msg_10_4_>(1004).Length;
		net.GHttp.Post(10, 2, new game.GUser.Msg_10_2 { uid = Game.role.userId, randFlag = Game.role.randFlag });
		Assert.True(Host.RunUntil(() => MenuTests.Tip() != null, 30f));
		Assert.Equal("您的账号已在别处登录", MenuTests.Tip());
		Assert.True(Game.role.isLogout && !Game.role.isLogin);
		Assert.False(XmlCards.GetCard(103).activeBool);
		Assert.True(Host.RunUntil(() => AccountTests.Got<game.GUser.Msg_10_4_>(1004).Length > outs, 30f));
	}

	[Fact]
	public void RepliesSplitAndJoinedAcrossReadsArriveOnceEachAndAClosedConnectionReconnects()
	{
		World.Begin(false);
		// The app's socket reaches the stand-in game server through a relay that hands on its replies in chosen pieces.
		TcpListener relay = new TcpListener(IPAddress.Loopback, 0);
		relay.Start();
		Game.newSocket("127.0.0.1", ((IPEndPoint)relay.LocalEndpoint).Port);
		TcpClient app = relay.AcceptTcpClient(), server = new TcpClient("127.0.0.1", World.Server.GamePort);
		_ = app.GetStream().CopyToAsync(server.GetStream());
		Assert.True(Host.RunUntil(() => Game.socket.isConnected, 30f));
		HandleMessage.sendGetVersionData();
		HandleMessage.sendGetMainMenuData("android/Xml", 1);
		HandleMessage.sendGetVersionData();
		BinaryReader r = new BinaryReader(server.GetStream());
		byte[] Frame() { byte[] h = r.ReadBytes(4); return h.Concat(r.ReadBytes(h[0] << 24 | h[1] << 16 | h[2] << 8 | h[3])).ToArray(); }
		byte[] a = Frame(), b = Frame(), c = Frame();
		// One read holds a reply and most of the listing; the next the listing's end and a whole reply.
		app.GetStream().Write(a.Concat(b.Take(b.Length - 2)).ToArray());
		Assert.True(Host.RunUntil(() => Game.listMsg.Count > 0, 30f));
		app.GetStream().Write(b.Skip(b.Length - 2).Concat(c).ToArray());
		Host.RunUntil(() => Game.listMsg.Count > 2, 5f);
		Assert.Equal(new[] { 1000, 2001, 1000 }, Game.listMsg.Select(m => m.evt));
		// The server ends the connection: the app marks it lost, and its next request connects again.
		GSocket first = Game.socket;
		app.Close();
		Assert.True(Host.RunUntil(() => !first.isConnected, 30f));
		HandleMessage.sendGetVersionData();
		Assert.NotSame(first, Game.socket);
		Assert.True(Host.RunUntil(() => relay.Pending(), 30f));
		relay.Stop();
		server.Close();
	}

	[Fact]
	public void MoreThanThirtySendsWithinTwoSecondsQuit()
	{
		World.Begin();
		Host.Build(AccountTests.UserPanel);
		Transform ok = GameObject.Find("UI_Camera_UserInfo/Camera/UI_Panel_Referrer/Content/Btn_Ok").transform;
		AccountTests.Type(ok.parent, "Input/Label", "100000002");
		for (int i = 0; i < 30; i++) Host.Click(ok.gameObject);
		Assert.False(Host.Quit);
		Host.Click(ok.gameObject);
		Assert.True(Host.Quit);
	}

	[Fact]
	public void StatusLabelShowsEachStateOnce()
	{
		World.Begin(false);
		Host.Build("Main HandleMessage\nBtnStatus UIImageButton\n  Bg UISprite\n  Label UILabel LoginStatus(bg=Bg, btn=.)");
		UILabel label = GameObject.Find("BtnStatus/Label").GetComponent<UILabel>();
		UIImageButton btn = label.GetComponent<LoginStatus>().btn;
		string Seen() { Host.Run(0.3f); return label.text + " " + btn.normalSprite + " " + btn.target.spriteName; }
		Assert.Equal("網絡已斷開 btn_Logo_1 btn_Logo_1", Seen());
		Game.newSocket("127.0.0.1", World.Server.GamePort);
		Host.RunUntil(() => Game.socket.isConnected, 30f);
		Assert.Equal("未登錄 btn_Logo_1 btn_Logo_1", Seen());
		Game.role.isLogin = true;
		Assert.Equal("已登錄 btn_Logo_0 btn_Logo_0", Seen());
		Assert.Equal(new Color(0f, 1f, 1f), label.color);
		HandleMessage.SendLogout();
		Assert.Equal("未登錄 btn_Logo_1 btn_Logo_1", Seen());
		lock (Host.Log) Assert.Equal(new[] { 1, 2, 1 }, new[] { "网络已断开", "未登录", "已登錄" }.Select(t => Host.Log.Count(l => l == t)));
	}
	[Fact]
	public void LateRepliesOfGoneScreensAreSkippedAndTheAppInfoListingKeepsTheFilesThatDiffer()
	{
		string data = World.Begin();
		Host.Build("Main HandleMessage");
		// Logo's and Menu's replies arrive with neither screen open: they are skipped, and later replies are still handled.
		// So are those after a reply whose handler throws (the referrer's, with the account panel closed).
		HandleMessage.SendReferrer(100000002, 1);
		HandleMessage.sendGetMainMenuData("android/Xml", 1);
		HandleMessage.sendGetMainMenuData("android/MainMenu", 2);
		HandleMessage.sendGetVersionData();
		System.IO.Directory.CreateDirectory(data + "/AppInfo");
		System.IO.File.Copy(World.DataRoot + "/android/MainMenu/menu_1.png", data + "/AppInfo/menu_1.png");
		HandleMessage.sendGetMainMenuData("android/MainMenu", 9);
		Assert.True(Host.RunUntil(() => UIAppInfo.appInfoFile.Contains("finish"), 30f));
		Assert.Equal(new[] { "menu_2.png", "finish" }, UIAppInfo.appInfoFile);
	}
}
