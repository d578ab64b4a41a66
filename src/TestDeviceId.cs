using UnityEngine;

public class TestDeviceId : MonoBehaviour {
	
	public UILabel debugDeviceID;
	// Use this for initialization
	void Start () {
		// Shows the device identifier on the label for checking on a device.
		debugDeviceID.text = SystemInfo.deviceUniqueIdentifier;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
