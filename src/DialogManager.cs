using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A popup's panel: shows and hides it, holds its message, and closes the popup on btnClose.
/// </summary>
public class DialogManager : MonoBehaviour
{
	public Text contentText;
	public Button btnClose;
	public Button btn1;
	public Button btn2;

	void Awake ()
	{
		if (btnClose != null) {
			btnClose.onClick.AddListener (CloseAction);
		}
	}

	public void showDialog (bool show)
	{
		gameObject.SetActive (show);
	}

	public void setNotificationText (string msg)
	{
		contentText.text = msg;
	}

	/// <summary>
	/// Hides the panel and removes the whole popup, unless a scene holds the popup under its
	/// canvas (Home's missions and help), which opens it again.
	/// </summary>
	public void CloseAction ()
	{
		showDialog (false);
		var popup = GetComponentInParent<CanvasManager> ();
		if (popup == null || popup.transform.parent == null) {
			Destroy (transform.root.gameObject, 0.3f);
		}
	}
}
