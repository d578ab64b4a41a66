using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Sign in, register and the account panel, reached from the Menu scene's buttons.
public class AccountTests
{
	/// <summary>
	/// The Menu plus a login button and a card button. When signed out, the card button asks for a
	/// login; otherwise it changes to the ARCard scene.
	/// </summary>
	const string Buttons = MenuTests.Menu + "\nBtnLogin BtnEvent UIButtonMessage(functionName=TipLoginWindow)\nBtnCard UIBtnHandler UIButtonMessage(functionName=OnClickActiveCard) SenceChange(levelName=ARCard)";
	/// <summary>
	/// Rows are fields separated by |. The fourth field becomes the referrer code that the account
	/// panel sends, and a last field of 103 goes with card 103 turning active at sign-in.
	/// </summary>
	static string Users { get { return World.DataRoot + "/state/users.txt"; } }

	static Transform Open(bool online = true)
	{
		if (online) World.Begin(); else World.Begin(false);
		World.Catalogues();
		Host.Build(Buttons);
		Host.Step();
		Host.Click(GameObject.Find("BtnLogin"));
		// The login window opens under a camera of its own, outside the Menu's objects.
		return GameObject.Find("UI_Camera_Login/Camera/Anchor/UI_Panel_Login").transform;
	}

	/// <summary>
	/// Writes the label text straight in, without key input.
	/// </summary>
	public static void Type(Transform panel, string field, string text) { panel.Find(field).GetComponent<UILabel>().text = text; }

	public static string Shown(Transform panel, string label)
	{
		Transform t = panel.Find(label);
		// Gives null when the label is hidden, so a hidden error reads as no error.
		return t.gameObject.activeSelf ? t.GetComponent<UILabel>().text : null;
	}

	static string Login(Transform panel, string name, string pwd)
	{
		Type(panel, "Input_UserName/Label", name);
		Type(panel, "Input_PassWord/Label", pwd);
		Host.Click(panel.Find("Btn_Login").gameObject);
		// The user-name error wins when both show; null means the form passed its checks.
		return Shown(panel, "Input_UserName/Label_Error") ?? Shown(panel, "Input_PassWord/Label_Error");
	}

	// The bodies of the messages of that code the stand-in server got.
	public static T[] Got<T>(int evt)
	{
		// The lock keeps the list from changing while it is read. Each body with code evt is
		// decoded with protobuf-net, and a null body is read as empty, giving a message with
		// default fields.
		lock (World.Server.Got) return World.Server.Got.Where(m => m.evt == evt).Select(m => ProtoBuf.Meta.RuntimeTypeModel.Default.Deserialize<T>(new MemoryStream(m.msgbody ?? new byte[0]))).ToArray();
	}

	// A user row whose id the user system can't read makes its login answer "7" and any register "6".
	public static void WithBrokenUser(Action a)
	{
		string was = File.ReadAllText(Users);
		// The row's id field is x rather than a number.
		File.AppendAllText(Users, "x|err@example.com|err123|0|\n");
		// Puts the file back even when the action's assertion fails, so other tests see the
		// original users.
		try { a(); } finally { File.WriteAllText(Users, was); }
	}

