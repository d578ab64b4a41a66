using UnityEngine;

public class UISearchPanel : MonoBehaviour
{
	
		// Use this for initialization
		void Start()
		{
		
		}
		bool showBool;
		float pos;
		/// <summary>
		/// Toggles the panel. A y below -100 counts as hidden. Showing slides from -130 to 0 in
		/// steps of 10 every 0.02 s (13 steps); hiding slides back in steps of 5 (26 steps).
		/// </summary>
		public void ShowSearchPanel()
		{
				// A slide still running stops; the new one starts from its end.
				CancelInvoke();
				if (transform.localPosition.y < -100f) {
						showBool = true;
						pos = -130;
						TeXiaShowSearchPanel();
				} else {
						showBool = false;
						pos = 0;
						TeXiaoHideSearchPanel();
				}
		}

		void TeXiaShowSearchPanel()
		{
				pos = pos + 10;
				transform.localPosition = new Vector3(0, pos, 0);
				if (pos < 0) {
						Invoke("TeXiaShowSearchPanel", 0.02f);
				}
		}

		public void TeXiaoHideSearchPanel()
		{
				pos = pos - 5;
				transform.localPosition = new Vector3(0, pos, 0);
				if (pos > -130) {
						Invoke("TeXiaoHideSearchPanel", 0.02f);
				}
		}
}
