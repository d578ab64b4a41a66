/*
 * Checks the free AR screen. Each case seeds cards and the FreeAR.xml list through XmlCards,
 * builds the scene from its text form with Host.Build and steps the engine. It then checks which
 * cards the grid lists and in what order, which model a tap puts under Show, where the camera and
 * model sit, and when the list panel goes away. The three helpers read the grid's rows, the model
 * shown under Show, and the ids of FreeAR.xml in file order.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class FreeARTests
{
	// The free AR scene as the engine loads it: the camera, the card list panel and the model holder.
	public const string Scene = "ARCamera QCARBehaviour CtrlMove\nLeft HideFreeAR\n  Grid UIGrid LoadingARpic(showObject=/Show, tipsBtn=/Tips)\nShow LoadARfree(ModelPanel=/Left)\nTips -";

	static LoadARfree[] Rows() { return GameObject.Find("Grid").GetComponentsInChildren<LoadARfree>(); }
	static PlayIdle Shown() { return GameObject.Find("Show").GetComponentInChildren<PlayIdle>(); }
	/// <summary>
	/// Joins the id attribute of each top-level element of FreeAR.xml with commas, keeping file
	/// order.
	/// </summary>
	static string FreeAR() { return string.Join(",", System.Xml.Linq.XElement.Load(GlobalManager.datapath + "FreeAR.xml").Elements().Select(e => (string)e.Attribute("id"))); }

	[Fact]
	public void FreeARListsTheNewestActiveCardsAndLoadsTheTappedModel()
	{
		World.Begin(false);
		ARData.Collection1(101, 102, 103);
		int order = 0;
		// Adding 101 a second time, at order 4, moves it rather than duplicating it: the list goes
		// from 101,102,103,104 to 102,103,104,101.
		foreach (int id in new[] { 101, 102, 103, 104, 101 }) XmlCards.AddFreeAR(id, order++);
		Assert.Equal("102,103,104,101", FreeAR());
		Host.Build(Scene);
		Host.Run(0.5f);
		// Rows run from the highest order down: 101 (4), 103 (2), 102 (1). Card 104 is skipped
		// because Collection1 only set up 101 to 103.
		Assert.Equal(new[] { "Model_101", "Model_103", "Model_102" }, Rows().Select(r => r.ModelName));
		Assert.Equal(new[] { "card_logo_1.jpg", "card_logo_3.jpg", "card_logo_2.jpg" }, Rows().Select(r => r.transform.Find("Img").GetComponent<UITexture>().mainTexture.name));
		Assert.True(File.Exists(GlobalManager.datapath + "arType/card_logo_3.jpg"));
		Assert.True(GameObject.Find("Tips") != null && GlobalManager.FirstPlay && CtrlMove.flagChange && CtrlMove.flagMove && CtrlMove.flagRotation);

		// The second tap comes while Model_103 is still loading. It leaves Model_103 as the only
		// model shown, as the later Single assert confirms.
		Host.Click(Rows()[1].gameObject);
		Host.Click(Rows()[2].gameObject);
		Assert.True(Host.RunUntil(() => Shown() != null, 1));
		Assert.Equal("Model_103(Clone)", Shown().name);
		// The camera jumps to x 1000 at first and is back at zero 0.2 s later. Show sits 3 ahead
		// of the camera, and the model sits 1 below Show.
		Assert.Equal(new Vector3(1000, 0, 0), GameObject.Find("ARCamera").transform.localPosition);
		Assert.Equal(new Vector3(0, 0, 3), GameObject.Find("Show").transform.localPosition);
		Assert.Equal(new Vector3(0, -1, 0), Shown().transform.localPosition);
		Assert.Same(Shown().transform, GameObject.Find("ARCamera").GetComponent<CtrlMove>().ToysObj);
		Host.Run(0.2f);
		Assert.Equal(Vector3.zero, GameObject.Find("ARCamera").transform.localPosition);
		Assert.NotNull(GameObject.Find("Grid"));
		// The grid is still there at 0.2 s but gone one second later.
		Host.Run(1);
		Assert.Null(GameObject.Find("Grid"));
		Assert.Single(GameObject.Find("Show").GetComponentsInChildren<PlayIdle>());
	}

	[Fact]
	public void FreeARShowsTenAndSkipsAMissingPreviewAndAWrongBundle()
	{
		World.Begin(false);
		ARData.Collection1(101);
		// With HelloPlayer already at 2, FirstPlay stays false.
		PlayerPrefs.SetInt("HelloPlayer", 2);
		XmlCards.AddFreeAR(201, 0);
		for (int id = 105; id <= 115; id++)
		{
			XmlCards.cardsList.Add(new CardObj { cardid = id, modelName = "Model_" + id, activeBool = true });
			XmlCards.AddFreeAR(id, id);
		}
		// Model_115 is given Model_101's bundle, so tapping it logs "请使用正版卡牌" and shows nothing.
		File.Copy(GlobalManager.datapath + "CsInfo/1/android/Model_101.unity3d", GlobalManager.datapath + "CsInfo/1/android/Model_115.unity3d");
		Host.Build(Scene);
		Host.Run(1.5f);
		// Only ten rows are listed, 115 down to 106. Card 105 is left out, and 201 never appears
		// because it has no card in cardsList.
		Assert.Equal(Enumerable.Range(106, 10).Reverse().Select(id => "Model_" + id), Rows().Select(r => r.ModelName));
		Assert.True(World.Logged("文件出错"));
		Assert.False(GlobalManager.FirstPlay);

		Host.Click(Rows()[0].gameObject);
		Assert.True(Host.RunUntil(() => World.Logged("请使用正版卡牌"), 1));
		Host.Run(1.5f);
		Assert.Null(Shown());
		Assert.NotNull(GameObject.Find("Grid"));
		Assert.False(LoadARfree.ShowModeling);
		// Model_114 has no bundle: the load ends and the next one runs.
		Host.Click(Rows()[1].gameObject);
		// One engine step is enough for ShowModeling to drop back to false.
		Host.Step();
		Assert.False(LoadARfree.ShowModeling);

		// Afterwards only 201 remains in FreeAR.xml, so the eleven entries for 105 to 115 are
		// gone.
		XmlCards.DelFreeAR(1);
		Assert.Equal("201", FreeAR());
	}
}
