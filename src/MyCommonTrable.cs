/*
 * Sits on each marker and turns tracking events into RoleList entries on GameManager.TrableQueue
 * and in the GameGlobalDate lists. On detection it loads the card's model, then posts the card as
 * "F": A cards load from an asset bundle file, B and C cards from a LOGO prefab in Resources. On
 * loss, after a one-second delay, it posts "L", removes the card from its list and schedules the
 * model's destruction 30 seconds later.
 */
using UnityEngine;
using System.Collections;

public class MyCommonTrable : MonoBehaviour, ITrackableEventHandler
{
    /// <summary>
    /// Kept after loading so DestroyModel can unload the bundle together with its objects.
    /// </summary>
    WWW _modelWWW;
    /// <summary>
    /// Stops a second load from starting while the coroutine is still waiting on the file.
    /// </summary>
    bool m_loading;
    /// <summary>
    /// Filled by CreateRoleMarker right after AddComponent. This same instance is what goes into
    /// the queue and the card lists.
    /// </summary>
    public RoleList UID = new RoleList();

    private TrackableBehaviour mTrackableBehaviour;
    RealARUICtrl m_UIHandler;
    void Start()
    {
        m_UIHandler = GameObject.Find("RealARUI").GetComponent<RealARUICtrl>();
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
        UID.parent = transform;
    }

    public void OnTrackableStateChanged(
                                    TrackableBehaviour.Status previousStatus,
                                    TrackableBehaviour.Status newStatus)
    {
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED)
        {
            // CancelInvoke with no arguments drops every pending Invoke here, including both a
            // pending delayLost and a scheduled DestroyModel. As a result, a tracking drop shorter
            // than one second posts nothing.
            CancelInvoke();
            OnTrackingFound();
        }
        else
        {
            // Each non-tracked status schedules another delayLost. After the first one runs,
            // IsContain is false, so the rest do nothing.
            Invoke("delayLost", 1);
        }
    }
    void delayLost()
    {
        OnTrackingLost();
    }
    private void OnTrackingFound()
    {
        UID.TrableStyle = "F";
        if (UID.active)
        {
            // Cards already in the lists, or still loading, are not loaded or posted again.
            if (!GameGlobalDate.IsContain(UID) && !m_loading)
            {
                CancelInvoke("DestroyModel");
                StartCoroutine(FoundLoadModel());
            }
        }
        else
        {
            // Inactive cards load nothing and only open ActivePanel.
            m_UIHandler.ActivePanel.SetActive(true);
        }
    }

    private void OnTrackingLost()
    {
        UID.TrableStyle = "L";
        if (GameGlobalDate.IsContain(UID))
        {
            // A model is kept for 30 seconds so that re-finding the card can reuse it without
            // reloading.
            Invoke("DestroyModel", 30f);
            GameManager.TrableQueue.Enqueue(UID);
            GameGlobalDate.RomoveCardList(UID);
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
        }
    }

    IEnumerator FoundLoadModel()
    {
        bool flag = true;
        m_loading = true;
        // Loads only when no model exists yet, so a card re-found before DestroyModel runs skips
        // straight to posting.
        if (UID.target == null)
        {
            if (UID.cardStyle == CardStyle.Card_A)
            {
                // Builds datapath + "CsInfo/" + curItemID + "/android/<Name>.unity3d". When
                // Platform_ID is 2, "ios/<Name>.u3dios" is used instead.
                string filename = "android/" + UID.Name + ".unity3d";
                if (GlobalManager.Platform_ID == 2)
                {
                    filename = "ios/" + UID.Name + ".u3dios";
                }
                string path = "file:///" + GlobalManager.datapath + "CsInfo/" + GlobalManager.curItemID + "/" + filename;

                _modelWWW = new WWW(path);
                yield return _modelWWW;
                yield return _modelWWW.assetBundle.mainAsset;
                GameObject _go = _modelWWW.assetBundle.mainAsset as GameObject;

                // The bundle's main asset must be named exactly as the card. Otherwise the bundle
                // is unloaded with its objects, and flag stops the card from being posted.
                if (_go.name != UID.Name)
                {
                    Debug.Log("请使用正版卡牌");
                    _modelWWW.assetBundle.Unload(true);
                    flag = false;
                }
                else
                {
                    // Deactivating the prefab before Instantiate makes the copy start inactive,
                    // and GameManager activates it when it handles the "F" event.
                    _go.SetActive(false);
                    UID.target = Instantiate(_go) as GameObject;
                    UID.target.transform.parent = this.transform;
                    UID.target.transform.localScale = Vector3.one;
                    UID.target.transform.localPosition = Vector3.zero;
                    // Placed at the marker origin at unit scale and turned 180 degrees about y.
                    UID.target.transform.localRotation = Quaternion.Euler(0f, -180f, 0f);

                    // Adds the FightOpen and FightDeath clips to form 0's Animation under those
                    // names.
                    UID.target.GetComponent<PlayIdle>().Bx_Model[0].aniModel.animation.AddClip(Resources.Load("AnimationClips/FightOpen") as AnimationClip, "FightOpen");
                    UID.target.GetComponent<PlayIdle>().Bx_Model[0].aniModel.animation.AddClip(Resources.Load("AnimationClips/FightDeath") as AnimationClip, "FightDeath");
                    // Unload(false) frees the bundle but keeps the instantiated model.
                    _modelWWW.assetBundle.Unload(false);
                }
            }
            else
            {
                GameObject _go = Resources.Load("LOGO/Logo_" + UID.Logo) as GameObject;
                _go.SetActive(false);
                UID.target = Instantiate(_go) as GameObject;
                UID.target.transform.parent = this.transform;
                UID.target.transform.localScale = Vector3.one;
                UID.target.transform.localPosition = Vector3.zero;
                UID.target.transform.localRotation = Quaternion.Euler(0f, -180f, 0f);
                
            }
            Debug.Log("完成加载！！！");
        }
        m_loading = false;
        if (flag)
        {
            // The card is queued and listed in the same frame, so GameManager sees it in the lists
            // when it handles the event.
            GameManager.TrableQueue.Enqueue(UID);
            GameGlobalDate.AddCardList(UID);
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
        }
    }

    /// <summary>
    /// After the target is destroyed, it compares equal to null, so the next found event loads the
    /// model again.
    /// </summary>
    void DestroyModel()
    {
        Destroy(UID.target);
        Resources.UnloadUnusedAssets();
        if (_modelWWW != null)
        {
            _modelWWW.assetBundle.Unload(true);
        }
        Resources.UnloadUnusedAssets();
    }
}
