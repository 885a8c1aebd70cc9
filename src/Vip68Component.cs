/*
 * Keeps at most one login or register popup. Each action destroys the current popup before loading
 * a prefab from Resources, instantiating it, and opening its dialog.
 */
using UnityEngine;

public class Vip68Component : MonoBehaviour {
	GameObject popup;


	public void LoginAction(){
		// Destroying the existing popup first prevents a login and a register popup from being
		// open at the same time.
		if (popup != null) {
			Destroy (popup);
		}
		GameObject prefab = (Resources.Load ("UI/PopupLoginSolrenex")) as GameObject;
		popup = Instantiate (prefab);
		// The dialog is reached through the instance's CanvasManager, so the prefab's root must
		// carry that component.
		popup.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().showDialog (true);
	}

	public void RegisterAction()
	{
		if (popup != null) {
			Destroy (popup);
		}
		GameObject prefab = (Resources.Load ("UI/PopupRegisterSolrenex")) as GameObject;
		popup = Instantiate (prefab);
		popup.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().showDialog (true);
	}
	public void ClosePopup()
	{
		if (popup != null) {
			Destroy (popup);
		}
	}
}
