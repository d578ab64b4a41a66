/*
 * Drives card activation end to end against the test host. It covers codes sent through
 * HandleMessage, the activate button that opens the ARCard level or a login dialog, the view that
 * reacts to Messenger activation events, and moving recorded activations from a phone file or the
 * local AR table. Online gives a connected world with catalogues and card XML loaded and a Main
 * object carrying HandleMessage. The code and phone tests seed text files under
 * World.DataRoot/state before calling in, then poll card flags through XmlCards with
 * Host.RunUntil.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ActivationTests
{
	/// <summary>
	/// True only when every listed card is active; with no ids All returns true.
	/// </summary>
	static bool Active(params int[] ids) { return ids.All(id => XmlCards.GetCard(id).activeBool); }
	/// <summary>
	/// Null while no tips dialog exists, so polls can wait for a tip to appear.
	/// </summary>
	static string Tip() { GameObject t = GameObject.Find("UI_Dialog_CommonTips/Label"); return t == null ? null : t.GetComponent<UILabel>().text; }

	static void Online()
	{
		// World first, then catalogues and card XML, so the cards exist before the Main object
		// that handles replies is built.
		World.Begin();
		World.Catalogues();
		XmlCards.LoadXml();
		Host.Build("Main HandleMessage");
	}

	[Fact]
	public void ACodeActivatesItsCardsOnceAndAWrongCodeGetsATip()
	{
		Online();
		// Registers code I8CODE01 for cards 103 and 104; the trailing newline keeps later appends
		// on their own line.
		File.AppendAllText(World.DataRoot + "/state/codes.txt", "I8CODE01|103,104|0\n");
		HandleMessage.SendActiveCard("I8CODE01");
		// Loading must appear at once, before any reply, and be gone one step after the cards turn
		// active.
		Assert.NotNull(GameObject.Find("Loading"));
		Assert.True(Host.RunUntil(() => Active(103, 104), 5, 0.02f));
		Host.Step();
		Assert.Null(GameObject.Find("Loading"));
		// Card 101 is not named by the code, so it must stay inactive.
		Assert.False(Active(101));

		// Reusing the code must produce a tip instead, and Loading must be cleared on this path
		// too.
		HandleMessage.SendActiveCard("I8CODE01");
		Assert.True(Host.RunUntil(() => Tip() != null, 5, 0.02f));
		Assert.Equal("激活码已被使用", Tip());
		Host.Step();
		Assert.Null(GameObject.Find("Loading"));
		// Closing the tip first means the next poll cannot match the old dialog.
		Host.Click(GameObject.Find("UI_Dialog_CommonTips/Btn_1"));
		Host.Step();
		// A code absent from codes.txt must end in the other tip text.
		HandleMessage.SendActiveCard("NOSUCH01");
		Assert.True(Host.RunUntil(() => Tip() == "激活码不存在", 5, 0.02f));
	}

	[Fact]
	public void ActivateButtonOpensTheSceneWhenSignedInElseTheLoginDialogOnce()
	{
		World.Begin(false);
		// A fresh role, signed out until isLogin is set below.
		Game.role = new Role();
		GameObject btn = Host.Build("Btn_Active UIBtnHandler SenceChange(levelName=ARCard) UIButtonMessage(functionName=OnClickActiveCard)");
		Host.Click(btn);
		Assert.NotNull(GameObject.Find("UI_Dialog/Camera/UI_Dialog_Panel_Login"));
		Host.Click(GameObject.Find("UI_Dialog_Panel_Login/Btn_Close"));
		// Closing the dialog removes the whole UI_Dialog; a second click must build exactly one
		// login dialog and load no level.
		Assert.Null(GameObject.Find("UI_Dialog"));
		Host.Click(btn);
		Assert.NotNull(GameObject.Find("UI_Dialog"));
		Assert.Single(Object.FindObjectsOfType(typeof(UIDialogLogin)));
		Assert.Equal("", Application.loadedLevelName);

		// Signed in, the same click loads the ARCard level.
		Game.role.isLogin = true;
		Host.Click(btn);
		Assert.Equal("ARCard", Application.loadedLevelName);
	}

	[Fact]
	public void UpdateViewShowsThePanelOfEachEvent()
	{
		World.Begin(false);
		new SqlDataOpt().InsertAR("insert into ActiveInfo values (7, 'Hero')");
		string[] panels = { "Disconn", "Suceesed", "QRError", "QRuserd", "ShowNumMessage", "three" };
		// Each panel is both a field and a child of the same name; for example the joined part
		// reads "Disconn=Disconn, Suceesed=Suceesed, ...".
		GameObject view = Host.Build("View ConnectSqlite MainSceneUpdateView(activeImg=activeImg, sprite=sprite, " + string.Join(", ", panels.Select(p => p + "=" + p))
			+ ")\n  activeImg UITexture\n  sprite UISprite\n  " + string.Join(" - UITexture\n  ", panels) + " -");
		bool Shown(string p) { return view.transform.Find(p).gameObject.activeSelf; }

		// Expected pairs: Disconnection to Disconn, QRCodeUsed to QRuserd, ThreeTime to three,
		// QRCodeError to QRError; the expected string follows the panels array order, not
		// broadcast order.
		foreach (string e in new[] { "Disconnection", "QRCodeUsed", "ThreeTime", "QRCodeError" }) Messenger.Broadcast(e);
		Assert.Equal("Disconn,QRError,QRuserd,three", string.Join(",", panels.Where(Shown)));
		// Hiding QRError first proves that ActiveFail shows that same panel.
		view.transform.Find("QRError").gameObject.SetActive(false);
		Messenger.Broadcast("ActiveFail");
		Assert.True(Shown("QRError"));
		// Card 7 maps to "Hero" through the ActiveInfo row inserted above; with second argument 3
		// the number panel stays hidden, with 2 it shows a texture named "2".
		Messenger<int, int>.Broadcast("ActivationSucceed", 7, 3);
		Host.Step();
		Assert.True(Shown("Suceesed"));
		Assert.False(Shown("ShowNumMessage"));
		Assert.Equal("Hero", view.transform.Find("sprite").GetComponent<UISprite>().spriteName);
		Assert.Equal("Hero", view.transform.Find("activeImg").GetComponent<UITexture>().mainTexture.name);
		Messenger<int, int>.Broadcast("ActivationSucceed", 7, 2);
		Host.Step();
		Assert.True(Shown("ShowNumMessage"));
		Assert.Equal("2", view.transform.Find("ShowNumMessage").GetComponent<UITexture>().mainTexture.name);

		// Deactivating the view must remove every listener it added.
		view.SetActive(false);
		Assert.Empty(MessengerInternal.eventTable);
	}

	[Fact]
	public void AccountMoveActivatesTheRecordedCardsAndEmptiesTheARTable()
	{
		Online();
		// Records this device's id against card 103.
		File.AppendAllText(World.DataRoot + "/state/phones.txt", SystemInfo.deviceUniqueIdentifier + "|103\n");
		UIMainMenu.ActiveInfo();
		Assert.True(Host.RunUntil(() => Active(103), 5, 0.02f));
		Assert.False(File.Exists(GlobalManager.datapath + "ARinfo.db"));

		// Platform 2 reads the AR_JSONAddHongKong table instead; finally restores platform 1 for
		// later tests.
		GlobalManager.Platform_ID = 2;
		try
		{
			// This row must lead to cards 101 and 102 turning active, an empty AR id list, and 104
			// staying inactive.
			new SqlDataOpt().InsertAR("insert into AR_JSONAddHongKong values (1, '1,2')");
			UIMainMenu.ActiveInfo();
			Assert.True(Host.RunUntil(() => Active(101, 102), 5, 0.02f));
			Assert.Empty(new SqlDataOpt().GetArIDList());
			Assert.False(Active(104));
		}
		finally { GlobalManager.Platform_ID = 1; }
	}
}
