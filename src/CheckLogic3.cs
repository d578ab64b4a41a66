/*
 * Replaces two tracked models with this object when both are found and sit in a configured
 * relative pose. Start can rebuild ModelArray from CardNoList, allocates two-slot sample arrays
 * and hides this object. Update keeps this object on the single found model's local transform.
 * Checking then tests the position and yaw differences of the first two models.
 * OnTrackableStateChanged reacts only to a change of mStatus, either showing this object after 0.3
 * seconds or cancelling that and showing the found models again.
 */
using UnityEngine;

public class CheckLogic3 : MonoBehaviour
{

    /// <summary>
    /// Comma-separated objectID values; if empty, ModelArray is left as set in the inspector.
    /// </summary>
    public string CardNoList = string.Empty;

    private GameObject firstGameObject;
    /// <summary>
    /// Status from the last OnTrackableStateChanged call; starting at Lost means the first Found
    /// report triggers the swap.
    /// </summary>
    private Status mStatus = Status.Lost;
    private GameObject _newmodel;

    Status newStatus = Status.Lost;

    public enum Status
    {
        Found = 0,
        Lost,
    }

    /// <summary>
    /// Checking uses only entries 0 and 1, and only runs when the array holds two or more.
    /// </summary>
    public GameObject[] ModelArray;
    /// <summary>
    /// Samples for the two compared models, refreshed each Checking call.
    /// </summary>
    private float[] _locationParameterX; 
    private float[] _locationParameterY; 
    private float[] _locationParameterZ; 
    private float[] _rotationParameter;
    /// <summary>
    /// Absolute differences between the two models, kept between frames for the debug log.
    /// </summary>
    private float _discrepancyX;
    private float _discrepancyY; 
    private float _discrepancyZ; 
    private float _discrepancyRotation;
    /// <summary>
    /// A location difference passes when at least its min and under its max. Mins default to 0.
    /// </summary>
    public float  minLocationParameterX ;
    public float  maxLocationParameterX = 3.7f;
    public float  minLocationParameterY ;
    public float  maxLocationParameterY = 1f;
    public float  minLocationParameterZ ;
    public float  maxLocationParameterZ = 0.5f;
    /// <summary>
    /// Exclusive bounds on the raw eulerAngles.y difference. Yaws of 20 and 200 give 180 and pass.
    /// Yaws of 20 and 30 give 10 and fail.
    /// </summary>
    public float  minRotationParameter = 175.0f;
    public float maxRotationParameter = 190.0f;
    /// <summary>
    /// Frame time since the last diagnostic log.
    /// </summary>
    private float timeDebug;
    private void Start()
    {
        if (this.CardNoList != string.Empty)
        {
            string[] cardNos = this.CardNoList.Split(new char[]{','});
            // Entries are not trimmed, so each must equal objectID.ToString() exactly. Slots fill
            // in the order FindGameObjectsWithTag returns the tagged objects.
            this.ModelArray = new GameObject[cardNos.Length];
            GameObject[] models = GameObject.FindGameObjectsWithTag("Model");
            int count = 0;
            foreach (GameObject model in models)
            {
                if (System.Array.IndexOf(cardNos, model.GetComponent<ResetImageTartet>().objectID.ToString()) >= 0)
                {
                    this.ModelArray[count] = model;
                    count++;
                }
            }
        }
        // Two slots, one per model compared in Checking.
        _locationParameterX=new float[2];
        _locationParameterY = new float[2];
        _locationParameterZ = new float[2];
        _rotationParameter=new float[2];
        // Hides this object at start and shows models already flagged found.
        NewModelLost();
    }
    /// <summary>
    /// Invoked by name after a 0.3 second delay. Shows this object and hides all models.
    /// </summary>
    private void NewModelFound()
    {
        SetShown(this.gameObject, true);
        foreach (GameObject _gameobject in ModelArray)
        {
            SetShown(_gameobject, false);
        }
    }
    /// <summary>
    /// Hides this object and shows only models whose foundOrLost is true.
    /// </summary>
    private void NewModelLost()
    {
        SetShown(this.gameObject, false);
        foreach (GameObject _gameobject in ModelArray)
        {
            if (_gameobject.GetComponent<ResetImageTartet>().foundOrLost)
            {
                SetShown(_gameobject, true);
            }
        }
    }
    /// <summary>
    /// Toggles renderers and colliders, including those on inactive children, without deactivating
    /// any GameObject.
    /// </summary>
    private void SetShown(GameObject _gameobject, bool _shown)
    {
        Renderer[] renderer =_gameobject.GetComponentsInChildren<Renderer>(true);
        Collider[] collider =_gameobject.GetComponentsInChildren<Collider>(true);
       
        foreach (Renderer r in renderer)
        {
            r.enabled = _shown;
        }
        foreach (Collider c in collider)
        {
            c.enabled = _shown;
        }
    }

