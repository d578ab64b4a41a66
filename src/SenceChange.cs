/*
 * Loads the scene named by the chosen member's text, so member names must equal scene names.
 */
using UnityEngine;

//切换场景
public class SenceChange : MonoBehaviour {
	public enum LevelName { Menu, ARScene, ARCard, MyBook, FreeAR }

	//要进入的场景
	public LevelName levelName;

	//当前场景名
	public static string SceneName {
		get { return Application.loadedLevelName; }
	}

	public void ChangeSence(){
		Application.LoadLevel(levelName.ToString());
	}
}
