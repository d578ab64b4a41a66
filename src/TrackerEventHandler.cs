/*
 * Registers itself as a tracker event handler on a sibling QCARBehaviour, and ignores both
 * callbacks.
 */
using UnityEngine;
public class TrackerEventHandler : MonoBehaviour, ITrackerEventHandler {

	
	private void Start()
	{
		QCARBehaviour qcarBehaviour = (QCARBehaviour) GetComponent(typeof(QCARBehaviour));
		if (qcarBehaviour)
		{
			qcarBehaviour.RegisterTrackerEventHandler(this);
			
		}
	}
	
	
	public void OnInitialized()
	{
	}
	
	
	public void OnTrackablesUpdated()
	{

	}
	
	
}
