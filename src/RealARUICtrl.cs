/*
 * Owns the AR hint panels and the fight toggle button, and registers the markers for the current
 * item. Awake resets global flags and starts loading the item's music.mp3 if it exists. On the
 * first frame QCAR is initialized, Update reads the item's cards from XmlCards and creates three
 * markers per card. ChangeFightUI flips GameManager.FightLimit, swaps the button sprites and
 * queues a "C" or "D" event for GameManager.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;


public class RealARUICtrl : MonoBehaviour
{
    public GameObject WasNoCard;
    public GameObject WasOneRole;
    public GameObject WasTwoRoles;
    public GameObject WasMoreCard;
    public GameObject WasMoreRoles;
    public GameObject FirstPK;
    public GameObject MoreBtn;
    public GameObject ActivePanel;

    public GameObject Btn_Locked;
    public GameObject Btn_Fight;

    /// <summary>
    /// One-shot guard so the markers are created on a single frame only.
    /// </summary>
    private bool flag = true;

    private List<CardObj> cardsList = new List<CardObj>();

    /// <summary>
    /// The flag parameter hides the field of the same name. Only the named panel changes, and an
    /// unlisted value does nothing.
    /// </summary>
    public void UItypeCtrl(UItype _arg, bool flag = true)
    {
        switch (_arg)
        {
            case UItype.WasNoCard:
                WasNoCard.SetActive(flag);
                break;
            case UItype.WasOneRole:
                WasOneRole.SetActive(flag);
                break;
            case UItype.WasTwoRoles:
                WasTwoRoles.SetActive(flag);
                break;
            case UItype.WasMoreCard:
                WasMoreCard.SetActive(flag);
                break;
            case UItype.WasMoreRoles:
                WasMoreRoles.SetActive(flag);
                break;
        }
    }

    /// <summary>
    /// Hides only the five hint panels; MoreBtn, ActivePanel and FirstPK keep their state.
    /// </summary>
    public void UICloseAll()
    {
        WasNoCard.SetActive(false);
        WasOneRole.SetActive(false);
        WasTwoRoles.SetActive(false);
        WasMoreCard.SetActive(false);
        WasMoreRoles.SetActive(false);
    }

    void Awake()
    {
        GlobalManager.PauseAR = false;
        GlobalManager.DestroyObject();
        GlobalManager.LoadTatgetImage = true;
        // Each load of this scene starts with fight mode off.
        GameManager.FightLimit = false;
        if (File.Exists(GlobalManager.datapath + "CsInfo/" + GlobalManager.curItemID + "/music.mp3"))
        {
            StartCoroutine(LoadAudio());
        }
    }
    IEnumerator LoadAudio()
    {
        WWW tempaudio = new WWW("file:///" + GlobalManager.datapath + "CsInfo/" + GlobalManager.curItemID + "/music.mp3");
        yield return tempaudio;
        // On a load error, no clip is assigned and nothing plays.
        if (tempaudio.error != null)
        {
            Debug.Log("出错了");
        }
        else
        {
            audio.clip = tempaudio.GetAudioClip(false);
            audio.Play();
        }
    }


    void Update()
    {
        if (QCARManager.Instance.Initialized && flag)
        {
            flag = false;

            MarkerTracker markerTracker = (MarkerTracker)TrackerManager.Instance.GetTracker(Tracker.Type.MARKER_TRACKER);

            cardsList = XmlCards.GetCardsInfo(GlobalManager.curItemID);
            for (int i = 0; i < cardsList.Count; i++)
            {
                // A card with fmCode -1 gets no markers.
                if (cardsList[i].fmCode != -1)
                {
                    // One RoleList is reused for all three markers. This works because
                    // CreateRoleMarker copies its fields into each marker's own UID before the
                    // next change.
                    RoleList _rl = new RoleList();
                    _rl.Name = cardsList[i].modelName;
                    _rl.No = cardsList[i].cardid;
                    // Only the A marker takes the card's activeBool; B and C are always active.
                    // For example, fmCode 10 gives marker 10 as A, 11 as B and 12 as C.
                    _rl.active = cardsList[i].activeBool;

                    _rl.FM = cardsList[i].fmCode;
                    _rl.cardStyle = CardStyle.Card_A;
                    CreateRoleMarker(markerTracker, _rl);

                    _rl.FM = cardsList[i].fmCode + 1;
                    _rl.active = true;
                    _rl.cardStyle = CardStyle.Card_B;
                    CreateRoleMarker(markerTracker, _rl);

                    _rl.FM = cardsList[i].fmCode + 2;
                    _rl.active = true;
                    _rl.cardStyle = CardStyle.Card_C;
                    CreateRoleMarker(markerTracker, _rl);


                    Debug.Log("sdfdsfdsf");
                }
            }
        }
    }
    void CreateRoleMarker(MarkerTracker markerTracker, RoleList _role)
    {
        MarkerBehaviour _markerBehaviour = markerTracker.CreateMarker(_role.FM, "marker" + _role.FM, 1.0f);
        if (_markerBehaviour != null)
        {
            _markerBehaviour.gameObject.AddComponent<MyCommonTrable>();
            RoleList _rl = _markerBehaviour.GetComponent<MyCommonTrable>().UID;
            _rl.FM = _role.FM;
            // Unlike InitFMTrables, this copies the active flag and No from the template.
            _rl.active = _role.active;
            _rl.No = _role.No;
            _rl.Name = _role.Name;
            _rl.cardStyle = _role.cardStyle;
        }
    }
    public void ChangeFightUI()
    {
        // The first press stores the FirstPK key and hides the FirstPK panel, which then stays
        // hidden on later presses.
        if (!PlayerPrefs.HasKey("FirstPK"))
        {
            PlayerPrefs.SetInt("FirstPK", 1);
            FirstPK.SetActive(false);
        }
        // An otherwise empty RoleList carries only the event style to GameManager.
        RoleList _rl = new RoleList();
        GameManager.FightLimit = !GameManager.FightLimit;

        if (GameManager.FightLimit)
        {
            // In fight mode, the button shows sprite 1 normally and sprite 0 when hovered or
            // pressed; outside fight mode it is the reverse.
            Btn_Fight.GetComponent<UIImageButton>().normalSprite = "btn_fight_1";
            Btn_Fight.GetComponentInChildren<UISprite>().spriteName = "btn_fight_1";
            Btn_Fight.GetComponent<UIImageButton>().hoverSprite = "btn_fight_0";
            Btn_Fight.GetComponent<UIImageButton>().pressedSprite = "btn_fight_0";
            _rl.TrableStyle = "C";
            GameManager.TrableQueue.Enqueue(_rl);
        }
        else
        {
            Btn_Fight.GetComponent<UIImageButton>().normalSprite = "btn_fight_0";
            Btn_Fight.GetComponentInChildren<UISprite>().spriteName = "btn_fight_0";
            Btn_Fight.GetComponent<UIImageButton>().hoverSprite = "btn_fight_1";
            Btn_Fight.GetComponent<UIImageButton>().pressedSprite = "btn_fight_1";
            _rl.TrableStyle = "D";
            GameManager.TrableQueue.Enqueue(_rl);
        }
    }
}
