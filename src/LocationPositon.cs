/*
 * Decides whether two models stand close enough and face each other. Checking compares the
 * absolute world x, y and z offsets with inspector bounds, inclusive at the minimum and exclusive
 * at the maximum. For each model, it also compares the angle between its forward vector and the
 * direction to the other with exclusive rotation bounds. GameManager calls it every frame for the
 * two A models.
 */
using UnityEngine;

public class LocationPositon : MonoBehaviour {
	public GameObject[] discrepancyObject;
	private float _discrepancyX;
	private float _discrepancyY;
	private float _discrepancyZ;
	private float _discrepancyRotationx;
	private float _discrepancyRotationz;

	public float minLocationParameterX;
	public float minLocationParameterY;
	public float minLocationParameterZ;
	public float minRotationParameter;

	public float maxLocationParameterX = 1.7f;
	public float maxLocationParameterY = 1f;
	public float maxLocationParameterZ = 0.5f;
	public float maxRotationParameter = 15f;

	private float[] _locationParameterX = new float[2];
	private float[] _locationParameterY = new float[2];
	private float[] _locationParameterZ = new float[2];
	private Vector3[] _rotationParameterX = new Vector3[2];
	private Vector3[] _rotationParameterZ = new Vector3[2];

	public bool Checking(GameObject one, GameObject two)
	{
		//触发物品布尔值判断
		discrepancyObject = new GameObject[]{one, two};
		for (int i = 0; i < 2; i++) {
			_locationParameterX[i] = discrepancyObject[i].transform.position.x;
			_locationParameterY[i] = discrepancyObject[i].transform.position.y;
			_locationParameterZ[i] = discrepancyObject[i].transform.position.z;
			_rotationParameterZ[i] = discrepancyObject[i].transform.forward;
			_rotationParameterX[i] = discrepancyObject[i].transform.forward;
		}

		// These are per-axis world offsets, not a distance. With the default maxLocationParameterX
		// of 1.7, models 1.8 apart on x fail even if they are level.
		_discrepancyX = Mathf.Abs (_locationParameterX[1] - _locationParameterX[0]);
		_discrepancyY = Mathf.Abs (_locationParameterY[1] - _locationParameterY[0]);
		_discrepancyZ = Mathf.Abs (_locationParameterZ [1] - _locationParameterZ [0]);
		// Vector3.Angle gives 0 to 180 degrees. With a max of 15 and a min of 0, a model turned 20
		// degrees away from the other fails, and exactly 0 also fails because the lower bound is
		// strict.
		_discrepancyRotationz = Vector3.Angle(_rotationParameterZ[0],discrepancyObject[1].transform.position-discrepancyObject[0].transform.position);
		_discrepancyRotationx = Vector3.Angle(_rotationParameterZ[1],discrepancyObject[0].transform.position-discrepancyObject[1].transform.position);

		// All five tests must pass for the pair to count as in position.
		if (_discrepancyRotationz > minRotationParameter && _discrepancyRotationz < maxRotationParameter &&
			_discrepancyRotationx > minRotationParameter && _discrepancyRotationx < maxRotationParameter &&
			_discrepancyY >= minLocationParameterY && _discrepancyY < maxLocationParameterY  &&
			_discrepancyZ >= minLocationParameterZ && _discrepancyZ < maxLocationParameterZ &&
			_discrepancyX >= minLocationParameterX && _discrepancyX < maxLocationParameterX){
			Debug.Log("位置符合！");
			return true;
		}
		Debug.Log("位置不符合！");
		return false;
	}
}
