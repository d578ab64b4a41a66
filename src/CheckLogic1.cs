/*
 * Shows this object in place of a pair of tracked models when both are found and sit in the
 * configured relative pose. Start can rebuild ModelArray from CardNoList, sizes the two-slot
 * sample arrays and hides this object. Each frame, Update copies the lone found model's local
 * transform onto this object. It then has Checking compare the first two models' world positions
 * and yaw against the inspector ranges. OnTrackableStateChanged acts only when mStatus changes: it
 * shows this object after 0.3 seconds, or cancels that and restores the models.
 */
using UnityEngine;

public class CheckLogic1 : MonoBehaviour
{

    /// <summary>
    /// Comma-separated objectID values; when empty, ModelArray keeps its inspector assignment.
    /// </summary>
    public string CardNoList = string.Empty;

    private GameObject firstGameObject;
    /// <summary>
    /// Last status passed to OnTrackableStateChanged. Starting at Lost means an early Lost report
    /// does nothing, while the first Found report schedules the swap.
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
    /// Checking reads only indices 0 and 1, and Update calls it only when there are at least two
    /// entries.
    /// </summary>
    public GameObject[] ModelArray;
    /// <summary>
    /// Per-frame samples for ModelArray[0] and [1]. Start sizes them to two, so it must run before
    /// Checking.
    /// </summary>
    private float[] _locationParameterX; 
    private float[] _locationParameterY; 
    private float[] _locationParameterZ; 
    private float[] _rotationParameter;
    /// <summary>
    /// Absolute differences between the two models, recomputed by every Checking call and kept for
    /// the periodic log.
    /// </summary>
    private float _discrepancyX;
    private float _discrepancyY; 
    private float _discrepancyZ; 
    private float _discrepancyRotation;
    /// <summary>
    /// Location bounds are half-open: a difference passes when it is at least the min and below the
    /// max. Unset mins are 0.
    /// </summary>
    public float  minLocationParameterX ;
    public float  maxLocationParameterX = 3.7f;
    public float  minLocationParameterY ;
    public float  maxLocationParameterY = 1f;
    public float  minLocationParameterZ ;
    public float  maxLocationParameterZ = 0.5f;
    /// <summary>
    /// Rotation bounds exclude both ends and apply to the raw difference of eulerAngles.y values,
    /// which lie in 0 to 360. Yaws of 10 and 190 give 180 and pass. Yaws of 5 and 355 give 350 and
    /// fail.
    /// </summary>
    public float  minRotationParameter = 175.0f;
    public float maxRotationParameter = 190.0f;
    /// <summary>
    /// Seconds of frame time since the last diagnostic log in Checking.
    /// </summary>
    private float timeDebug;
    private void Start()
    {
        if (this.CardNoList != string.Empty)
        {
            string[] cardNos = this.CardNoList.Split(new char[]{','});
            this.ModelArray = new GameObject[cardNos.Length];
            // Overrides the inspector array only when CardNoList is set. Matching is by whole
            // entry, and the entries follow the order in which tagged objects are found.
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
        // Two slots each, matching the fixed two-model loop in Checking.
        _locationParameterX=new float[2];
        _locationParameterY = new float[2];
        _locationParameterZ = new float[2];
        _rotationParameter=new float[2];
        // Begins hidden; models already flagged foundOrLost become visible.
        NewModelLost();
    }
    /// <summary>
    /// Called by name through Invoke 0.3 seconds after a switch to Found. Shows this object and
    /// hides every model in ModelArray.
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
    /// Hides this object and re-shows only the models whose foundOrLost is true, leaving the rest
    /// as they are.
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
    /// The true argument includes inactive children. Only Renderer and Collider components are
    /// toggled, so the GameObjects stay active and their scripts keep running.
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
    /// Reports Found only when every entry in ModelArray has foundOrLost set, with no pose test.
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
    /// Records a model only when exactly one is found. With none, or with two or more,
    /// firstGameObject keeps its old value. If A is found and then B as well, this object stays on
    /// A.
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
    /// Repeated Found reports cause no work because only a change acts. Going to Lost cancels a
    /// pending NewModelFound, so a Found lasting under 0.3 seconds never shows this object.
    /// </summary>
    public void OnTrackableStateChanged(Status newStatus)
    {
        Status previousStatus = mStatus;
        mStatus = newStatus;
        if (newStatus != previousStatus)
        {
            if (newStatus == Status.Found)
            {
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
    /// Copies local values, so this object lands on the model only when both share the same parent
    /// space.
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
    /// Pose test between ModelArray[0] and ModelArray[1] only; any further entries are ignored
    /// here.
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
            // flag ends false if either model is not found.
            if(!ModelArray[i].GetComponent<ResetImageTartet>().foundOrLost&&flag)
                flag=false;
        }
        // Absolute values make the test symmetric, so swapping the two models gives the same
        // result.
        _discrepancyX = Mathf.Abs(_locationParameterX[1] - _locationParameterX[0]);
        _discrepancyY =Mathf.Abs(_locationParameterY[1] - _locationParameterY[0]);
        _discrepancyZ =Mathf.Abs(_locationParameterZ[1] -_locationParameterZ[0]);
        _discrepancyRotation = Mathf.Abs(_rotationParameter[1] - _rotationParameter[0]);

        // All eight bounds and both found flags must hold; any failure reports Lost. With
        // defaults, dx 2, dy 0.5, dz 0.2 and rotation 182 pass. dz 0.5 fails because the max is
        // exclusive.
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

        // Roughly every five seconds, logs the differences and each sub-test, then resets the
        // counter.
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
