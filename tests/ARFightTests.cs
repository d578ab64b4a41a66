/*
 * Drives the AR fight scene through scripted tracker reports and checks what each card's three
 * markers do to its model, its effects and the hint panel, and how two models duel in fight mode.
 * Each test starts with Open, which resets the world, installs collection 1 with the chosen cards
 * active, runs an optional hook before the scene is built and steps two frames. See then sets one
 * marker's status, and Host.RunUntil waits a bounded time for the result. Markers are addressed by
 * frame-marker number: a card's A, B and C markers are three consecutive numbers, 0 to 2 for card
 * 101 and 3 to 5 for card 102, and a hook can give other cards their own codes.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using S = TrackableBehaviour.Status;

public class ARFightTests
{
	/// <summary>
	/// Hints reads only the first six of these names, up to MoreBtn. Every name is also passed to
	/// RealARUICtrl as a field of the same name and built as a child of RealARUI.
	/// </summary>
	static readonly string[] Ui = { "WasNoCard", "WasOneRole", "WasTwoRoles", "WasMoreCard", "WasMoreRoles", "MoreBtn", "FirstPK", "ActivePanel", "Btn_Locked" };
	// The fight scene as the engine loads it: the camera, the game manager and the AR UI with its hints and fight toggle.
	public static readonly string Scene = "ARCamera QCARBehaviour\nGame GameManager LocationPositon RoleFightCtrl\nRealARUI AudioSource RealARUICtrl(Btn_Fight=Btn_Fight, "
		+ string.Join(", ", Ui.Select(x => x + "=" + x)) + ")\n  " + string.Join("\n  ", Ui).Replace("Panel", "Panel -") + " UIImageButton\n  Btn_Fight UIImageButton UIButtonMessage(target=., functionName=ChangeFightUI)\n    Icon UISprite";

	public static GameObject ui;
	/// <summary>
	/// Looks up a child of RealARUI by name and throws when it is absent, because Find then gives
	/// null.
	/// </summary>
	public static GameObject UI(string name) { return ui.transform.Find(name).gameObject; }
	/// <summary>
	/// Lists the active children among the first six, in the array's order. For example,
	/// "WasOneRole,MoreBtn" means exactly those two are on, and "" means none is.
	/// </summary>
	static string Hints() { return string.Join(",", Ui.Take(6).Where(n => UI(n).activeSelf)); }
	/// <summary>
	/// Frame marker fm is the GameObject named "marker" plus its number; marker3, for example, is
	/// card 102's A marker in collection 1.
	/// </summary>
	public static MyCommonTrable Marker(int fm) { return GameObject.Find("marker" + fm).GetComponent<MyCommonTrable>(); }
	/// <summary>
	/// The model shown for that marker, or null while none is loaded for it.
	/// </summary>
	public static GameObject Model(int fm) { return Marker(fm).UID.target; }
	/// <summary>
	/// Whether entry i of the model's Bx_Model is active. Form 0 shows with the A marker alone, and
	/// form 1 shows once the B marker joins.
	/// </summary>
	static bool Form(int fm, int i) { return Model(fm).GetComponent<PlayIdle>().Bx_Model[i].aniModel.activeSelf; }
	/// <summary>
	/// Whether the effect under Fx/name/Eff of the model is active; for example, Fx(0, "Attack")
	/// turns true once card 101's C marker is tracked.
	/// </summary>
	static bool Fx(int fm, string name) { return Model(fm).transform.Find("Fx/" + name + "/Eff").gameObject.activeSelf; }
	static void See(int fm, S status) { ARData.See(Marker(fm), status); }
	/// <summary>
	/// Reads markers 0 to 5 as "name style" pairs, in the same shape that Names builds.
	/// </summary>
	static string Markers() { return string.Join(",", Enumerable.Range(0, 6).Select(i => Marker(i).UID.Name + " " + Marker(i).UID.cardStyle)); }
	/// <summary>
	/// Expands each card into its three markers: Names("Model_101") gives "Model_101
	/// Card_A,Model_101 Card_B,Model_101 Card_C".
	/// </summary>
	static string Names(params string[] cards) { return string.Join(",", cards.SelectMany(n => "ABC".Select(c => n + " Card_" + c))); }

	// Opens the fight scene on collection 1; the markers are up and listening after two frames.
	public static void Open(Action before, params int[] active)
	{
		World.Begin(false);
		ARData.Collection1(active);
		// The hook runs after the catalogue is loaded and before the scene is built, so card
		// changes such as frame-marker codes are in place when the markers are created.
		before?.Invoke();
		Host.Build(Scene);
		ui = GameObject.Find("RealARUI");
		Host.Step();
		Host.Step();
	}

	[Fact]
	public void FightSceneShowsEachCardAndPlaysTheEffectsOfItsCompanions()
	{
		Open(null, 101, 102);
		Assert.Equal(Names("Model_101", "Model_102"), Markers());
		Assert.Equal("WasNoCard", Hints());
		string dir = GlobalManager.datapath + "CsInfo/1/android/";
		// Overwrites card 102's bundle with card 101's. Loading card 102 then meets a bundle named
		// for another card, refuses it and logs the warning.
		File.Copy(dir + "Model_101.unity3d", dir + "Model_102.unity3d", true);
		See(3, S.TRACKED);
		Assert.True(Host.RunUntil(() => World.Logged("请使用正版卡牌"), 2));
		Host.Step();
		// The refused card gets no model, and the no-card hint stays up.
		Assert.Null(Model(3));
		Assert.Equal("WasNoCard", Hints());

		// The marker is reported detected and then tracked, and the model appears within two
		// seconds.
		See(0, S.DETECTED);
		See(0, S.TRACKED);
		Assert.True(Host.RunUntil(() => Model(0) != null && Model(0).activeSelf, 2));
		Assert.Equal("Model_101(Clone)", Model(0).name);
		// Exactly one PlayIdle sits under marker 0, so the second status did not create the model
		// again.
		Assert.Single(Marker(0).GetComponentsInChildren<PlayIdle>(true));
		Assert.True(Host.RunUntil(() => Fx(0, "Open"), 1) && Form(0, 0));
		Assert.Equal("WasOneRole,MoreBtn", Hints());
		// Card 101's B marker switches the model to form 1 and shows no model of its own.
		See(1, S.TRACKED);
		Assert.True(Host.RunUntil(() => Form(0, 1), 2));
		Assert.False(Form(0, 0) || Model(1).activeSelf);
		See(1, S.NOT_FOUND);
		Assert.True(Host.RunUntil(() => Form(0, 0), 3));
		See(2, S.TRACKED);
		// Card 101's C marker starts the attack effect.
		Assert.True(Host.RunUntil(() => Fx(0, "Attack"), 2));
		See(0, S.NOT_FOUND);
		// With the A marker lost, the C marker still in view shows the model, while marker 0's
		// model hides.
		Assert.True(Host.RunUntil(() => Model(2).activeSelf, 3));
		Assert.False(Model(0).activeSelf);
		See(2, S.NOT_FOUND);
		Assert.True(Host.RunUntil(() => !Model(2).activeSelf, 3));
		Assert.Equal("WasNoCard", Hints());
	}

	[Fact]
	public void TwoCardsFacingEachOtherInFightModeDuelUntilTheyPart()
	{
		Open(null, 101, 102);
		GameObject fight = UI("Btn_Fight");
		// The first click turns fight mode on, shows btn_fight_1 and leaves FirstPK hidden. The
		// second click turns fight mode off and restores btn_fight_0.
		Host.Click(fight);
		Assert.False(UI("FirstPK").activeSelf);
		Assert.Equal("btn_fight_1", fight.GetComponentInChildren<UISprite>().spriteName);
		Host.Click(fight);
		Assert.Equal("btn_fight_0", fight.GetComponent<UIImageButton>().normalSprite);
		// With FirstPK forced on, a third click leaves it shown, and the markers are then set up
		// for the duel.
		UI("FirstPK").SetActive(true);
		Host.Click(fight);
		Assert.True(UI("FirstPK").activeSelf);

		// Marker 0 turns to face -x, since Euler(0, -90, 0) maps forward (0,0,1) to (-1,0,0).
		// Marker 3, three units along x, turns to face +x.
		Marker(0).transform.rotation = Quaternion.Euler(0, -90, 0);
		Marker(3).transform.rotation = Quaternion.Euler(0, 90, 0);
		Marker(3).transform.position = new Vector3(3, 0, 0.1f);
		See(0, S.TRACKED);
		See(3, S.TRACKED);
		Assert.True(Host.RunUntil(() => Model(0) != null && Model(3) != null && Model(3).activeSelf, 2));
		Host.Step();
		// At three units apart the two models stand without fighting, and the two-roles hint
		// shows.
		Assert.Equal("WasTwoRoles", Hints());

		// Moving marker 3 to one unit clears every hint and starts the duel. Within ten seconds
		// one model is shrunk to zero scale, and that loser's marker holds a BZ clone.
		Marker(3).transform.position = new Vector3(1, 0, 0.1f);
		Host.Step();
		Assert.Equal("", Hints());
		Assert.True(Host.RunUntil(() => Model(0).transform.localScale == Vector3.zero || Model(3).transform.localScale == Vector3.zero, 10));
		GameObject loser = Model(0).transform.localScale == Vector3.zero ? Model(0) : Model(3);
		Assert.NotNull(loser.transform.parent.Find("BZ(Clone)"));
		// Parting the markers restores the loser's scale to one, removes the BZ clone and brings
		// the two-roles hint back.
		Marker(3).transform.position = new Vector3(3, 0, 0.1f);
		Host.Step();
		Assert.Equal(Vector3.one, loser.transform.localScale);
		Assert.Null(loser.transform.parent.Find("BZ(Clone)"));
		Assert.Equal("WasTwoRoles", Hints());
	}

	[Fact]
	public void TooManyCardsHideEveryModelUntilOneGoes()
	{
		// Cards 103 and 104 with frame-marker codes too: twelve markers, 104 not active.
		Open(() => { XmlCards.GetCard(103).fmCode = 6; XmlCards.GetCard(104).fmCode = 9; }, 101, 102, 103);
		// Marker 9 is card 104's A marker, and card 104 is not active, so the activation panel
		// opens and no model loads.
		See(9, S.TRACKED);
		Host.Step();
		Assert.True(UI("ActivePanel").activeSelf);
		Assert.Null(Model(9));

		// Fight mode goes on, and then the A markers of the three active cards are tracked.
		Host.Click(UI("Btn_Fight"));
		foreach (int fm in new[] { 0, 3, 6 }) See(fm, S.TRACKED);
		// Waiting for TrableQueue to empty, plus one more frame, lets the hint settle on all three
		// cards.
		Assert.True(Host.RunUntil(() => GameGlobalDate.CardListA.Count == 3 && GameManager.TrableQueue.Count == 0, 2));
		Host.Step();
		Assert.Equal("WasMoreCard", Hints());
		// These are all nine markers of the three active cards. Above the limit every model hides,
		// and the more-cards hint stays.
		int[] all = { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
		foreach (int fm in all) See(fm, S.TRACKED);
		Assert.True(Host.RunUntil(() => GameGlobalDate.IsMoreCard() && GameManager.TrableQueue.Count == 0, 2));
		Host.Step();
		Assert.DoesNotContain(all, fm => Model(fm).activeSelf);
		Assert.Equal("WasMoreCard", Hints());
		// Dropping card 103's C marker brings the count back under the limit, and the three A
		// models show again.
		See(8, S.NOT_FOUND);
		Assert.True(Host.RunUntil(() => Model(0).activeSelf && Model(3).activeSelf && Model(6).activeSelf, 3));
	}

	[Fact]
	public void ACardLostBelowTheLimitBringsBackItsCompanionsModel()
	{
		// Over the limit with 103's B and C but not its A: losing the C shows the B again.
		Open(() => { XmlCards.GetCard(103).fmCode = 6; XmlCards.GetCard(104).fmCode = 9; }, 101, 102, 103, 104);
		// Every marker of the four cards is tracked except 6, which is card 103's A.
		foreach (int fm in new[] { 0, 1, 2, 3, 4, 5, 7, 8, 9 }) See(fm, S.TRACKED);
		Assert.True(Host.RunUntil(() => GameGlobalDate.IsMoreCard() && GameManager.TrableQueue.Count == 0, 2));
		Host.Step();
		// Above the limit, B marker 7 shows nothing.
		Assert.False(Model(7).activeSelf);
		See(8, S.NOT_FOUND);
		Assert.True(Host.RunUntil(() => Model(7).activeSelf, 3));
	}

	[Fact]
	public void LosingOneCharactersAttackCardLeavesTheOthersAttacking()
	{
		Open(null, 101, 102);
		foreach (int fm in new[] { 0, 2, 3, 5 }) See(fm, S.TRACKED);
		// Both cards' A and C markers are tracked, so each character attacks.
		Assert.True(Host.RunUntil(() => Model(0) != null && Model(3) != null && Fx(3, "Attack"), 2));
		See(2, S.NOT_FOUND);
		// After card 101's C marker is lost, card 102's attack effect keeps cycling: it turns off
		// and then on again, each within two seconds.
		Host.Run(1.2f);
		Assert.True(Host.RunUntil(() => !Fx(3, "Attack"), 2));
		Assert.True(Host.RunUntil(() => Fx(3, "Attack"), 2));
	}

	[Fact]
	public void InitFMTrablesCopiesItsShippedBundlesAndItsMarkersShowAndAnimateTheTwoCharacters()
	{
		// Runs first with a streaming-assets folder that does not exist and then with a null path.
		// The null case comes last, so the markers tested after the loop belong to the world where
		// the two shipped bundles were copied.
		foreach (string missing in new[] { World.Temp("none"), null })
		{
			World.Begin(false);
			Application.streamingAssetsPath = missing;
			// InitFMTrables is added to the fight scene as an object of its own.
			Host.Build(Scene + "\nInit InitFMTrables");
			ui = GameObject.Find("RealARUI");
			Host.Step();
			Host.Step();
			string cache = GlobalManager.datapath + "CsInfo/0/android/";
			// Collection 0's cache holds both bundles only after the null-path run, while the
			// nonexistent folder logs the missing-file message instead. Either way, the six
			// markers carry the two characters' names.
			Assert.Equal(missing == null, File.Exists(cache + "Classic_HotRod.unity3d") && File.Exists(cache + "Prime_SoundWave.unity3d"));
			Assert.Equal(missing != null, World.Logged("文件不存在"));
			Assert.Equal(Names("Classic_HotRod", "Prime_SoundWave"), Markers());
		}
		// Each character's A marker shows its model, which its own B and C markers transform and attack.
		See(0, S.TRACKED);
		Assert.True(Host.RunUntil(() => Model(0) != null && Model(0).activeSelf, 2));
		Assert.Equal("Classic_HotRod(Clone)", Model(0).name);
		See(1, S.TRACKED);
		Assert.True(Host.RunUntil(() => Form(0, 1), 2));
		See(0, S.NOT_FOUND);
		See(1, S.NOT_FOUND);
		// Losing both A and B hides the model and empties CardListB.
		Assert.True(Host.RunUntil(() => !Model(0).activeSelf && GameGlobalDate.CardListB.Count == 0, 3));
		See(3, S.TRACKED);
		Assert.True(Host.RunUntil(() => Model(3) != null && Model(3).activeSelf, 2));
		Assert.Equal("Prime_SoundWave(Clone)", Model(3).name);
		See(5, S.TRACKED);
		Assert.True(Host.RunUntil(() => Fx(3, "Attack"), 2));
		// These cards raised no activation panel.
		Assert.False(UI("ActivePanel").activeSelf);
	}
}