	[Fact]
	public void LoginWindowChecksTheFormSignsInAndRemembers()
	{
		// Offline, the login button only tips that a connection is needed.
		Transform p = Open(false);
		Host.Click(p.Find("Btn_Login").gameObject);
		Assert.Equal("请先连接网络", MenuTests.Tip());
		p = Open();
		// The checks run in this order: name format, password format, unknown user, wrong
		// password.
		Assert.Equal("用户名格式不正确", Login(p, "alice", "alice123"));
		Assert.Equal("密码格式不正确", Login(p, "alice@example.com", "alice-123"));
		Assert.Equal("您输入的用户名不存在", Login(p, "nobody@example.com", "abc123"));
		Assert.Equal("密码错误", Login(p, "alice@example.com", "wrong1"));
		// The broken row raises no field error; the failure shows as the server-error tip instead.
		WithBrokenUser(() => Assert.Null(Login(p, "err@example.com", "err123")));
		Assert.Equal("服务器异常, 请稍后再试", MenuTests.Tip());
		Type(p, "Input_UserName/Label", "");
		// Forgot password needs a name and rejects unknown users. For a known user, it tips that
		// the reset mail went to that address.
		Host.Click(p.Find("Btn_ForgetPwd").gameObject);
		Assert.Equal("请先填写用户名", MenuTests.Tip());
		Type(p, "Input_UserName/Label", "nobody@example.com");
		Host.Click(p.Find("Btn_ForgetPwd").gameObject);
		Assert.Equal("用户不存在", MenuTests.Tip());
		Type(p, "Input_UserName/Label", "alice@example.com");
		Host.Click(p.Find("Btn_ForgetPwd").gameObject);
		Assert.Equal("提示: 密码重置邮件已发送到[FF0000]alice@example.com[-], 请注意查收", MenuTests.Tip());
		// None of these steps signed anyone in.
		Assert.False(Game.role.isLogin);
		// Remember me: ticked stores the login, unticked clears it.
		Host.Click(p.Find("AutoLogin").gameObject);
		Assert.Null(Login(p, "alice@example.com", "alice123"));
		Assert.Equal(new[] { "1", "alice@example.com", "alice123" }, new[] { "VIP.AutoLogin", "VIP.UserName", "VIP.PassWord" }.Select(k => PlayerPrefs.GetString(k)));
		// Sign-in completes asynchronously: the role turns logged in, card 103 is activated and
		// the server gets message 1002 with uid 10001.
		Assert.True(Host.RunUntil(() => Game.role.isLogin, 30f));
		Assert.True(XmlCards.GetCard(103).activeBool);
		Assert.Contains(Got<game.GUser.Msg_10_2>(1002), m => m.uid == 10001);
		Host.Run(1.1f);
		// The login window closes about a second after sign-in.
		Assert.Null(GameObject.Find("UI_Camera_Login"));
		Host.Click(GameObject.Find("BtnLogin"));
		p = GameObject.Find("UI_Camera_Login/Camera/Anchor/UI_Panel_Login").transform;
		// The box in the reopened window was not ticked, so this login clears the remembered name
		// and password and sets the flag to 0, before the sign-in itself completes.
		Login(p, "bob@example.com", "bob123");
		Assert.Equal(0, PlayerPrefs.GetInt("VIP.AutoLogin"));
		Assert.True(string.IsNullOrEmpty(PlayerPrefs.GetString("VIP.UserName")) && string.IsNullOrEmpty(PlayerPrefs.GetString("VIP.PassWord")));
		// The password goes in the posted form, never in an address.
		lock (World.Server.Targets) Assert.DoesNotContain(World.Server.Targets, t => t.Contains("password"));
	}

	[Fact]
	public void LoginDialogSignsInAndCloses()
	{
		World.Begin();
		World.Catalogues();
		Host.Build(Buttons);
		Host.Step();
		// When signed out, the card button opens a login dialog instead of changing scene.
		Host.Click(GameObject.Find("BtnCard"));
		Transform p = GameObject.Find("UI_Dialog/Camera/UI_Dialog_Panel_Login").transform;
		Assert.Equal("用户名格式不正确", Login(p, "bob@", "bob123"));
		Assert.Null(Login(p, "bob@example.com", "bob123"));
		// The dialog closes itself once signed in, and the next click then loads ARCard after one
		// frame.
		Assert.True(Host.RunUntil(() => GameObject.Find("UI_Dialog") == null, 30f));
		Assert.True(Game.role.isLogin);
		Assert.Equal("bob@example.com", Game.role.userName);
		Host.Click(GameObject.Find("BtnCard"));
		Host.Step();
		Assert.Equal("ARCard", Application.loadedLevelName);
	}

	static string Register(Transform r, string name, string pwd, string repeat)
	{
		Type(r, "Input_UserName/Input/Label", name);
		Type(r, "Input_PassWord/Input/Label", pwd);
		Type(r, "Input_PassWordRepeat/Input/Label", repeat);
		Host.Click(r.Find("Btn_Register").gameObject);
		// Waits 0.2 seconds for the answer before reading the three field errors.
		Host.Run(0.2f);
		string[] errors = new[] { "Input_UserName", "Input_PassWord", "Input_PassWordRepeat" }.Select(f => Shown(r, f + "/Label_Error")).Where(e => e != null).ToArray();
		// At most one field error may show at a time; the helper returns it, or null when none
		// shows.
		Assert.True(errors.Length <= 1);
		return errors.FirstOrDefault();
	}

