/*
 * Hides its object 2.5 seconds after each enable and broadcasts RotationModel, which requires a
 * listener.
 */
using UnityEngine;

public class timeComeShow : MonoBehaviour 
{
	//入场后显示UI的间隔
	public float Startime = 0;
	
	void Start () {
	
	}
	
	void Update () 
	{
		if(Time.time - Startime >= 2.5)
		{
			gameObject.SetActive(false);
			Messenger.Broadcast("RotationModel", MessengerMode.REQUIRE_LISTENER);
		}
	}
	void OnEnable()
	{
		Startime = Time.time;
	}
}
