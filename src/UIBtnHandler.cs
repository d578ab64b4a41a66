/*
 * Handles the active-card button. A logged-in role goes straight to SenceChange.ChangeSence;
 * otherwise a login dialog is shown. The dialog and its login panel are instantiated from
 * Resources on first use and cached. Later clicks reactivate the cached dialog and rebuild only
 * the panel if it has been destroyed.
 */
using UnityEngine;

public class UIBtnHandler : MonoBehaviour {
    private GameObject _dialog;
    private GameObject _dialogLogin;
	// Use this for initialization
	void Start () {
	
	}

    public void OnClickActiveCard()
    {
		if(Game.role.isLogin){
			gameObject.GetComponent<SenceChange>().ChangeSence();
			return;
		}
		
		if (_dialog == null)
        {
            _dialog = Instantiate(Resources.Load("UIPrefabs/Dialog/UI_Dialog")) as GameObject;
            _dialog.transform.localPosition = new Vector3(0f, 0f, -3f);
            _dialog.transform.localScale = new Vector3(1f, 1f, 1f);
            _dialog.name = "UI_Dialog";

			_dialogLogin = Instantiate(Resources.Load("UIPrefabs/Dialog/UI_Dialog_Panel_Login"))as GameObject;
			// The panel is parented under the dialog's child named Camera, so the prefab must
			// contain it; local position and scale are set after parenting.
			_dialogLogin.transform.parent = _dialog.transform.FindChild("Camera");
			_dialogLogin.transform.localPosition = new Vector3(0f,0f,0f );
			_dialogLogin.transform.localScale = new Vector3(1f,1f,1f);
			_dialogLogin.name = "UI_Dialog_Panel_Login";
        }
        else 
        {
			_dialog.SetActive(true);
			if(_dialogLogin == null){
				_dialogLogin = Instantiate(Resources.Load("UIPrefabs/Dialog/UI_Dialog_Panel_Login"))as GameObject;
				_dialogLogin.transform.parent = _dialog.transform.FindChild("Camera");
				_dialogLogin.transform.localPosition = new Vector3(0f,0f,0f );
				_dialogLogin.transform.localScale = new Vector3(1f,1f,1f);
				_dialogLogin.name = "UI_Dialog_Panel_Login";
			}
        }
    }
	
	

	
}
