/*
 * Mirrors the socket and login state onto this object's label and the button sprites every frame.
 * Three latch flags make sure each look is applied once per change of state, not every frame. A
 * lost connection overrides login; while connected, the role's login flag chooses between the two
 * connected looks. Each branch clears the other branches' flags, so coming back to a state paints
 * it again.
 */
using UnityEngine;

public class LoginStatus : MonoBehaviour
{
		public UISprite bg;
		public UIImageButton btn;
		/// <summary>
		/// Latch for the disconnected look; it is cleared whenever the socket is connected, so a
		/// later disconnect repaints.
		/// </summary>
		private bool connectstate;
		private bool loginstate;
		private bool logoutstate;

		void Update ()
		{
				if (Game.socket.isConnected) {
						if (Game.role.isLogin) {
								if (loginstate == false) {
										gameObject.GetComponent<UILabel> ().color = new Color (0f, 1f, 1f);
										gameObject.GetComponent<UILabel> ().text = "已登錄";
										btn.normalSprite = "btn_Logo_0";
										btn.hoverSprite = "btn_Logo_1";
										btn.pressedSprite = "btn_Logo_1";
										bg.spriteName = "btn_Logo_0";
										Debug.Log ("已登錄");
										loginstate = true;
										logoutstate = false;
								}
						} else {
								if (logoutstate == false) {
										gameObject.GetComponent<UILabel> ().color = Color.white;
										gameObject.GetComponent<UILabel> ().text = "未登錄";
										btn.normalSprite = "btn_Logo_1";
										btn.hoverSprite = "btn_Logo_0";
										btn.pressedSprite = "btn_Logo_0";
										bg.spriteName = "btn_Logo_1";
										Debug.Log ("未登录");
										logoutstate = true;
										loginstate = false;
								}
						}
						connectstate = false;
				} else {
						if (connectstate == false) {
								gameObject.GetComponent<UILabel> ().color = Color.white;
								gameObject.GetComponent<UILabel> ().text = "網絡已斷開";
								btn.normalSprite = "btn_Logo_1";
								btn.hoverSprite = "btn_Logo_0";
								btn.pressedSprite = "btn_Logo_0";
								bg.spriteName = "btn_Logo_1";
								connectstate = true;
								loginstate = false;
								logoutstate = false;
								Debug.Log ("网络已断开");
						}
				}
		}
}
