/*
 * Covers small viewers and debug scripts driven by OnGUI buttons and timers: Advanced360 stepping
 * through frames cut from one file, AnimotorOpt cycling clips, PlayTexture playing textures from
 * bundles with pause, testLocal logging the location service, TestDeviceId, and timeComeShow's
 * hide timer and broadcast. Press clicks a GUI button by label and steps 50 ms so its effect can
 * be read. Each test starts from World.Begin.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DebugViewerTests
{
	static void Press(string label)
	{
		Host.PressGui(label);
		Host.Step(0.05f);
	}

	[Fact]
	public void Advanced360StepsThroughDodoDatByTheLengthsInDodoTxt()
	{
		string data = World.Begin(false);
		// Three PNGs of widths 2, 3 and 4; dodo.txt lists their byte lengths comma-separated and
		// dodo.dat holds them back to back.
		byte[][] pics = { new Texture2D(2, 2).EncodeToPNG(), new Texture2D(3, 3).EncodeToPNG(), new Texture2D(4, 4).EncodeToPNG() };
		File.WriteAllText(data + "/dodo.txt", string.Join(",", pics.Select(p => p.Length)));
		File.WriteAllBytes(data + "/dodo.dat", pics.SelectMany(p => p).ToArray());
		Renderer r = Host.Build("Viewer MeshRenderer Advanced360").GetComponent<Renderer>();
		// The trailing space in "last " is part of the label pressed.
		string[] labels = { "next", "next", "next", "next", "next", "next", "last ", "last " };
		int[] widths = labels.Select(l => { Press(l); return r.material.mainTexture.width; }).ToArray();
		// past the last frame a press shows nothing and the next starts again at the first
		Assert.Equal(new[] { 2, 3, 4, 4, 2, 3, 3, 2 }, widths);
		Texture shown = r.material.mainTexture;
		Press("next");
		// Unity's == reports a destroyed texture as null, so the texture shown before the press
		// must be destroyed by it.
		Assert.True(shown == null);
	}

	[Fact]
	public void AnimotorOptPlaysTheNamedClipsInTurn()
	{
		World.Begin(false);
		// Clip names joined by "|"; each play moves to the next and wraps from hit to idle, and
		// onclick plays idle.
		Animation a = Host.Build("Model AnimotorOpt(actionname=idle|run|hit)\n  Body Animation(clips=idle|run|hit)").GetComponentInChildren<Animation>();
		foreach (string clip in new[] { "idle", "run", "hit", "idle" })
		{
			Press("play");
			Assert.True(a.IsPlaying(clip), clip);
		}
		Press("onclick");
		Assert.True(a.IsPlaying("idle"));
	}

	[Fact]
	public void PlayTexturePlaysTheBundlesOfPlayTexture1AndPauses()
	{
		string dir = World.Begin(false) + "/PlayTexture/1";
		Directory.CreateDirectory(dir);
		// g1 holds textures a and b, g2 holds c.
		File.WriteAllText(dir + "/g1.unity3d", "Src TextureSource(myTexture=a|b)");
		File.WriteAllText(dir + "/g2.unity3d", "Src TextureSource(myTexture=c)");
		Material m = Host.Build("Film MeshRenderer PlayTexture").GetComponent<MeshRenderer>().material;
		Host.Run(0.2f);
		Press("click PlayA");
		List<string> shown = new List<string>();
		foreach (string l in new[] { "pause", "", "", "pause", "play", "", "", "", "", "" })
		{
			Press(l);
			shown.Add(m.mainTexture.name);
		}
		// File listing order is not guaranteed sorted, so the expected order is computed from it.
		string[] order = new DirectoryInfo(dir).GetFiles().SelectMany(f => f.Name == "g1.unity3d" ? new[] { "a", "b" } : new[] { "c" }).ToArray();
		// paused after the first frame; "pause" then reads "play", so a second press does nothing
		Assert.Equal(Enumerable.Repeat(order[0], 5), shown.Take(5));
		// Over the ten presses every texture appears, in file order.
		Assert.Equal(order, shown.Distinct());
	}

	[Fact]
	public void TestLocalLogsTheLocationServiceAndTestDeviceIdShowsTheId()
	{
		World.Begin(false);
		// A fixed last location; the service is stopped after 3 s and the log must end with "end,"
		// 2.5 s later.
		Input.location.lastData = new LocationInfo { latitude = 31.5f, longitude = 121.25f };
		GameObject gps = Host.Build("Gps testLocal(debuglabel=Label)\n  Label TextMesh\nDevice TestDeviceId(debugDeviceID=.) UILabel");
		Host.Run(3f);
		Input.location.Stop();
		Host.Run(2.5f);
		TextMesh t = gps.GetComponentInChildren<TextMesh>();
		Assert.Equal("last = 31.5,121.25,\nstatus = Running,\nend,\n", t.text);
		Assert.Equal(SystemInfo.deviceUniqueIdentifier, GameObject.Find("Device").GetComponent<UILabel>().text);
		World.Begin(false);
		// With location disabled by the user, the log must show the failure lines instead.
		Input.location.isEnabledByUser = false;
		Host.Build("Gps testLocal(debuglabel=Label)\n  Label TextMesh");
		Host.Run(1f);
		Assert.Equal("last = 0,0,\nGPS not available,\nstatus = Failed,\nFailed.,\nend,\n", ((TextMesh)Object.FindObjectsOfType(typeof(TextMesh))[0]).text);
	}

	[Fact]
	public void TimeComeShowHidesAfterTwoAndAHalfSecondsAndBroadcastsRotationModel()
	{
		World.Begin(false);
		int heard = 0;
		// Counts RotationModel broadcasts.
		Callback h = () => heard++;
		Messenger.AddListener("RotationModel", h);
		GameObject ui = Host.Build("Hint timeComeShow");
		// Still shown at 2.3 s, hidden by 2.6 s; reactivating restarts the timer, so two cycles
		// give two broadcasts.
		Host.Run(2.3f);
		Assert.True(ui.activeSelf);
		Host.Run(0.3f);
		Assert.False(ui.activeSelf);
		ui.SetActive(true);
		Host.Run(2.7f);
		Assert.Equal(2, heard);
		Messenger.RemoveListener("RotationModel", h);
		// Without the listener the object still hides, and the broadcast with no listener is
		// logged.
		ui.SetActive(true);
		Host.Run(2.7f);
		Assert.False(ui.activeSelf);
		Assert.True(World.Logged("RotationModel broadcast with no listener"));
	}
}
