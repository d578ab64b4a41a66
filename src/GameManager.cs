/*
 * Decides which card models are shown and when a fight starts, taking one RoleList event per frame
 * from a static queue. MyCommonTrable posts "F" when a marker is found and "L" when it is lost.
 * RealARUICtrl.ChangeFightUI posts "C" when fight mode goes on and "D" when it goes off. The
 * reaction depends on which A, B and C cards with the same Name are in GameGlobalDate's three
 * lists. After the event step, every frame also checks whether two A models stand in fight
 * position, starts or stops RoleFightCtrl, and uses RefreshRealARUI to match the hint panels to
 * the card counts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Static, so MyCommonTrable and RealARUICtrl can post to it without a reference. Start clears
    /// it together with the three card lists. Update takes at most one entry per frame, so a burst
    /// of events is spread over several frames.
    /// </summary>
    public static Queue<RoleList> TrableQueue = new Queue<RoleList>();

    /// <summary>
    /// Fight mode flag. ChangeFightUI flips it and RealARUICtrl.Awake resets it to false. It gates
    /// fight start here and changes the A-card limits in RefreshRealARUI.
    /// </summary>
    public static bool FightLimit = false;
    /// <summary>
    /// Set when a "C" or "F" event meets IsMoreCard and SetCardModel(false) is called. The next "D"
    /// or "L" handled once the limit is no longer exceeded clears it and re-enqueues the listed
    /// cards, so their models are processed again.
    /// </summary>
    private bool m_refresh;
    /// <summary>
    /// True from StartFight until StopFightAction. It keeps StartFight from repeating every frame
    /// and keeps the hint UI from being redrawn during a fight.
    /// </summary>
    private bool m_startFight;

    LocationPositon m_PosHandler;
    RealARUICtrl m_UIHandler;
    RoleFightCtrl m_FightHandler;

    void Start()
    {
        GameGlobalDate.CardListA.Clear();
        GameGlobalDate.CardListB.Clear();
        GameGlobalDate.CardListC.Clear();
        TrableQueue.Clear();
        m_PosHandler = this.GetComponent<LocationPositon>();
        m_FightHandler = this.GetComponent<RoleFightCtrl>();
        // Found by GameObject name, so an object named RealARUI carrying RealARUICtrl must exist
        // when Start runs.
        m_UIHandler = GameObject.Find("RealARUI").GetComponent<RealARUICtrl>();
        RefreshRealARUI();
    }

    void Update()
    {
        // While AR is paused, neither events nor the fight check run, and queued events wait.
        if (GlobalManager.PauseAR)
            return;
        if (TrableQueue.Count > 0)
        {
            if (!m_startFight)
            {
                RefreshRealARUI();
            }
            RoleList _tr = TrableQueue.Dequeue();
            // "C" is posted when fight mode is switched on; it only has an effect if the cards now
            // exceed the limit.
            if (_tr.TrableStyle == "C")
            {
                if (GameGlobalDate.IsMoreCard())
                {
                    Debug.LogError("卡牌过多！！！");
                    GameGlobalDate.SetCardModel(false);
                    m_refresh = true;
                }
            }
            // "D" is posted when fight mode is switched off. Listed cards carry the style "F" that
            // OnTrackingFound set before adding them, so each re-enqueued card replays as a found
            // event on later frames.
            if (_tr.TrableStyle == "D" && !GameGlobalDate.IsMoreCard() && m_refresh)
            {
                Debug.Log("——Refresh——");
                m_refresh = false;
                foreach (var item in GameGlobalDate.CardListA.Values)
                {
                    if (item.Name != _tr.Name)
                    {
                        TrableQueue.Enqueue(item);
                    }
                }
                foreach (var item in GameGlobalDate.CardListB.Values)
                {
                    if (item.Name != _tr.Name)
                    {
                        TrableQueue.Enqueue(item);
                    }
                }
                foreach (var item in GameGlobalDate.CardListC.Values)
                {
                    if (item.Name != _tr.Name)
                    {
                        TrableQueue.Enqueue(item);
                    }
                }
            }
            // "F" means a card was found and its model loaded. Over the limit, it only flags a
            // refresh and the card stays in its list.
            if (_tr.TrableStyle == "F")
            {
                if (GameGlobalDate.IsMoreCard())
                {
                    Debug.LogError("卡牌过多！！！");
                    GameGlobalDate.SetCardModel(false);
                    m_refresh = true;
                }
                else
                {
                    Debug.Log(_tr.TrableStyle + " " + _tr.Name);
                    switch (_tr.cardStyle)
                    {
                        case CardStyle.Card_A:
                            // An A card arriving after its B or C hides the companions'
                            // placeholders and plays the effect on the A model instead; B takes
                            // priority when both are present.
                            if (GameGlobalDate.CardListB.ContainsKey(_tr.Name) || GameGlobalDate.CardListC.ContainsKey(_tr.Name))
                            {
                                if (GameGlobalDate.CardListB.ContainsKey(_tr.Name))
                                {
                                    GameGlobalDate.CardListB[_tr.Name].target.SetActive(false);
                                    if (GameGlobalDate.CardListC.ContainsKey(_tr.Name))
                                        GameGlobalDate.CardListC[_tr.Name].target.SetActive(false);
                                    PlayAction_BianXing(_tr.Name);
                                }
                                else if (GameGlobalDate.CardListC.ContainsKey(_tr.Name))
                                {
                                    GameGlobalDate.CardListC[_tr.Name].target.SetActive(false);
                                    PlayAction_Attack(_tr.Name);
                                }
                            }
                            else
                            {
                                // An A card alone shows in its first form. Scale is reset because
                                // RoleFightCtrl shrinks a defeated model to zero.
                                _tr.target.SetActive(true);
                                GameGlobalDate.CardListA[_tr.Name].target.transform.localScale = Vector3.one;
                                GameGlobalDate.CardListA[_tr.Name].target.GetComponent<PlayIdle>().Bx_Model[0].aniModel.SetActive(true);
                                GameGlobalDate.CardListA[_tr.Name].target.GetComponent<PlayIdle>().Bx_Model[1].aniModel.SetActive(false);
                                // Sets chack on the Particles_ShortTimeCtrl of the first
                                // aniObjects entry, the same trigger FightProgress sets before
                                // each model's opening.
                                _tr.target.GetComponent<PlayIdle>().Bx_Model[0].aniObjects[0].GetComponent<Particles_ShortTimeCtrl>().chack = true;
                            }
                            break;
                        case CardStyle.Card_B:
                            // A B card found with its A present plays the BianXing effect on A. If
                            // C is also present, its attack loop stops, since B takes priority.
                            if (GameGlobalDate.CardListA.ContainsKey(_tr.Name))
                            {
                                PlayAction_BianXing(_tr.Name);
                                if (GameGlobalDate.CardListC.ContainsKey(_tr.Name))
                                {
                                    StopAction_Attack(_tr.Name);
                                }
                            }
                            else
                            {
                                // Without its A, a B or C card shows its own model, which
                                // MyCommonTrable loads from the LOGO resources.
                                _tr.target.SetActive(true);
                            }
                            break;
                        case CardStyle.Card_C:
                            if (GameGlobalDate.CardListA.ContainsKey(_tr.Name))
                            {
                                // C starts the repeating attack only when no B card of the same
                                // name is present.
                                if (!GameGlobalDate.CardListB.ContainsKey(_tr.Name))
                                    PlayAction_Attack(_tr.Name);
                            }
                            else
                            {
                                _tr.target.SetActive(true);
                            }
                            break;
                    }
                }
            }
            // "L" means OnTrackingLost has already removed the card from its list. Unlike the "D"
            // branch, the refresh here compares entries by reference, not by name.
            if (_tr.TrableStyle == "L" && !GameGlobalDate.IsMoreCard())
            {
                if (m_refresh)
                {
                    Debug.Log("——Refresh——");
                    m_refresh = false;
                    foreach (var item in GameGlobalDate.CardListA.Values)
                    {
                        if (item != _tr)
                        {
                            TrableQueue.Enqueue(item);
                        }
                    }
                    foreach (var item in GameGlobalDate.CardListB.Values)
                    {
                        if (item != _tr)
                        {
                            TrableQueue.Enqueue(item);
                        }
                    }
                    foreach (var item in GameGlobalDate.CardListC.Values)
                    {
                        if (item != _tr)
                        {
                            TrableQueue.Enqueue(item);
                        }
                    }
                }
                Debug.Log(_tr.TrableStyle);
                switch (_tr.cardStyle)
                {
                    case CardStyle.Card_A:
                        // A lost A card with no companions is just hidden. Otherwise the
                        // companions' own models come back in place of A.
                        if (!GameGlobalDate.CardListB.ContainsKey(_tr.Name) && !GameGlobalDate.CardListC.ContainsKey(_tr.Name))
                        {
                            _tr.target.SetActive(false);
                        }
                        else
                        {
                            if (GameGlobalDate.CardListB.ContainsKey(_tr.Name))
                            {
                                _tr.target.SetActive(false);
                                GameGlobalDate.CardListB[_tr.Name].target.SetActive(true);
                            }
                            if (GameGlobalDate.CardListC.ContainsKey(_tr.Name))
                            {
                                // StopAllCoroutines ends every AttackLoop on this component,
                                // including those of other names.
                                StopAllCoroutines();
                                _tr.target.SetActive(false);
                                GameGlobalDate.CardListC[_tr.Name].target.SetActive(true);
                            }
                        }
                        break;
                    case CardStyle.Card_B:
                        if (GameGlobalDate.CardListA.ContainsKey(_tr.Name))
                        {
                            // If B is lost while A and C remain, C's attack takes over: C's model
                            // is hidden and the loop starts. With only A left, the form 1 BianXing
                            // effect plays.
                            if (GameGlobalDate.CardListC.ContainsKey(_tr.Name))
                            {
                                GameGlobalDate.CardListC[_tr.Name].target.SetActive(false);
                                PlayAction_Attack(_tr.Name);
                            }
                            else
                            {
                                StopAction_BianXing(_tr.Name);
                            }
                            _tr.target.SetActive(false);
                        }
                        else
                        {
                            _tr.target.SetActive(false);
                        }
                        break;
                    case CardStyle.Card_C:
                        if (GameGlobalDate.CardListA.ContainsKey(_tr.Name))
                        {
                            // If C is lost while A and B remain, the BianXing effect replays. With
                            // only A left, this name's attack loop ends.
                            if (GameGlobalDate.CardListB.ContainsKey(_tr.Name))
                            {
                                PlayAction_BianXing(_tr.Name);
                            }
                            else
                            {
                                StopAction_Attack(_tr.Name);
                            }
                            _tr.target.SetActive(false);
                        }
                        else
                        {
                            _tr.target.SetActive(false);
                        }
                        break;
                }
            }
        }
        // Runs every frame, not only on events. A fight needs exactly two A cards, no over-limit,
        // fight mode on and a placement that Checking accepts. If any of these fails, a running
        // fight ends.
        if (GameGlobalDate.CardListA.Count == 2 && !GameGlobalDate.IsMoreCard() && FightLimit)
        {
            RoleList[] _godouble = GameGlobalDate.CardListA.Values.ToArray();
            if (m_PosHandler.Checking(_godouble[0].target, _godouble[1].target))
            {
                // Only the first frame of a valid placement starts the fight; later frames pass
                // through until the placement or card count changes.
                if (!m_startFight)
                {
                    m_startFight = true;
                    m_UIHandler.UICloseAll();
                    _godouble[0].target.GetComponent<PlayIdle>().isPlayANI = true;
                    _godouble[1].target.GetComponent<PlayIdle>().isPlayANI = true;
                    m_FightHandler.StartFight();
                    m_UIHandler.MoreBtn.SetActive(false);
                }
            }
            else
            {
                StopFightAction();
            }
        }
        else
        {
            StopFightAction();
        }
    }

    /// <summary>
    /// Guarded by m_startFight, so the calls Update makes on most frames do nothing unless a fight
    /// is running.
    /// </summary>
    public void StopFightAction()
    {
        if (m_startFight)
        {
            m_startFight = false;
            m_FightHandler.CloseFight();
            RefreshRealARUI();
        }
    }
    /// <summary>
    /// Shows A in its first form and starts its repeating attack. Calling it twice for one name
    /// starts two loops.
    /// </summary>
    public void PlayAction_Attack(string Name)
    {
        GameGlobalDate.CardListA[Name].target.SetActive(true);
        GameGlobalDate.CardListA[Name].target.GetComponent<PlayIdle>().Bx_Model[0].aniModel.SetActive(true);
        GameGlobalDate.CardListA[Name].target.GetComponent<PlayIdle>().Bx_Model[1].aniModel.SetActive(false);
        StartCoroutine(AttackLoop(Name));
    }
    /// <summary>
    /// Each pass triggers the effect on aniObjects[2], waits for the length of form 0's "opening"
    /// clip, then starts a new copy of itself. It only ends through StopAllCoroutines.
    /// </summary>
    IEnumerator AttackLoop(string Name)
    {
        GameGlobalDate.CardListA[Name].target.GetComponent<PlayIdle>().Bx_Model[0].aniObjects[2].GetComponent<Particles_ShortTimeCtrl>().chack = true;
        yield return new WaitForSeconds(GameGlobalDate.CardListA[Name].target.GetComponent<PlayIdle>().Bx_Model[0].aniModel.animation["opening"].length);
        StartCoroutine(AttackLoop(Name));
    }
    /// <summary>
    /// Shows A and triggers form 0's Particles_ShortTimeBx only while form 0's model is active.
    /// StopAction_BianXing does the same for form 1.
    /// </summary>
    public void PlayAction_BianXing(string Name)
    {
        GameGlobalDate.CardListA[Name].target.SetActive(true);
        
        if (GameGlobalDate.CardListA[Name].target.GetComponent<PlayIdle>().Bx_Model[0].aniModel.activeSelf)
            GameGlobalDate.CardListA[Name].target.GetComponent<PlayIdle>().Bx_Model[0].aniBxObject.GetComponent<Particles_ShortTimeBx>().chack = true;
    }
    /// <summary>
    /// Shows A again and stops this name's attack loop. The restart condition below matches the one
    /// under which Update starts an attack.
    /// </summary>
    public void StopAction_Attack(string Name)
    {
        GameGlobalDate.CardListA[Name].target.SetActive(true);
        StopAllCoroutines();
        // StopAllCoroutines ends every character's loop, so the others still attacking start
        // theirs again.
        foreach (var item in GameGlobalDate.CardListC.Values)
        {
            if (item.Name != Name && GameGlobalDate.CardListA.ContainsKey(item.Name) && !GameGlobalDate.CardListB.ContainsKey(item.Name))
            {
                StartCoroutine(AttackLoop(item.Name));
            }
        }
    }
    public void StopAction_BianXing(string Name)
    {
        GameGlobalDate.CardListA[Name].target.SetActive(true);
       
        if (GameGlobalDate.CardListA[Name].target.GetComponent<PlayIdle>().Bx_Model[1].aniModel.activeSelf) 
            GameGlobalDate.CardListA[Name].target.GetComponent<PlayIdle>().Bx_Model[1].aniBxObject.GetComponent<Particles_ShortTimeBx>().chack = true;
    }

    /// <summary>
    /// Hides the five panels, then shows the one chosen by the first matching case. Because
    /// &amp;&amp; binds before ||, the limit test reads as (A &gt; 2 and fight mode) or (A &gt; 6
    /// and not fight mode). So three A cards in fight mode show WasMoreCard and leave MoreBtn
    /// unchanged. With B or C cards but no A, nothing is shown.
    /// </summary>
    public void RefreshRealARUI()
    {
        m_UIHandler.UICloseAll();
        if (GameGlobalDate.CardListA.Count == 0 && GameGlobalDate.CardListB.Count == 0 && GameGlobalDate.CardListC.Count == 0)
        {
            m_UIHandler.UItypeCtrl(UItype.WasNoCard);
            m_UIHandler.MoreBtn.SetActive(false);
        }
        else if (GameGlobalDate.IsMoreCard())
        {
            m_UIHandler.UItypeCtrl(UItype.WasMoreCard);
            m_UIHandler.MoreBtn.SetActive(false);
        }
        else if (GameGlobalDate.CardListA.Count > 2 && FightLimit || GameGlobalDate.CardListA.Count > 6 && !FightLimit)
        {
            m_UIHandler.UItypeCtrl(UItype.WasMoreCard);
        }
        else if (FightLimit)
        {
            if (GameGlobalDate.CardListA.Count == 2)
            {
                m_UIHandler.UItypeCtrl(UItype.WasTwoRoles);
                m_UIHandler.MoreBtn.SetActive(false);
            }
            else if (GameGlobalDate.CardListA.Count == 1)
            {
                m_UIHandler.UItypeCtrl(UItype.WasOneRole);
                m_UIHandler.MoreBtn.SetActive(true);
            }
        }
        else if (GameGlobalDate.CardListA.Count >= 1)
        {
            m_UIHandler.UItypeCtrl(UItype.WasOneRole);
            m_UIHandler.MoreBtn.SetActive(true);
        }
    }
}
