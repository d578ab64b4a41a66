/*
 * Checks that location data can be read and writes each status step to a debug TextMesh. Start
 * shows the last known point, and StartGPS then launches ActivateGPS outside the editor, with
 * gpsRunning keeping a second coroutine from starting. ActivateGPS waits for the service, then
 * copies latitude and longitude into globalPos every two seconds while the service runs.
 */
using UnityEngine;
using System.Collections;

//测试位置信息有效性
public class testLocal : MonoBehaviour 
{
	public GameObject debuglabel;
	public UILabel debugDeviceID;
	
	public float gpsAccuracy = 500f;
    public float gpsUpdateDistance = 100f;
	
	private string debugstr;
	LocationInfo lastLocationInfo;
	    Vector2 globalPos;
    float posScale = 1.0f; // how much the unity coordinate scale is in m

	bool gpsRunning = false;
	
	void Start () 
	{
		  try
        {
            Input.location.Start();
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
        }
        lastLocationInfo = Input.location.lastData;
		
		showDebuginfo("last = "+lastLocationInfo.latitude+","+lastLocationInfo.longitude);
		
		StartGPS ();
	}
	
	public void StartGPS()
    {
        if (Application.isEditor) {
            return;
        }
        
        if (!gpsRunning) {
            StartCoroutine(ActivateGPS());
        }
    }
	
	private IEnumerator ActivateGPS() 
	{
        // Checks if the user allows GPS on the app.
        if (!Input.location.isEnabledByUser) {
            
			showDebuginfo("GPS not available");
        }
       
        gpsRunning = true;
        
        // gpsAccuracy and gpsUpdateDistance are in meters: the desired accuracy and the distance
        // moved before an update.
        Input.location.Start(gpsAccuracy, gpsUpdateDistance);
        
        showDebuginfo("status = "+Input.location.status);

        // Wait until the service initializes
        float duration = 0f;
        // Polls once a second for up to 30 tries and stops early on Running or Failed.
        while (duration < 30f) {
            print("="+duration+" , "+Input.location.status);
            if (Input.location.status == LocationServiceStatus.Running || Input.location.status == LocationServiceStatus.Failed) {
                break;
            }
            
            yield return new WaitForSeconds(1);
            duration++;
        }
       

        // Service didn't initialize in 30 seconds
        if (duration >= 30f) {
            showDebuginfo("Timed out");
        } 

        // Connection has failed
        if (Input.location.status == LocationServiceStatus.Failed) {
            showDebuginfo("Failed.");
            gpsRunning = false;
        } 
    
	
        // Access granted and location value could be retrieved
        while (Input.location.status == LocationServiceStatus.Running) {
                        
			
            globalPos.x = Input.location.lastData.latitude;
            globalPos.y = Input.location.lastData.longitude;
			
			print ("globalPos="+globalPos.x+","+globalPos.y);
			 yield return new WaitForSeconds(2);
        }
		// StopGPS runs once the service leaves Running, including when it never reached it.
		StopGPS();
		showDebuginfo("end");
	
	}
	
	
	void Update() 
	{
	   	  // globalPos.x holds latitude and y holds longitude, refreshed every frame as well as in
	   	  // the coroutine.
	   	  globalPos.x = Input.location.lastData.latitude;
          globalPos.y = Input.location.lastData.longitude;
	}

	
	public void StopGPS()
    {
        Input.location.Stop();
        gpsRunning = false;
    }

	void OnApplicationQuit()
    {
        StopAllCoroutines();
        Input.location.Stop();
    }
	
	void showDebuginfo(string str)
	{
		Debug.Log(str);
		// Messages build up in debugstr, each followed by a comma and a newline, and the whole
		// text is shown again.
		debugstr += str+",\n";
		debuglabel.GetComponent<TextMesh>().text=debugstr;
	}
}
