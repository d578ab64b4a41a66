/*
 * Checks menu prefabs loaded from Resources and two scenes built from their text form. Menu images
 * and the update and quit dialogs either record opened URLs in Host.OpenedUrls or set Host.Quit.
 * On the AR screen, buttons move a card's movie to full screen and back and pause or resume it
 * with its sound. Other BtnEvent handlers slide a search panel, fill rating stars, hide, show or
 * destroy a window, and open a login window. Click steps the engine once after each tap, so
 * destroyed objects are gone before the asserts look for them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuMediaTests
{
	static GameObject Load(string path)
	{
		// Instantiate names each copy with a "(Clone)" suffix, and the paths passed to Click rely
		// on that suffix.
		return (GameObject)Object.Instantiate(Resources.Load("UIPrefabs/MainMenu/" + path));
	}

	static void Click(string path)
	{
		Host.Click(GameObject.Find(path));
		Host.Step();
	}

	[Fact]
	public void MenuImagesOpenTheirUrlsAndTheUpdateDialogsUpdateCloseOrQuit()
	{
		World.Begin(false);
		string[] urls = { "https://example.com/news", "https://example.com/app" };
		foreach (string url in urls)
		{
			GameObject img = Load("Menu_Img");
			// levelName holds the address that the image opens when clicked.
			img.GetComponent<BtnEvent>().levelName = url;
			Host.Click(img);
		}
		GameObject up = Load("UpdateApp");
		up.GetComponent<MenuUpdateApp>().updateAppUrl = "https://example.com/app.apk";
		Click("UpdateApp(Clone)/BtnUpdate");
		Assert.Equal(new[] { urls[0], urls[1], "https://example.com/app.apk" }, Host.OpenedUrls);
		Click("UpdateApp(Clone)/BtnClose");
		// Unity's == reports a destroyed object as null, which is how this checks that the dialog
		// was destroyed.
		Assert.True(up == null);
		Load("QuitApp");
		Click("QuitApp(Clone)/BtnCancel");
		Assert.Null(GameObject.Find("QuitApp(Clone)"));
		Assert.False(Host.Quit);
		// When UpdateAppBool is set, Close quits the app and leaves the dialog in place instead of
		// closing it.
		Load("UpdateApp").GetComponent<MenuUpdateApp>().UpdateAppBool = true;
		Click("UpdateApp(Clone)/BtnClose");
		Assert.True(Host.Quit);
		Assert.NotNull(GameObject.Find("UpdateApp(Clone)"));
		// Quit is cleared so that the next assert sees only the quit caused by the quit dialog.
		Host.Quit = false;
		Load("QuitApp");
		Click("QuitApp(Clone)/BtnQuit");
		Assert.True(Host.Quit);
	}

	/// <summary>
	/// All of ARMainUI's panels and buttons point at B, except the menu objects M1 and M2 and the
	/// scan object S. BtnFull and BtnPlay act on Card, while BtnNoMovie has no object set.
	/// </summary>
	const string ARScene = @"ARCamera
UI ARMainUI(MenuObject=M1|M2, ScanObject=S, TipsObject=B, ActionButton=B, FullSrceenButton=B, MoreButton=B, ShowSrceenPanel=B, MorePanel=B, TipsUsing=B, Btn_Pose=B, Btn_Locked=B, Btn_PauseMusic=B, Btn_ChangeUI=B, Btn_Photo=B, Btn_Picture=B) AudioSource
  M1
  M2
  S
  B
  BtnFull BtnEvent(opt_object=/Card) UIButtonMessage(functionName=FullScreenPlay)
  BtnPlay BtnEvent(opt_object=/Card) UIButtonMessage(functionName=PlayMovie)
  BtnNoMovie BtnEvent UIButtonMessage(functionName=FullScreenPlay)
Card
  MovieObject
    MovieTextureTest TestMobileTexture MobileMovieTexture AudioSource(clip=voice)
  MovieOffset
    PauseSprite";

	[Fact]
	public void MovieGoesFullScreenAndBackAndPausesAndResumes()
	{
		World.Begin(false);
		Host.Build(ARScene);
		GameObject.Find("ARCamera").transform.position = new Vector3(1, 2, 3);
		Transform movie = GameObject.Find("Card/MovieObject/MovieTextureTest").transform, pause = GameObject.Find("Card/MovieOffset/PauseSprite").transform;
		MobileMovieTexture m = movie.GetComponent<MobileMovieTexture>();
		movie.localPosition = new Vector3(0, 0, 5);
		Host.Step();
		Click("UI/BtnFull");
		Assert.True(GlobalManager.VideoPlayFullScreenMode && m.isPlaying);
		// In full screen the movie is placed 10 ahead of the camera: the camera at (1,2,3) gives
		// (1,2,13).
		Assert.Equal(new Vector3(1, 2, 13), movie.position);
		// The menu object M1 is hidden while in full screen, so Find no longer returns it.
		Assert.Null(GameObject.Find("UI/M1"));
		Click("UI/BtnFull");
		Assert.False(GlobalManager.VideoPlayFullScreenMode || m.isPlaying || m.audio.isPlaying);
		// Leaving full screen stops both picture and sound and puts the movie back at its old
		// local position (0,0,5).
		Assert.Equal(new Vector3(0, 0, 5), movie.localPosition);
		Click("UI/BtnFull");
		Assert.True(m.isPlaying && m.audio.isPlaying);
		Click("UI/BtnPlay");
		Assert.False(m.isPlaying || m.audio.isPlaying);
		// The pause sprite's z is 0 while the movie is paused and 10 while it plays.
		Assert.Equal(0f, pause.localPosition.z);
		Click("UI/BtnPlay");
		Assert.True(m.isPlaying && m.audio.isPlaying);
		Assert.Equal(10f, pause.localPosition.z);
		Click("UI/BtnNoMovie");
		// Tapping a button with no target object must not log an exception.
		Assert.False(World.Logged("Exception"));
	}

	[Fact]
	public void ButtonsSlideTheSearchPanelFillStarsShowHideCloseAndOpenTheLoginWindow()
	{
		World.Begin(false);
		Host.Build(@"Panel
Search
Win
Star1 UISprite
Star2 UISprite
Star3 UISprite
Star4 UISprite
Star5 UISprite
Btns
  Find BtnEvent(opt_object=/Search) UIButtonMessage(functionName=ShowSearchPanel) UIImageButton(normalSprite=find, pressedSprite=find_on)
    Sprite UISprite
  Hide BtnEvent(opt_object=/Win) UIButtonMessage(functionName=HideThis)
  Show BtnEvent(opt_object=/Win) UIButtonMessage(functionName=ShowThis)
  Close BtnEvent(opt_object=/Win) UIButtonMessage(functionName=CloseMe)
  Rate3 BtnEvent(number=3) UIButtonMessage(functionName=StarButton)
  Rate5 BtnEvent(number=5) UIButtonMessage(functionName=StarButton)
  Login BtnEvent UIButtonMessage(functionName=TipLoginWindow)");
		Transform search = GameObject.Find("Search").transform;
		UISprite sprite = GameObject.Find("Btns/Find/Sprite").GetComponent<UISprite>();
		// The panel starts 130 below its open place. The first tap slides it to y 0 within 0.5 s
		// and shows the pressed sprite, and the second tap slides it back within 0.8 s.
		search.localPosition = new Vector3(0, -130, 0);
		Click("Btns/Find");
		Host.Run(0.5f, 0.02f);
		Assert.Equal(0f, search.localPosition.y);
		Assert.Equal("find_on", sprite.spriteName);
		Click("Btns/Find");
		Host.Run(0.8f, 0.02f);
		Assert.Equal(-130f, search.localPosition.y);
		Assert.Equal("find", sprite.spriteName);
		Click("Btns/Rate5");
		Click("Btns/Rate3");
		// The later tap wins: rating 3 after rating 5 leaves stars 1 to 3 filled and sets
		// starNumber to 3.
		Assert.Equal("star|star|star|nostar|nostar", string.Join("|", new[] { 1, 2, 3, 4, 5 }.Select(i => GameObject.Find("Star" + i).GetComponent<UISprite>().spriteName)));
		Assert.Equal(3, BtnEvent.starNumber);
		GameObject win = GameObject.Find("Win");
		Click("Btns/Hide");
		Assert.False(win.activeSelf);
		Click("Btns/Show");
		Assert.True(win.activeSelf);
		Click("Btns/Close");
		Assert.True(win == null);
		Click("Btns/Login");
		// The login window is created under Panel.
		Assert.Equal("Panel", GameObject.Find("LoginWindow(Clone)").transform.parent.name);
	}
}
