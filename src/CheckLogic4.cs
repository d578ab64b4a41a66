/*
 * Hides a pair of tracked models and shows this object once both are found and placed within the
 * configured distance and angle ranges. Start may replace ModelArray from CardNoList, sets up
 * two-slot sample arrays and hides this object. Update moves this object to the lone found model's
 * local transform. It then runs Checking on the first two models, which reports Found or Lost.
 * OnTrackableStateChanged handles only changes of mStatus: a delayed show on Found, and on Lost a
 * cancel followed by restoring the found models.
 */
using UnityEngine;

public class CheckLogic4 : MonoBehaviour
{

    /// <summary>
    /// objectID values separated by commas; empty keeps the inspector ModelArray.
    /// </summary>
    public string CardNoList = string.Empty;

    private GameObject firstGameObject;
    /// <summary>
    /// Last reported status. Initial Lost lets the first Found start the swap.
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
    /// Only indices 0 and 1 are compared, and Checking is skipped with fewer than two entries.
    /// </summary>
    public GameObject[] ModelArray;
    /// <summary>
    /// Buffers holding the two models' samples, overwritten every frame.
    /// </summary>
    private float[] _locationParameterX; 
    private float[] _locationParameterY; 
    private float[] _locationParameterZ; 
    private float[] _rotationParameter;
    /// <summary>
    /// Current absolute differences, kept for the periodic log.
    /// </summary>
    private float _discrepancyX;
    private float _discrepancyY; 
    private float _discrepancyZ; 
    private float _discrepancyRotation;
    /// <summary>
    /// Location differences must reach the min and stay under the max. Mins are 0 unless set.
    /// </summary>
    public float  minLocationParameterX ;
    public float  maxLocationParameterX = 3.7f;
    public float  minLocationParameterY ;
    public float  maxLocationParameterY = 1f;
    public float  minLocationParameterZ ;
    public float  maxLocationParameterZ = 0.5f;
    /// <summary>
    /// Both ends are exclusive and apply to raw eulerAngles.y differences. Yaws 90 and 270 differ
    /// by 180 and pass. Yaws 90 and 100 differ by 10 and fail.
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
            // For example, "3,7" gives two slots. Any model whose objectID is one of those entries
            // fills them, in the order the tagged objects are found.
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
        // Two slots each, matching the fixed two-model comparison.
        _locationParameterX=new float[2];
        _locationParameterY = new float[2];
        _locationParameterZ = new float[2];
        _rotationParameter=new float[2];
        // Begins with this object hidden; models already found stay visible.
        NewModelLost();
    }
    /// <summary>
    /// Runs via Invoke 0.3 seconds after Found. Shows this object and hides every model.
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
    /// Hides this object and shows only the models currently flagged found.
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
    /// Includes inactive children. Only renderers and colliders change, so objects stay active.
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
    /// Marks Found when every model in ModelArray is flagged found, without the pose test.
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
    /// Changes firstGameObject only when exactly one model is found. Otherwise the previous model
    /// stays in use, so this object holds still while both are found.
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
    /// Transitions only; repeated equal statuses are ignored. Lost cancels any pending show.
    /// </summary>
    public void OnTrackableStateChanged(Status newStatus)
    {
        Status previousStatus = mStatus;
        mStatus = newStatus;
        if (newStatus != previousStatus)
        {
            if (newStatus == Status.Found)
            {
                // Stopped by CancelInvoke if Lost comes within 0.3 seconds.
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
    /// Local values are copied, so alignment holds only under a shared parent space.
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
    /// Tests ModelArray[0] against ModelArray[1] by world position and y rotation.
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
            // Becomes false if either model is not found.
            if(!ModelArray[i].GetComponent<ResetImageTartet>().foundOrLost&&flag)
                flag=false;
        }
        // Absolute differences make the order of the two models irrelevant.
        _discrepancyX = Mathf.Abs(_locationParameterX[1] - _locationParameterX[0]);
        _discrepancyY =Mathf.Abs(_locationParameterY[1] - _locationParameterY[0]);
        _discrepancyZ =Mathf.Abs(_locationParameterZ[1] -_locationParameterZ[0]);
        _discrepancyRotation = Mathf.Abs(_rotationParameter[1] - _rotationParameter[0]);

        // Every bound and flag must hold. With defaults, rotation 190 fails since the max is
        // exclusive, while 189 passes with the other values in range.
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

        // Logs each sub-condition roughly every five seconds, then resets the timer.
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
