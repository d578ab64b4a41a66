// Stand-in for NGUI's UIImageButton: sprite names for its states; isEnabled switches the collider and the target's sprite.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite, hoverSprite, pressedSprite, disabledSprite;

	void Awake() { if (target == null) target = GetComponentInChildren<UISprite>(); }

	public bool isEnabled
	{
		get { Collider c = GetComponent<Collider>(); return c != null && c.enabled; }
		set
		{
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			if (target != null) target.spriteName = value || string.IsNullOrEmpty(disabledSprite) ? normalSprite : disabledSprite;
		}
	}
}
