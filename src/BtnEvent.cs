/*
 * Button handlers that act on the object in opt_object: hide or show it, open levelName as a URL,
 * toggle full-screen or play/pause of the movie under its "MovieObject/MovieTextureTest" child,
 * slide it as a search panel, spawn a login window, destroy it, or set a star rating. The fields
 * number and levelName are reused as state. The panel slide keeps its current y in number and its
 * direction in levelName, which BtnUpdate reads after 0.1 s to pick the button sprite. StarButton
 * uses number as the rating and stores it in the shared starNumber.
 */
using UnityEngine;

public class BtnEvent : MonoBehaviour
{
    public GameObject opt_object;
    /// <summary>
    /// Static, so every instance sees the rating last chosen by any StarButton call.
    /// </summary>
    public static int starNumber = 5;

    public int number;

    /// <summary>
    /// Holds the URL for OpenUrl, but ShowSearchPanel overwrites it with "show" or "hide".
    /// </summary>
    public string levelName = string.Empty;

    private void HideThis()
    {
        Debug.Log("sdd");
        opt_object.SetActive(false);
    }
    private void ShowThis()
    {
        opt_object.SetActive(true);
    }

    private void OpenUrl()
    {
        Application.OpenURL(levelName);
    }

    //切换全屏播放
    private void FullScreenPlay()
    {
        if (opt_object != null)
        {
            TestMobileTexture _texture = opt_object.transform.FindChild("MovieObject/MovieTextureTest").GetComponent<TestMobileTexture>();
            MobileMovieTexture movieTexture= opt_object.transform.FindChild("MovieObject/MovieTextureTest").GetComponent<MobileMovieTexture>();
            // Leaving full screen pauses both picture and audio. Entering it resumes a paused
            // movie or starts a stopped one, and leaves a playing one alone.
            if (_texture.fullScreenBool)
            {

                _texture.fullScreenBool = false;
                GlobalManager.VideoPlayFullScreenMode = false;
                movieTexture.pause = true;
                movieTexture.audio.Pause();
                _texture.CloseFullScreenPlay();
            }
            else
            {
                _texture.fullScreenBool = true;
                _texture.FullScreenPlay();
                if (!movieTexture.isPlaying)
                {
                    if (movieTexture.pause)
                    {
                        movieTexture.pause = false;
                        movieTexture.audio.Play();
                    }
                    else
                    {
                        movieTexture.Play();
                    }
                }
            }

        }
    }

    //播放暂停视频
    private void PlayMovie()
    {

        MobileMovieTexture movieTexture = opt_object.transform.FindChild("MovieObject/MovieTextureTest").GetComponent<MobileMovieTexture>();
        // PauseSprite sits at local z 0 while paused and is moved to z 10 once playback runs.
        if (movieTexture.isPlaying)
        {
            movieTexture.pause = true;
            movieTexture.audio.Pause();
            opt_object.transform.FindChild("MovieOffset/PauseSprite").transform.localPosition = new Vector3(0, 0, 0);
        }
        else
        {
            if (movieTexture.pause)
            {
                movieTexture.pause = false;
                movieTexture.audio.Play();
            }
            else
            {
                movieTexture.Play();
            }
            opt_object.transform.FindChild("MovieOffset/PauseSprite").transform.localPosition = new Vector3(0, 0, 10);
        }
    }

    //显示搜索框
    private void ShowSearchPanel()
    {
        // Below -100 counts as hidden; the panel slides between -130 and 0. A slide still running stops.
        CancelInvoke("TeXiaShowSearchPanel");
        CancelInvoke("TeXiaoHideSearchPanel");
        if (opt_object.transform.localPosition.y < -100)
        {
            levelName = "show";
            number = -130;
            TeXiaShowSearchPanel();
        }
        else
        {
            levelName = "hide";
            number = 0;
            TeXiaoHideSearchPanel();
        }
        Invoke("BtnUpdate", 0.1f);
    }

    //显示搜索框特效
    void TeXiaShowSearchPanel()
    {
        // Steps of 10 from -130 reach 0 after 13 calls, 0.02 s apart, and the call that sets 0
        // ends the chain.
        number = number + 10;
        opt_object.transform.localPosition = new Vector3(0, number, 0);
        if (number < 0)
        {
            Invoke("TeXiaShowSearchPanel", 0.02f);
        }
    }

    //隐藏搜索框特效
    public void TeXiaoHideSearchPanel()
    {
        // Steps of 5 from 0 reach -130 after 26 calls, so hiding takes twice as long as showing.
        number = number - 5;
        opt_object.transform.localPosition = new Vector3(0, number, 0);
        if (number > -130)
        {
            Invoke("TeXiaoHideSearchPanel", 0.02f);
        }
    }

    //无刷新显示搜索打开图片
    void BtnUpdate()
    {
        if (levelName == "show")
        {
            gameObject.GetComponent<UIImageButton>().target.spriteName = gameObject.GetComponent<UIImageButton>().pressedSprite;
        }
        else
        {
            gameObject.GetComponent<UIImageButton>().target.spriteName = gameObject.GetComponent<UIImageButton>().normalSprite;
        }
    }

    public void TipLoginWindow()
    {
        GameObject loginWindow = (Instantiate(Resources.Load("CommonPrefab/LoginWindow"))) as GameObject;
        // The window goes under the object named "Panel", and its local scale is then set to 1.
        loginWindow.transform.parent = GameObject.Find("Panel").transform;
        loginWindow.transform.localScale = new Vector3(1, 1, 1);
    }

    //关闭当前窗体
    public void CloseMe()
    {
        Debug.Log("触发");
        Destroy(this.opt_object);
    }


    public static WWW targetData;
    public static WWW targetXml;

    //评分数值
    public void StarButton()
    {
        starNumber = number;
        // Stars are found by the names "Star1" to "Star5". With number 3, Star1 to Star3 get
        // "star" and Star4 and Star5 get "nostar".
        for (int i = 1; i <= 5; i++)
        {
            if (number >= i)
            {
                GameObject.Find("Star" + i).GetComponent<UISprite>().spriteName = "star";
                Debug.Log("++++++" + i);
            }
            else
            {
                GameObject.Find("Star" + i).GetComponent<UISprite>().spriteName = "nostar";
                Debug.Log("=====" + i);
            }
        }
    }
}
