using UnityEngine;

/// <summary>
/// The play area's tap: the tapped point, in world units, goes to the scene's controller.
/// </summary>
public class TouchScreenController : MonoBehaviour
{
	void Update ()
	{
		if (Input.GetMouseButtonDown (0)) {
			Vector3 position = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			position.z = 0;
			// a tap on a control (the gun, its buttons, the menu: layer UI) is the control's, not a shot
			if (Physics2D.OverlapPoint (position, LayerMask.GetMask ("UI")) != null) {
				return;
			}
			BaseGameController.topController.TouchOnScreen (position);
		}
	}
}
