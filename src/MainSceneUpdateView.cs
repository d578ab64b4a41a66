/*
 * Shows the main scene's activation feedback: while enabled, it subscribes to Messenger events and
 * reacts to each by activating the matching panel. On a successful activation it looks up the
 * activated character through the ConnectSqlite component, sets its picture and sprite name, and
 * for a count of two or less also shows a numbered notice. The listeners are removed in OnDisable,
 * so a disabled view ignores these events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainSceneUpdateView : MonoBehaviour
{
    public GameObject Disconn;
    public GameObject Suceesed;
    public GameObject QRError;
    public GameObject QRuserd;
    public GameObject ShowNumMessage;
    public GameObject three;

    public GameObject activeImg;
    public GameObject sprite;

    private ConnectSqlite conn;

    void OnEnable()
    {
        Messenger.AddListener("Disconnection", Disconnection);
        Messenger<int, int>.AddListener("ActivationSucceed", ActivationSucceed);
        Messenger.AddListener("QRCodeError", QRCodeError);
        Messenger.AddListener("QRCodeUsed", QRCodeUsed);
        Messenger.AddListener("ActiveFail", ActiveFail);
        Messenger.AddListener("ThreeTime", ThreeTime);
    }

    /// <summary>
    /// Removing every listener added in OnEnable keeps events from reaching a disabled or destroyed
    /// view.
    /// </summary>
    void OnDisable()
    {
        Messenger.RemoveListener("Disconnection", Disconnection);
        Messenger<int, int>.RemoveListener("ActivationSucceed", ActivationSucceed);
        Messenger.RemoveListener("QRCodeError", QRCodeError);
        Messenger.RemoveListener("QRCodeUsed", QRCodeUsed);
        Messenger.RemoveListener("ActiveFail", ActiveFail);
        Messenger.RemoveListener("ThreeTime", ThreeTime);
    }

    void ThreeTime()
    {
        three.SetActiveRecursively(true);
    }

    void Disconnection()
    {
        Disconn.SetActiveRecursively(true);
    }

    void ActivationSucceed(int a, int jnum)
    {
        Suceesed.SetActiveRecursively(true);
        // ConnectSqlite must sit on the same GameObject; the picture is loaded from the Resources
        // path datu plus the character's name.
        conn = this.gameObject.GetComponent<ConnectSqlite>();
        User charaInfo = conn.ShowActiveInfo(a);
        activeImg.GetComponentInChildren<UITexture>().mainTexture = (Texture2D)Resources.Load("datu/" + charaInfo.name, typeof(Texture2D));
        sprite.GetComponentInChildren<UISprite>().spriteName = charaInfo.name;
        Debug.Log("fdfdsfsdfsdfsdf" + charaInfo.id);
        // Counts of 2 or less show ShowNum/<count>, e.g. 1 loads ShowNum/1, while larger counts
        // show no notice.
        if (jnum <= 2)
        {
            StartCoroutine(ShowActiveNumber(jnum));
        }
    }

    IEnumerator ShowActiveNumber(int num)
    {
        // Waiting zero seconds still defers the display until a later frame.
        yield return new WaitForSeconds(0f);
        Debug.Log("show----" + num);
        ShowNumMessage.SetActiveRecursively(true);
        ShowNumMessage.GetComponentInChildren<UITexture>().mainTexture = (Texture2D)Resources.Load("ShowNum/" + num, typeof(Texture2D));
    }

    void QRCodeError()
    {
        QRError.SetActiveRecursively(true);
    }

    void QRCodeUsed()
    {
        QRuserd.SetActiveRecursively(true);
    }

    void ActiveFail()
    {
        // A failed activation reuses the QR error panel.
        QRError.SetActiveRecursively(true);
    }
}
