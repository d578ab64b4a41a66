// Stand-in for NGUI's UICheckbox: a click toggles isChecked; at Start and on each change it sends "OnActivate"(isChecked) to eventReceiver, else its own object.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	public GameObject eventReceiver;
	[SerializeField] bool mChecked;
	bool mStarted;

	public bool isChecked
	{
		get { return mChecked; }
		set { if (mChecked == value) return; mChecked = value; if (mStarted) Send(); }
	}

	void Start() { mStarted = true; Send(); }

	public void OnClick() { if (enabled) isChecked = !isChecked; }

	void Send() { (eventReceiver != null ? eventReceiver : gameObject).SendMessage("OnActivate", mChecked, SendMessageOptions.DontRequireReceiver); }
}
