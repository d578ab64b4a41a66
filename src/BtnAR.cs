/*
 * Drives AR screen buttons: pausing or resuming the AR view, rotating the interface between two
 * orientations, switching the camera flag, and starting animations. Two static flags, CAMERA_FRONT
 * and UIHengPing, are shared by ChangeUI and SetCamera, and each method reads one flag to choose
 * rotations while toggling the other. Awake clears both flags, so every scene load starts with
 * both false. LockOrPlay uses GlobalManager.PauseAR, swapping the lock button's sprites and
 * showing modelObj for three seconds when it pauses. The animation methods target every active
 * card model in the ARScene level, and otherwise only the PlayIdle under modelObj.
 */
using UnityEngine;

public class BtnAR : MonoBehaviour {
    public static bool CAMERA_FRONT = false;
    public static bool UIHengPing;
    public GameObject modelObj;
    RealARUICtrl m_UIHandler;

    void Awake() {
        CAMERA_FRONT = false;
        UIHengPing = false;
    }

    public void LockOrPlay() {
        // The UI controller is looked up on each call, so an object named RealARUI must exist
        // whenever this runs.
        m_UIHandler = GameObject.Find("RealARUI").GetComponent<RealARUICtrl>();
        GameObject lockBtn = m_UIHandler.Btn_Locked;
        if(GlobalManager.PauseAR) {
            modelObj.SetActive(false);
            GlobalManager.PauseAR = false;
            lockBtn.GetComponent<UIImageButton>().normalSprite = "btn_lock_0";
            lockBtn.GetComponent<UIImageButton>().pressedSprite = "btn_lock_1";
            lockBtn.GetComponent<UIImageButton>().hoverSprite = "btn_lock_1";
            lockBtn.SetActive(false);
            lockBtn.SetActive(true);
        }
        else {
            m_UIHandler.UICloseAll();
            modelObj.SetActive(true);
            Invoke("StayShow", 3);
            GlobalManager.PauseAR = true;
            lockBtn.GetComponent<UIImageButton>().normalSprite = "btn_play_0";
            lockBtn.GetComponent<UIImageButton>().pressedSprite = "btn_play_1";
            lockBtn.GetComponent<UIImageButton>().hoverSprite = "btn_play_1";
            lockBtn.SetActive(false);
            lockBtn.SetActive(true);
        }
    }
    void StayShow() {
        modelObj.SetActive(false);
    }

    private void ChangeUI() {
        // Tagged pictures are rotated from the flag value before it is toggled below: a previous
        // true gives 0 degrees, a previous false gives -90.
        GameObject[] pics = GameObject.FindGameObjectsWithTag("HengPing");
        foreach (GameObject pic in pics) {
            if (UIHengPing) {
                pic.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
            else {
                pic.transform.localRotation = Quaternion.Euler(0, 0, -90);
            }
        }

        // Only the FreeAR level also moves ArtObject, the Btn_5MoreBtn x position and the
        // AnchorMenu side; other levels just flip the flag.
        if(Application.loadedLevelName == "FreeAR") {
            GameObject art_obj = GameObject.Find("ArtObject");
            GameObject anchorMenu = GameObject.Find("AnchorMenu");
            Transform btn_more = GameObject.Find("Btn_5MoreBtn").transform;
            // Going from true to false restores rotation (180 with CAMERA_FRONT, else 0),
            // recenters ArtObject and puts the menu on the left at x -80.
            if (UIHengPing) {
                UIHengPing = false;
                if (CAMERA_FRONT) {
                    art_obj.transform.localRotation = Quaternion.Euler(0, 0, 180);
                }
                else {
                    art_obj.transform.localRotation = Quaternion.Euler(0, 0, 0);
                }
                art_obj.transform.localPosition = Vector3.zero;
                btn_more.localPosition = new Vector3(-80, btn_more.localPosition.y, btn_more.localPosition.z);
                anchorMenu.GetComponent<UIAnchor>().side = UIAnchor.Side.Left;
            }
            else {
                // Both camera branches set -90 here, so CAMERA_FRONT has no effect when turning
                // the flag on.
                UIHengPing = true;
                if (CAMERA_FRONT) {
                    art_obj.transform.localRotation = Quaternion.Euler(0, 0, -90);
                }
                else {
                    art_obj.transform.localRotation = Quaternion.Euler(0, 0, -90);
                }
                btn_more.localPosition = new Vector3(200, btn_more.localPosition.y, btn_more.localPosition.z);
                anchorMenu.GetComponent<UIAnchor>().side = UIAnchor.Side.Top;
            }
        }
        else {
            if (UIHengPing) {
                UIHengPing = false;
            }
            else {
                UIHengPing = true;
            }
        }

    }

    private void SetCamera() {
        GameObject art_obj = GameObject.Find("ArtObject");
        // The flag is flipped first, and the new rotation depends on UIHengPing: true always gives
        // -90 in both branches.
        if (CAMERA_FRONT) {
            CAMERA_FRONT = false;
            if(UIHengPing) {
                art_obj.transform.localRotation = Quaternion.Euler(0, 0, -90);
            }
            else {
                art_obj.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
        }
        else {
            CAMERA_FRONT = true;
            if (UIHengPing) {
                art_obj.transform.localRotation = Quaternion.Euler(0, 0, -90);
            }
            else {
                // When switching to front with UIHengPing false, the rotation becomes 180 only if
                // Platform_ID is 1; otherwise it is left as it was.
                if (GlobalManager.Platform_ID == 1) {
                    art_obj.transform.localRotation = Quaternion.Euler(0, 0, 180);
                }
            }
        }

        // The QCARBehaviour on ARCamera is stopped and started again after the flag and rotation
        // have been set.
        QCARBehaviour QCAR = (QCARBehaviour)GameObject.Find("ARCamera").GetComponent(typeof(QCARBehaviour));
        QCAR.StopQCAR();
        QCAR.StartQCAR();

    }

    void AniPlay() {
        // In ARScene each entry of CardListA whose target is active gets AnimationPlay; its target
        // must have a PlayIdle child, since there is no null check there.
        if (Application.loadedLevelName == SenceChange.LevelName.ARScene.ToString()) {
            foreach (RoleList roleArray in GameGlobalDate.CardListA.Values) {
                if (roleArray.target.activeSelf) {
                    roleArray.target.GetComponentInChildren<PlayIdle>().AnimationPlay();
                }
            }
        }
        else {
            PlayIdle scriptPlay = modelObj.GetComponentInChildren<PlayIdle>();
            if (scriptPlay != null) {
                scriptPlay.AnimationPlay();
            }
        }
    }

    void AniPose() {
        // Same selection as AniPlay, but it calls AnimationPose instead.
        if (Application.loadedLevelName == SenceChange.LevelName.ARScene.ToString()) {
            foreach (RoleList roleArray in GameGlobalDate.CardListA.Values) {
                if (roleArray.target.activeSelf) {
                    roleArray.target.GetComponentInChildren<PlayIdle>().AnimationPose();
                }
            }
        }
        else {
            PlayIdle scriptPlay = modelObj.GetComponentInChildren<PlayIdle>();
            if (scriptPlay != null) {
                scriptPlay.AnimationPose();
            }
        }
    }

    public void AniPlayOpening() {
        // Only modelObj is used here, whatever the loaded level, and nothing happens when it has
        // no PlayIdle child.
        PlayIdle scriptPlay = modelObj.GetComponentInChildren<PlayIdle>();
        if (scriptPlay != null) {
            scriptPlay.PlayOpening();
        }
    }
}
