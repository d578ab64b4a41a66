/*
 * Passes two bundle names to CopyStreamDate.CopyDatetoCache at start. On the first frame the QCAR
 * manager reports it is initialized, it creates six frame markers: IDs 0 to 2 for the first name
 * as cards A, B and C, and IDs 3 to 5 for the second. Each marker gets a MyCommonTrable whose UID
 * is filled from a template RoleList.
 */
using UnityEngine;
using System;

public class InitFMTrables : MonoBehaviour
{
    /// <summary>
    /// One-shot guard, so the markers are created only once, even though Update keeps running.
    /// </summary>
    private bool flag;
    void Start()
    {
        flag = true;
        CopyStreamDate _copyStream = new CopyStreamDate();

        _copyStream.CopyDatetoCache("Classic_HotRod.unity3d");
        _copyStream.CopyDatetoCache("Prime_SoundWave.unity3d");
    }


    void Update()
    {
        if (QCARManager.Instance.Initialized && flag)
        {
            flag = false;
            MarkerTracker markerTracker = (MarkerTracker)TrackerManager.Instance.GetTracker(Tracker.Type.MARKER_TRACKER);

            // Only the template's fields are copied into each component's own UID, so the template
            // object never ends up in the card lists.
            RoleList _rl = new RoleList();
            _rl.FM = 0;
            _rl.Name = "Classic_HotRod";
            _rl.cardStyle = CardStyle.Card_A;
            CreateRoleMarker(markerTracker, _rl);

            _rl = new RoleList();
            _rl.FM = 1;
            _rl.Name = "Classic_HotRod";
            _rl.cardStyle = CardStyle.Card_B;
            CreateRoleMarker(markerTracker, _rl);

            _rl = new RoleList();
            _rl.FM = 2;
            _rl.Name = "Classic_HotRod";
            _rl.cardStyle = CardStyle.Card_C;
            CreateRoleMarker(markerTracker, _rl);

            RoleList _rl2 = new RoleList();
            _rl2.FM = 3;
            _rl2.Name = "Prime_SoundWave";
            _rl2.cardStyle = CardStyle.Card_A;
            CreateRoleMarker(markerTracker, _rl2);

            _rl2 = new RoleList();
            _rl2.FM = 4;
            _rl2.Name = "Prime_SoundWave";
            _rl2.cardStyle = CardStyle.Card_B;
            CreateRoleMarker(markerTracker, _rl2);

            _rl2 = new RoleList();
            _rl2.FM = 5;
            _rl2.Name = "Prime_SoundWave";
            _rl2.cardStyle = CardStyle.Card_C;
            CreateRoleMarker(markerTracker, _rl2);
        }
    }
    void CreateRoleMarker(MarkerTracker markerTracker, RoleList _role)
    {
        // Creates marker ID FM named "marker" plus FM at size 1.0. A null result skips the marker
        // silently. Every marker is set active here, whereas RealARUICtrl copies the card's own
        // flag.
        MarkerBehaviour _markerBehaviour = markerTracker.CreateMarker(_role.FM, "marker" + _role.FM, 1.0f);
        if (_markerBehaviour != null)
        {
            _markerBehaviour.gameObject.AddComponent<MyCommonTrable>();
            RoleList _rl = _markerBehaviour.GetComponent<MyCommonTrable>().UID;
            _rl.FM = _role.FM;
            _rl.active = true;
            _rl.Name = _role.Name;
            _rl.cardStyle = _role.cardStyle;
        }
    }
}