	[Fact]
	public void RegisterChecksTheRulesInOrderThenSignsIn()
	{
		// The register window is looked up only after 1.1 seconds.
		Host.Click(Open().Find("Btn_Register").gameObject);
		Host.Run(1.1f);
		Transform r = GameObject.Find("UI_Camera_Register/Camera/UI_Panel_Register").transform;
		// The treaty box enables the button and disables it again.
		Assert.False(r.Find("Btn_Register").GetComponent<UIImageButton>().isEnabled);
		Host.Click(r.Find("Treaty").gameObject);
		Assert.True(r.Find("Btn_Register").GetComponent<UIImageButton>().isEnabled);
		Host.Click(r.Find("Treaty").gameObject);
		Assert.False(r.Find("Btn_Register").GetComponent<UIImageButton>().isEnabled);
		// A disabled button takes no click.
		Assert.Null(Register(r, "carol", "x", ""));
		Host.Click(r.Find("Treaty").gameObject);
		// A 32-character name (20 c's plus the 12 characters of @example.com) exceeds 30, and this
		// is reported ahead of the bad password.
		Assert.Equal("不多于30个字符, 可使用字母、数字、下划线", Register(r, new string('c', 20) + "@example.com", "x", ""));
		Assert.Equal("邮箱格式不正确", Register(r, "carol", "x", ""));
		// carol12 has 7 characters, below the 8 to 15 allowed; carol-1234 has the right length but
		// contains a hyphen.
		Assert.Equal("请输入8~15位密码", Register(r, "carol@example.com", "carol12", ""));
		Assert.Equal("密码格式不正确", Register(r, "carol@example.com", "carol-1234", ""));
		Assert.Equal("两次密码不一致", Register(r, "carol@example.com", "carol1234", "carol12345"));
		// A taken email is refused only after every field rule passes.
		Assert.Equal("该用户名已存在", Register(r, "alice@example.com", "alice1234", "alice1234"));
		WithBrokenUser(() => Assert.Null(Register(r, "carol@example.com", "carol1234", "carol1234")));
		Assert.Equal("服务器异常, 请稍后再试", MenuTests.Tip());
		// A referrer code of nine digits is sent with flag 0; a shorter one is not sent.
		foreach (string code in new[] { "12345", "123456789" })
		{
			Type(r, "Input_Referrer/Input/Label", code);
			Host.Click(r.Find("Btn_Referrer").gameObject);
		}
		// Waiting for mRoleData shows that the nine-digit code, not the five-digit one, was taken
		// as the referrer.
		Assert.True(Host.RunUntil(() => Game.roleData.mRoleData != null, 30f));
		Assert.Equal(123456789, Game.roleData.mRoleData.recomUid);
		var sent = Got<game.GUser.Msg_10_1>(1001).Select(m => (m.recomuid, m.flag)).ToList();
		Assert.Contains((123456789, 0), sent);
		Assert.DoesNotContain(sent, m => m.recomuid == 12345);
		// With the rules met, registering tips about the verification mail, signs in as the new
		// user and closes the register, login and loading windows.
		Assert.Null(Register(r, "carol@example.com", "carol1234", "carol1234"));
		Assert.Equal("验证邮件已经发送到您的注册邮箱,请登录邮箱激活账号。", MenuTests.Tip());
		Assert.True(Host.RunUntil(() => Game.role.isLogin, 30f));
		Assert.Equal("carol@example.com", Game.role.userName);
		Host.Run(1.1f);
		Assert.Null(GameObject.Find("UI_Camera_Register"));
		Assert.Null(GameObject.Find("UI_Camera_Login"));
		Assert.Null(GameObject.Find("Loading"));
	}

	/// <summary>
	/// The Menu with the account panel appended. UserPanel is declared below it but is a constant,
	/// so the order does not matter.
	/// </summary>
	public const string UserInfo = MenuTests.Menu + @"
" + UserPanel;
	/// <summary>
	/// The panel's buttons and the referrer's OK all address UI_Panel_UserInfo by path. BtnUser
	/// runs its Init, after which the Name label shows the signed-in user.
	/// </summary>
	public const string UserPanel = @"UI_Camera_UserInfo
  Camera
    UI_Panel_UserInfo UIUserInfo(_panelReferrer=Camera/UI_Panel_Referrer) TweenPosition
      Content
        Name UILabel
        Information
          Btn_Referrer UIButtonMessage(target=Camera/UI_Panel_UserInfo, functionName=OnClickReferrer)
      Btn_Logout UIButtonMessage(target=Camera/UI_Panel_UserInfo, functionName=OnClickLogout)
    UI_Panel_Referrer
      Content
        Input
          Label UILabel
        Btn_Ok UIButtonMessage(target=Camera/UI_Panel_UserInfo, functionName=OnClickOk)
BtnUser UIButtonMessage(target=/UI_Camera_UserInfo/Camera/UI_Panel_UserInfo, functionName=Init)";

	// Signs in by the remembered login (the Menu's version check) with the free cards marked.
	public static void SignedIn(string scene, string user, string pwd)
	{
		World.Begin();
		World.Catalogues();
		// These are set before the scene is built, so the Menu's startup sign-in finds them.
		PlayerPrefs.SetInt("VIP.AutoLogin", 1);
		PlayerPrefs.SetString("VIP.UserName", user);
		PlayerPrefs.SetString("VIP.PassWord", pwd);
		Host.Build(scene);
		// Waits for the login and for card 101 to be marked free, taking both as a sign that the
		// sign-in is fully applied.
		Assert.True(Host.RunUntil(() => Game.role.isLogin && XmlCards.GetCard(101).freeBool, 30f));
	}

