// Stand-in for Vuforia's (QCAR) camera and trackers: QCARBehaviour initializes at Start and, while started, tells its handlers each frame.
using System.Collections.Generic;
using UnityEngine;

public interface ITrackerEventHandler
{
	void OnInitialized();
	void OnTrackablesUpdated();
}

public class QCARManager
{
	public static readonly QCARManager Instance = new QCARManager();
	public bool Initialized { get; set; }
}

public class QCARBehaviour : MonoBehaviour
{
	List<ITrackerEventHandler> mHandlers;
	bool mRunning;

	public void RegisterTrackerEventHandler(ITrackerEventHandler handler)
	{
		(mHandlers ??= new List<ITrackerEventHandler>()).Add(handler);
		if (QCARManager.Instance.Initialized) handler.OnInitialized();
	}

	void Start()
	{
		QCARManager.Instance.Initialized = true;
		mRunning = true;
		if (mHandlers != null) foreach (ITrackerEventHandler h in mHandlers.ToArray()) h.OnInitialized();
	}

	void Update() { if (mRunning && mHandlers != null) foreach (ITrackerEventHandler h in mHandlers.ToArray()) h.OnTrackablesUpdated(); }

	void OnDestroy() { QCARManager.Instance.Initialized = false; }

	public void StartQCAR() { mRunning = true; }
	public void StopQCAR() { mRunning = false; }
}

public abstract class Tracker
{
	public enum Type { MARKER_TRACKER, IMAGE_TRACKER }
}

public class MarkerTracker : Tracker
{
	readonly Dictionary<int, MarkerBehaviour> mMarkers = new Dictionary<int, MarkerBehaviour>();

	public MarkerBehaviour CreateMarker(int markerID, string trackableName, float size)
	{
		MarkerBehaviour old;
		if (mMarkers.TryGetValue(markerID, out old) && old != null) return null;
		MarkerBehaviour mb = new GameObject(trackableName).AddComponent<MarkerBehaviour>();
		mb.TrackableName = trackableName;
		mb.MarkerID = markerID;
		mb.transform.localScale = new Vector3(size, size, size);
		return mMarkers[markerID] = mb;
	}
}

public class TrackerManager
{
	public static readonly TrackerManager Instance = new TrackerManager();
	readonly MarkerTracker mMarkerTracker = new MarkerTracker();

	/// <summary>
	/// Only the marker tracker exists here: asking for the image tracker gives null, whereas
	/// Vuforia returns its image tracker.
	/// </summary>
	public Tracker GetTracker(Tracker.Type type) { return type == Tracker.Type.MARKER_TRACKER ? mMarkerTracker : null; }
}
