// The start: does the engine host's part (first scene, frames, scene loads) and prints the log.
// Usage: Example <data folder (persistentDataPath)> [engine seconds, default 40]
using System;
using UnityEngine;

static class Program
{
	// First scene: the kept game object (socket, message pump) and the logo that loads Menu.
	const string FirstScene = @"
Main DontDestroy Game HandleMessage
UILogo Logo(ShowDelay=3)";

	// Menu scene: the main menu and its sliding image grid (the grid's parent holds the clip panel).
	const string MenuScene = @"
UIMenu UIMainMenu(UGridObject=Panel/Grid)
  Panel UIPanel
    Grid UIGrid(cellWidth=720) LoadMenuUIGrid";

	static void Main(string[] args)
	{
		Host.Reset(args[0]);
		Host.SceneBuilder = name =>
		{
			if (name == "Menu") Host.Build(MenuScene);
			else Debug.Log("No scene " + name + " in this example");
		};
		Host.Build(FirstScene);
		Host.RunUntil(() => Host.Quit, args.Length > 1 ? float.Parse(args[1]) : 40f);
		Debug.Log("Stopped at " + Time.time + " s in scene " + Application.loadedLevelName);
		GameObject grid = GameObject.Find("UIMenu/Panel/Grid");
		if (grid != null)
			foreach (Transform item in grid.transform)
			{
				Texture tex = item.Find("Img").GetComponent<UITexture>().mainTexture;
				Debug.Log("Menu image " + item.GetComponent<BtnEvent>().levelName + ": " + (tex == null ? "none" : tex.width + "x" + tex.height));
			}
	}
}