	/// <summary>
	/// Clicks a button of the common tips dialog, then steps a frame so the dialog can close.
	/// </summary>
	public static void ClickTip(string button) { Host.Click(GameObject.Find("UI_Dialog_CommonTips").transform.Find(button).gameObject); Host.Step(); }

	[Fact]
	public void AccountPanelSendsTheReferrerAndLogsOut()
	{
		// Dave starts with referrer 0 and card 103.
		File.AppendAllText(Users, "10201|dave@example.com|dave1234|0|103\n");
		SignedIn(UserInfo, "dave@example.com", "dave1234");
		Host.Click(GameObject.Find("BtnUser"));
		Transform p = GameObject.Find("UI_Camera_UserInfo/Camera").transform;
		Assert.Equal("dave@example.com", p.Find("UI_Panel_UserInfo/Content/Name").GetComponent<UILabel>().text);
		Assert.True(XmlCards.GetCard(103).activeBool);
		// A code containing a letter is refused with a tip, which Btn_1 then closes.
		Type(p, "UI_Panel_Referrer/Content/Input/Label", "12345678a");
		Host.Click(p.Find("UI_Panel_Referrer/Content/Btn_Ok").gameObject);
		Assert.Equal("推荐码错误", MenuTests.Tip());
		ClickTip("Btn_1");
		Assert.Null(MenuTests.Tip());
		// A nine-digit code hides the referrer panel and its button, reaches the server with flag
		// 1 and is saved in dave's row.
		Type(p, "UI_Panel_Referrer/Content/Input/Label", "100000001");
		Host.Click(p.Find("UI_Panel_Referrer/Content/Btn_Ok").gameObject);
		Assert.True(Host.RunUntil(() => !p.Find("UI_Panel_Referrer").gameObject.activeSelf, 30f));
		Assert.False(p.Find("UI_Panel_UserInfo/Content/Information/Btn_Referrer").gameObject.activeSelf);
		Assert.Contains(Got<game.GUser.Msg_10_1>(1001), m => m.recomuid == 100000001 && m.flag == 1);
		Assert.Contains("10201|dave@example.com|dave1234|100000001|103", File.ReadAllLines(Users));
		// Logout asks first: its second button keeps the login, the first logs out.
		Host.Click(p.Find("UI_Panel_UserInfo/Btn_Logout").gameObject);
		Assert.Equal("是否注销当前帳號", MenuTests.Tip());
		ClickTip("Btn_2");
		Assert.True(Game.role.isLogin && MenuTests.Tip() == null);
		// Counts the earlier 1004 messages, so that only the one this logout sends is awaited.
		int sent = Got<game.GUser.Msg_10_4_>(1004).Length;
		Host.Click(p.Find("UI_Panel_UserInfo/Btn_Logout").gameObject);
		ClickTip("Btn_1");
		Assert.False(Game.role.isLogin);
		Assert.Null(MenuTests.Tip());
		// Logging out deactivates card 103, but card 101 stays active; it was marked free at
		// sign-in.
		Assert.False(XmlCards.GetCard(103).activeBool);
		Assert.True(XmlCards.GetCard(101).activeBool);
		Assert.True(Host.RunUntil(() => Got<game.GUser.Msg_10_4_>(1004).Length > sent, 30f));
	}
	[Fact]
	public void SigningInInTheCardSceneUnlocksTheCardsNowActive()
	{
		World.Begin();
		World.Catalogues();
		XmlCards.LoadXml();
		File.AppendAllText(Users, "10077|erin@example.com|erin123|0|103\n");
		// Built before the level load. Host.SceneBuilder then builds the card scene when LoadLevel
		// is called.
		Host.Build("Main DontDestroy HandleMessage");
		// Card 103's Locked path starts at Card103, while card 104's names its Lock child
		// directly.
		Host.SceneBuilder = name => Host.Build("Panel\nUICards UICards\n  Card103 UIBigCard(cardID=103, Locked=Card103/Lock)\n    Lock\n"
			+ "BigCard UIBigCard(cardID=104, Locked=Lock)\n  Lock\nBtnLogin BtnEvent UIButtonMessage(functionName=TipLoginWindow)");
		Application.LoadLevel("ARCard");
		Host.Click(GameObject.Find("BtnLogin"));
		Login(GameObject.Find("UI_Camera_Login/Camera/Anchor/UI_Panel_Login").transform, "erin@example.com", "erin123");
		// After erin signs in, card 103's lock is removed, while card 104, which is not in her
		// row, keeps its lock.
		Assert.True(Host.RunUntil(() => GameObject.Find("UICards/Card103/Lock") == null, 30f, 0.02f));
		Assert.NotNull(GameObject.Find("BigCard/Lock"));
	}
}
