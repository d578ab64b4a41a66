// Stand-in for Vuforia's (QCAR) trackables: no vision; the host reports a status with SetStatus and the handlers get (previous, new).
using System.Collections.Generic;
using UnityEngine;

public interface ITrackableEventHandler
{
	void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
}

public class TrackableBehaviour : MonoBehaviour
{
	public enum Status { UNKNOWN, UNDEFINED, NOT_FOUND, DETECTED, TRACKED }
	public string TrackableName;
	public Status CurrentStatus { get; private set; }
	List<ITrackableEventHandler> mHandlers;

	public void RegisterTrackableEventHandler(ITrackableEventHandler handler) { (mHandlers ??= new List<ITrackableEventHandler>()).Add(handler); }

	public void SetStatus(Status newStatus)
	{
		Status prev = CurrentStatus;
		CurrentStatus = newStatus;
		if (prev == newStatus || mHandlers == null) return;
		foreach (ITrackableEventHandler h in mHandlers.ToArray()) h.OnTrackableStateChanged(prev, newStatus);
	}
}

public class ImageTargetBehaviour : TrackableBehaviour { }

public class MarkerBehaviour : TrackableBehaviour { public int MarkerID; }
