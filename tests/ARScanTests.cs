/*
 * Sets up the AR jobs' data and tests the scan scene, where each card's trackable holds a
 * ResetImageTartet and a model loaded from its bundle. ARData.Collection1 copies collection 1's
 * downloaded files into the data folder and marks cards active, and ARData.See stands in for the
 * tracker by setting a status. ARScanTests.Open builds the camera scene on that data and steps
 * once. The tests then check models following the tracked status, a frame marker outranking an
 * image target, the mute button, the bundle checks and the combined model of a CheckLogic pair.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using S = TrackableBehaviour.Status;

// The AR jobs' data: the catalogues and collection 1's files (logos, music, model bundles) in the data
// folder as a download leaves them, the collection open and the given cards active.
public static class ARData
{
	public static void Collection1(params int[] active)
	{
		World.Catalogues();
		XmlCards.LoadXml();
		string from = Path.Combine(World.DataRoot, "android", "CsInfo", "1");
		foreach (string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
		{
			// Keeps each file's path relative to the source under CsInfo/1, creates its folders
			// first and overwrites whatever an earlier test left there.
			string to = GlobalManager.datapath + "CsInfo/1/" + Path.GetRelativePath(from, f);
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to, true);
		}
		// Opens collection 1 and marks the given card ids active; cards not given keep whatever
		// state LoadXml gave them.
		GlobalManager.curItemID = 1;
		foreach (int id in active) XmlCards.GetCard(id).activeBool = true;
	}

	/// <summary>
	/// Sets the status on the target's trackable, which reports to its handlers only when the
	/// status changes.
	/// </summary>
	public static void See(Component target, S status) { target.GetComponent<TrackableBehaviour>().SetStatus(status); }
}

public class ARScanTests
{
	/// <summary>
	/// Every name becomes both a child of the camera and an ARMainUI field of the same name, and
	/// MenuObject points at Btn_Pose as well.
	/// </summary>
	static readonly string[] Ui = { "ScanObject", "TipsObject", "ActionButton", "FullSrceenButton", "MoreButton", "ShowSrceenPanel", "MorePanel",
		"TipsUsing", "Btn_Pose", "Btn_Locked", "Btn_ChangeUI", "Btn_Photo", "Btn_Picture", "Btn_PauseMusic" };
	// The scan scene's camera and its UI as the engine loads it; the last child is the mute button.
	public static readonly string Scene = "ARCamera AudioSource QCARBehaviour ARMainUI(MenuObject=Btn_Pose, " + string.Join(", ", Ui.Select(x => x + "=" + x))
		+ ")\n  " + string.Join("\n  ", Ui) + " UIImageButton UIButtonMessage(target=., functionName=PauseOrPlayMusic)";

	static GameObject cam;
	/// <summary>
	/// Finds a UI child of the camera that Open built.
	/// </summary>
	static GameObject UI(string name) { return cam.transform.Find(name).gameObject; }
	/// <summary>
	/// The trackable whose objectID is id; First throws when no such target is in the scene.
	/// </summary>
	public static ResetImageTartet Target(int id) { return ((ResetImageTartet[])Object.FindObjectsOfType(typeof(ResetImageTartet))).First(t => t.objectID == id); }
	/// <summary>
	/// The model under that target, found even while inactive. It is null before its bundle loads
	/// and after it is unloaded.
	/// </summary>
	public static PlayIdle Model(int id) { return Target(id).GetComponentInChildren<PlayIdle>(true); }
	/// <summary>
	/// Judges visibility by enabled renderers, not by active objects, so a hidden model can still
	/// exist.
	/// </summary>
	public static bool Shown(int id) { return Target(id).GetComponentsInChildren<Renderer>(true).Any(r => r.enabled); }

	public static void Open(params int[] active)
	{
		World.Begin(false);
		ARData.Collection1(active);
		// Host.Build returns the ARCamera root, which UI looks under.
		cam = Host.Build(Scene);
		Host.Step();
	}

	[Fact]
	public void ScanShowsTheModelsOfFoundActiveCardsAndHidesThemWhenLost()
	{
		Open(101, 103);
		// Cards 101 and 102 are tracked by frame markers and 103 and 104 by image targets, in
		// objectID order.
		Assert.Equal(new[] { "MarkerBehaviour", "MarkerBehaviour", "ImageTargetBehaviour", "ImageTargetBehaviour" },
			Object.FindObjectsOfType(typeof(ResetImageTartet)).Cast<ResetImageTartet>().OrderBy(t => t.objectID).Select(t => t.GetComponent<TrackableBehaviour>().GetType().Name));
		// Music plays from the start, and each click on the mute button toggles it and swaps the
		// sprite.
		Assert.True(cam.audio.isPlaying);
		Assert.False(UI("ActionButton").activeSelf);
		Host.Click(UI("Btn_PauseMusic"));
		Assert.False(cam.audio.isPlaying);
		Assert.Equal("jingyin-sk", UI("Btn_PauseMusic").GetComponent<UIImageButton>().normalSprite);
		Host.Click(UI("Btn_PauseMusic"));
		Assert.True(cam.audio.isPlaying);
		Assert.Equal("shengyin-sk", UI("Btn_PauseMusic").GetComponent<UIImageButton>().normalSprite);

		// The tracker's first report: nothing in view; the scan hint blinks.
		foreach (ResetImageTartet t in Object.FindObjectsOfType(typeof(ResetImageTartet))) ARData.See(t, S.NOT_FOUND);
		// Samples ScanObject over six frames; seeing it both on and off shows that it blinks.
		bool[] blink = Enumerable.Range(0, 6).Select(i => { Host.Step(); return UI("ScanObject").activeSelf; }).ToArray();
		Assert.Contains(true, blink);
		Assert.Contains(false, blink);

		ARData.See(Target(103), S.TRACKED);
		Assert.True(Host.RunUntil(() => Model(103) != null, 2));
		Assert.Equal("Model_103(Clone)", Model(103).name);
		Assert.True(Shown(103) && UI("ActionButton").activeSelf && UI("Btn_Locked").activeSelf && UI("Btn_Pose").activeSelf);
		// A second after a card is found, the scan hint is gone.
		Host.Run(1);
		Assert.False(UI("ScanObject").activeSelf);

		// A frame marker hides the image-target model, and the image target is ignored while it is found.
		ARData.See(Target(101), S.TRACKED);
		Assert.True(Host.RunUntil(() => Model(101) != null, 2));
		Assert.True(Shown(101));
		Assert.False(Shown(103));
		ARData.See(Target(103), S.NOT_FOUND);
		ARData.See(Target(103), S.TRACKED);
		Host.Step();
		Assert.False(Shown(103));

		// Losing the marker hides its model at once but keeps it loaded. The model is still there
		// 29 seconds later and is unloaded by 30.5 seconds.
		ARData.See(Target(101), S.NOT_FOUND);
		Assert.False(Shown(101));
		Assert.False(UI("ActionButton").activeSelf);
		Host.Run(29);
		Assert.NotNull(Model(101));
		Host.Run(1.5f);
		Assert.Null(Model(101));
	}

	[Fact]
	public void ScanRefusesABundleNamedForAnotherCardAndTipsAnInactiveCard()
	{
		Open(102);
		string dir = GlobalManager.datapath + "CsInfo/1/android/";
		// Card 102's bundle is overwritten with card 101's, so it is refused with the logged
		// message and gets no model. No tip shows, since card 102 is active.
		File.Copy(dir + "Model_101.unity3d", dir + "Model_102.unity3d", true);
		ARData.See(Target(102), S.TRACKED);
		Assert.True(Host.RunUntil(() => World.Logged("请使用正版卡牌"), 2));
		Host.Step();
		Assert.Null(Model(102));
		Assert.False(UI("TipsObject").activeSelf);
		ARData.See(Target(102), S.NOT_FOUND);
		// Card 104 is not active: merely detecting it raises the tip and loads nothing.
		ARData.See(Target(104), S.DETECTED);
		Host.Step();
		Assert.True(UI("TipsObject").activeSelf);
		Assert.Null(Model(104));
	}

	[Fact]
	public void CheckLogicShowsTheCombinedModelWhileItsTwoCardsLieSideBySide()
	{
		// Each of the four CheckLogic variants must pass the same scenario, each on a fresh world.
		foreach (string logic in new[] { "CheckLogic1", "CheckLogic2", "CheckLogic3", "CheckLogic4" })
		{
			Open(103, 104);
			// A tagged card whose number is part of a listed one stays out of the pair.
			XmlCards.cardsList.Add(new CardObj { cardid = 10 });
			Host.Build("Card10 #Model ImageTargetBehaviour ResetImageTartet(objectID=10)");
			// The combined object watches cards 103 and 104, and its Mesh child's renderer is what
			// shows the combined model.
			GameObject both = Host.Build("Both " + logic + "(CardNoList=\"103,104\")\n  Mesh MeshRenderer");
			Renderer combined = both.GetComponentInChildren<Renderer>();
			Host.Step();
			Assert.False(combined.enabled);
			ARData.See(Target(103), S.TRACKED);
			ARData.See(Target(104), S.TRACKED);
			Assert.True(Host.RunUntil(() => Model(103) != null && Model(104) != null, 2));
			// With target 103 left where it was built, target 104 at local (2,0,0) with no
			// rotation counts as lying beside it, and at (4,0,0) it does not.
			Transform t104 = Target(104).transform;
			t104.localPosition = new Vector3(2, 0, 0);
			t104.localRotation = Quaternion.identity;
			Host.Run(0.5f);
			// Within half a second of pairing, the combined model shows, both single models hide,
			// and the combined object takes card 103's local position.
			Assert.True(combined.enabled, logic);
			Assert.False(Shown(103) || Shown(104));
			Assert.Equal(Target(103).transform.localPosition, both.transform.localPosition);

			// Parting the cards hides the combined model within one frame and shows the single
			// models again.
			t104.localPosition = new Vector3(4, 0, 0);
			Host.Step();
			Assert.False(combined.enabled);
			Assert.True(Shown(103) && Shown(104));
			// Passing the check for one frame only leaves the single models.
			t104.localPosition = new Vector3(2, 0, 0);
			Host.Step();
			t104.localPosition = new Vector3(4, 0, 0);
			Host.Run(0.5f);
			Assert.False(combined.enabled);
			Assert.True(Shown(103) && Shown(104));
			t104.localPosition = new Vector3(2, 0, 0);
			Host.Run(0.5f);
			// Losing card 104 while paired ends the combined model and leaves only card 103's
			// model shown.
			ARData.See(Target(104), S.NOT_FOUND);
			Host.Step();
			Assert.False(combined.enabled);
			Assert.True(Shown(103) && !Shown(104));
		}
	}
}
