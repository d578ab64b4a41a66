/*
 * Checks the BtnAR controls in the AR fight scene and the free AR scene: lock and play, the
 * landscape turn, the camera switch and the animation buttons. Load installs Host.SceneBuilder
 * only for its one LoadLevel call, building the given scene plus a Controls block whose buttons
 * each send BtnAR the message they are named after. The fight test reuses ARFightTests' scene, UI
 * lookup, markers and models; the free AR test reuses FreeARTests' scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using S = TrackableBehaviour.Status;

public class BtnARTests
{
	// The AR control buttons (each named after the BtnAR call it sends), the art, a landscape-turned picture and the free AR menu.
	static string Controls(string model)
	{
		// modelObj is passed through as given: "Shot" in the fight scene, "/Show" in free AR. For
		// example "AniPlay" becomes "AniPlay UIButtonMessage(target=., functionName=AniPlay)".
		return "Controls BtnAR(modelObj=" + model + ")\n  Shot -\n  " + string.Join("\n  ", new[] { "LockOrPlay", "ChangeUI", "SetCamera", "AniPlay", "AniPose", "AniPlayOpening" }
			.Select(f => f + " UIButtonMessage(target=., functionName=" + f + ")")) + "\nArtObject\nPic #HengPing\nAnchorMenu UIAnchor(side=Left)\n  Btn_5MoreBtn";
	}
	static void Click(string f) { Host.Click(GameObject.Find("Controls/" + f)); }
	/// <summary>
	/// Z rotation in degrees, 0 to 360, so a quarter turn back reads 270.
	/// </summary>
	static float ArtZ() { return GameObject.Find("ArtObject").transform.localRotation.eulerAngles.z; }
	/// <summary>
	/// Checks the clip on the first Bx_Model entry of the model's PlayIdle.
	/// </summary>
	static bool Playing(GameObject model, string clip) { return model.GetComponent<PlayIdle>().Bx_Model[0].aniModel.animation.IsPlaying(clip); }

	static void Load(string level, string scene)
	{
		Host.SceneBuilder = name => Host.Build(scene);
		Application.LoadLevel(level);
		// Cleared so later level loads in the same world build nothing extra.
		Host.SceneBuilder = null;
	}

	[Fact]
	public void LockPausesTheFightSceneAndPlayAndPoseAnimateTheTrackedModels()
	{
		World.Begin(false);
		ARData.Collection1(101, 102);
		Load("ARScene", ARFightTests.Scene + "\n" + Controls("Shot"));
		// Sets the shared ui field before ARFightTests.UI is called.
		ARFightTests.ui = GameObject.Find("RealARUI");
		Host.Run(0.2f);
		UIImageButton lockBtn = ARFightTests.UI("Btn_Locked").GetComponent<UIImageButton>();
		// Locking sets PauseAR, keeps Shot and swaps the lock button to the play sprite.
		Click("LockOrPlay");
		Assert.True(GlobalManager.PauseAR && GameObject.Find("Controls/Shot") != null);
		Assert.Equal("btn_play_0", lockBtn.normalSprite);
		Assert.Null(GameObject.Find("RealARUI/WasNoCard"));
		// A marker found while paused: after 3.1 s Shot is gone but the model stays hidden.
		ARData.See(ARFightTests.Marker(0), S.TRACKED);
		Host.Run(3.1f);
		Assert.Null(GameObject.Find("Controls/Shot"));
		Assert.False(ARFightTests.Model(0).activeSelf);
		// Unlocking restores the lock sprite and must show the tracked model within a second.
		Click("LockOrPlay");
		Assert.False(GlobalManager.PauseAR);
		Assert.Equal("btn_lock_0", lockBtn.normalSprite);
		Assert.True(Host.RunUntil(() => ARFightTests.Model(0).activeSelf, 1));

		Click("AniPlay");
		Assert.True(Playing(ARFightTests.Model(0), "ACT2"));
		Click("AniPose");
		Assert.True(Playing(ARFightTests.Model(0), "ACT1"));
		// Angles are compared rounded to one decimal place; two presses bring Pic and the art back
		// to 0.
		Click("ChangeUI");
		Assert.Equal(270, GameObject.Find("Pic").transform.localRotation.eulerAngles.z, 1);
		Assert.True(BtnAR.UIHengPing);
		Click("ChangeUI");
		Assert.Equal(0, GameObject.Find("Pic").transform.localRotation.eulerAngles.z, 1);
		Assert.Equal(0, ArtZ(), 1);
	}

	[Fact]
	public void FreeARTurnsTheArtAndMenuAndAnimatesTheShownModel()
	{
		World.Begin(false);
		ARData.Collection1(101);
		// Card 101 goes into the free AR list so the grid has a LoadARfree entry to click.
		XmlCards.AddFreeAR(101, 0);
		Load("FreeAR", FreeARTests.Scene + "\n" + Controls("/Show"));
		Host.Step();
		// Pressed before any model is shown, these must not log an exception.
		Click("AniPlayOpening");
		Click("AniPlay");
		Assert.False(World.Logged("Exception"));
		// Here ChangeUI also turns the art, moves Btn_5MoreBtn from -80 to 200 and anchors the
		// menu at the top; a second press undoes all three.
		Click("ChangeUI");
		Assert.Equal(270, ArtZ(), 1);
		Assert.Equal(270, GameObject.Find("Pic").transform.localRotation.eulerAngles.z, 1);
		Assert.Equal(200, GameObject.Find("Btn_5MoreBtn").transform.localPosition.x);
		Assert.Equal(UIAnchor.Side.Top, GameObject.Find("AnchorMenu").GetComponent<UIAnchor>().side);
		Click("ChangeUI");
		Assert.Equal(0, ArtZ(), 1);
		Assert.Equal(-80, GameObject.Find("Btn_5MoreBtn").transform.localPosition.x);
		Assert.Equal(UIAnchor.Side.Left, GameObject.Find("AnchorMenu").GetComponent<UIAnchor>().side);
		// Front camera turns the art to 180; pressing again returns it to 0.
		Click("SetCamera");
		Assert.True(BtnAR.CAMERA_FRONT);
		Assert.Equal(180, ArtZ(), 1);
		Click("SetCamera");
		Assert.Equal(0, ArtZ(), 1);

		Host.Click(GameObject.Find("Grid").GetComponentInChildren<LoadARfree>().gameObject);
		// Waits up to a second for the loaded model under Show.
		Assert.True(Host.RunUntil(() => GameObject.Find("Show").GetComponentInChildren<PlayIdle>() != null, 1));
		GameObject model = GameObject.Find("Show").GetComponentInChildren<PlayIdle>().gameObject;
		Click("AniPose");
		Assert.True(Playing(model, "ACT1"));
		Click("AniPlay");
		Assert.True(Playing(model, "ACT2"));
		Click("AniPlayOpening");
		Assert.True(Playing(model, "opening"));
	}
}