    /// <summary>
    /// Found only when every model is flagged found; no pose test is applied here.
    /// </summary>
    public void OnTrackerUpdate()
    {
        SetFirstFoundObject();
        bool flag=true;
        foreach (GameObject gameobejct in ModelArray)
        {
            if (!gameobejct.GetComponent<ResetImageTartet>().foundOrLost)
            {
                flag = false;
            }
        }
        if (flag)
        {
            newStatus = Status.Found;
        }
        else
        {
            newStatus = Status.Lost;
        }
        OnTrackableStateChanged(newStatus);
    }

    /// <summary>
    /// Sets firstGameObject only when exactly one model is found. With zero, two or more, the
    /// previous choice stays.
    /// </summary>
    private void SetFirstFoundObject()
    {
        int count = 0;
        GameObject tempGameObject=null;
        foreach (var model in ModelArray)
        {
            if (model.GetComponent<ResetImageTartet>().foundOrLost)
            {
                count++;
                tempGameObject = model;
            }
        }
        if (count == 1)
        {
            firstGameObject = tempGameObject;
        }

    }

    /// <summary>
    /// Only a status change does anything. Lost cancels a pending show so brief Found reports are
    /// ignored.
    /// </summary>
    public void OnTrackableStateChanged(Status newStatus)
    {
        Status previousStatus = mStatus;
        mStatus = newStatus;
        if (newStatus != previousStatus)
        {
            if (newStatus == Status.Found)
            {
                // CancelInvoke in the Lost branch stops this if status drops within 0.3 seconds.
                Invoke("NewModelFound", 0.3f);
                Debug.Log("===============found===============");
            }
            else
            {
                CancelInvoke("NewModelFound");
                NewModelLost();
                
                Debug.Log("===============Lost===============");
            }
        }
    }
    # region UnityRegion
    /// <summary>
    /// Copies local transform values, aligning this object only when it has the same parent space
    /// as the model.
    /// </summary>
    private void Update()
    {
        if (firstGameObject != null)
        {
            this.gameObject.transform.localPosition = firstGameObject.transform.localPosition;
            this.gameObject.transform.localRotation = firstGameObject.transform.localRotation;
            this.gameObject.transform.localScale = firstGameObject.transform.localScale;
        }
        if(ModelArray.Length >= 2)
            Checking();

    }

    /// <summary>
    /// Pose test on ModelArray[0] and ModelArray[1] using world position and y rotation.
    /// </summary>
    private void Checking()
    {
        SetFirstFoundObject();
        bool flag=true;
        for(int i=0;i<2;i++)
        {
            _locationParameterX[i]=ModelArray[i].transform.position.x;
            _locationParameterY[i]=ModelArray[i].transform.position.y;
            _locationParameterZ[i]=ModelArray[i].transform.position.z;
            _rotationParameter[i]=ModelArray[i].transform.eulerAngles.y;
            // Clears flag when either model is not found.
            if(!ModelArray[i].GetComponent<ResetImageTartet>().foundOrLost&&flag)
                flag=false;
        }
        // Absolute values make the comparison independent of model order.
        _discrepancyX = Mathf.Abs(_locationParameterX[1] - _locationParameterX[0]);
        _discrepancyY =Mathf.Abs(_locationParameterY[1] - _locationParameterY[0]);
        _discrepancyZ =Mathf.Abs(_locationParameterZ[1] -_locationParameterZ[0]);
        _discrepancyRotation = Mathf.Abs(_rotationParameter[1] - _rotationParameter[0]);

        // Requires all ranges and flag. With defaults, dy 0.9 passes and dy 1.0 fails since the
        // max is exclusive.
        if (_discrepancyRotation > minRotationParameter
            && _discrepancyRotation < maxRotationParameter
            && _discrepancyY >= minLocationParameterY
            && _discrepancyY < maxLocationParameterY
            && _discrepancyZ >= minLocationParameterZ
            && _discrepancyZ < maxLocationParameterZ
            && _discrepancyX >= minLocationParameterX
            && _discrepancyX < maxLocationParameterX
            && flag)
        {
            OnTrackableStateChanged(Status.Found);
        }
        else
        {
            OnTrackableStateChanged(Status.Lost);
        }

        // About every five seconds, logs the differences and each sub-test, then resets.
        timeDebug += Time.deltaTime;
        if (timeDebug > 5.0f)
        {
            timeDebug = 0.0f;
            Debug.Log("x,y,z:("+_discrepancyX+":"+_discrepancyY+":"+_discrepancyZ+")");
            Debug.Log(mStatus+"::Rotation==="+_discrepancyRotation);
            Debug.Log(flag+"=======================");
            Debug.Log(_discrepancyRotation > minRotationParameter && _discrepancyRotation < maxRotationParameter);
            Debug.Log(_discrepancyY >= minLocationParameterY && _discrepancyY < maxLocationParameterY);
            Debug.Log(_discrepancyZ >= minLocationParameterZ && _discrepancyZ < maxLocationParameterZ);
            Debug.Log(_discrepancyX >= minLocationParameterX && _discrepancyX < maxLocationParameterX);
        }

    }
    #endregion
}
