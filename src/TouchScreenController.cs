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
			BaseGameController.topController.TouchOnScreen (position);
		}
	}
}
