/*
 * Swaps a pair of tracked models for this object once both are found and their relative placement
 * falls within the inspector ranges. Start may refill ModelArray from CardNoList, prepares the
 * two-slot sample arrays and hides this object. Update follows the single found model's local
 * transform. Checking then measures position and yaw differences between the first two models and
 * reports Found or Lost. OnTrackableStateChanged responds only to a change of mStatus, scheduling
 * a delayed show or cancelling it and re-showing the found models.
 */
using UnityEngine;

public class CheckLogic2 : MonoBehaviour
{

    /// <summary>
    /// objectID values separated by commas. Left empty, the inspector's ModelArray is used.
    /// </summary>
    public string CardNoList = string.Empty;

    private GameObject firstGameObject;
    /// <summary>
    /// Previous reported status. Its initial Lost makes the first Found report start the delayed
    /// show.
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
    /// Only the first two entries take part in the pose test, which Update skips when fewer than
    /// two are present.
    /// </summary>
    public GameObject[] ModelArray;
    /// <summary>
    /// Two-element buffers, one slot per compared model, overwritten every Checking call.
    /// </summary>
    private float[] _locationParameterX; 
    private float[] _locationParameterY; 
    private float[] _locationParameterZ; 
    private float[] _rotationParameter;
    /// <summary>
    /// Latest absolute differences between ModelArray[0] and [1], also printed by the debug log.
    /// </summary>
    private float _discrepancyX;
    private float _discrepancyY; 
    private float _discrepancyZ; 
    private float _discrepancyRotation;
    /// <summary>
    /// Each location difference must be at least its min and strictly below its max. Mins left
    /// unset are 0.
    /// </summary>
    public float  minLocationParameterX ;
    public float  maxLocationParameterX = 3.7f;
    public float  minLocationParameterY ;
    public float  maxLocationParameterY = 1f;
    public float  minLocationParameterZ ;
    public float  maxLocationParameterZ = 0.5f;
    /// <summary>
    /// Both rotation bounds are exclusive. Yaws 0 and 185 differ by 185 and pass. Yaws 0 and 175
    /// differ by 175 and fail.
    /// </summary>
    public float  minRotationParameter = 175.0f;
    public float maxRotationParameter = 190.0f;
    /// <summary>
    /// Accumulates Time.deltaTime to space out the diagnostic logs.
    /// </summary>
    private float timeDebug;
    private void Start()
    {
        if (this.CardNoList != string.Empty)
        {
            string[] cardNos = this.CardNoList.Split(new char[]{','});
            // The array length comes from the comma-separated entry count. It is filled with
            // "Model" tagged objects whose objectID is one of the entries of CardNoList.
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
        // Sized for exactly two models, as Checking indexes 0 and 1.
        _locationParameterX=new float[2];
        _locationParameterY = new float[2];
        _locationParameterZ = new float[2];
        _rotationParameter=new float[2];
        // Starts with this object hidden and any already found models shown.
        NewModelLost();
    }
    /// <summary>
    /// Reached only through the delayed Invoke. Shows this object and hides every tracked model.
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
    /// Undoes NewModelFound for found models only; models not flagged found are not touched.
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
    /// Includes inactive children. Only renderers and colliders are switched, so the objects stay
    /// active.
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
    /// Found requires foundOrLost on every model in ModelArray; position and rotation are not
    /// checked.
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
    /// Updates firstGameObject only when exactly one model is found. Otherwise the last lone model
    /// is kept, so this object does not jump while both are visible.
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
    /// Acts on transitions only, so per-frame calls with the same status do nothing.
    /// </summary>
    public void OnTrackableStateChanged(Status newStatus)
    {
        Status previousStatus = mStatus;
        mStatus = newStatus;
        if (newStatus != previousStatus)
        {
            if (newStatus == Status.Found)
            {
                // Cancelled below if Lost arrives within 0.3 seconds.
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
    /// Local position, rotation and scale are copied, which aligns this object only if it shares
    /// the model's parent space.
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
    /// Compares ModelArray[0] with ModelArray[1], using world position and the y Euler angle.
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
            // Either model being unfound makes flag false.
            if(!ModelArray[i].GetComponent<ResetImageTartet>().foundOrLost&&flag)
                flag=false;
        }
        // Order-independent differences, so the two models can be swapped.
        _discrepancyX = Mathf.Abs(_locationParameterX[1] - _locationParameterX[0]);
        _discrepancyY =Mathf.Abs(_locationParameterY[1] - _locationParameterY[0]);
        _discrepancyZ =Mathf.Abs(_locationParameterZ[1] -_locationParameterZ[0]);
        _discrepancyRotation = Mathf.Abs(_rotationParameter[1] - _rotationParameter[0]);

        // Every range plus flag must hold for Found. With defaults, dx 3.7 fails because
        // maxLocationParameterX is exclusive. dx 3.6 with the other values in range passes.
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

        // Logs each sub-condition once more than five seconds of frame time have passed, then
        // starts counting again.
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
