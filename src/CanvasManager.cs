using UnityEngine;

/// <summary>
/// Root of a popup: Dialog is the panel that carries its DialogManager and its controllers.
/// </summary>
public class CanvasManager : MonoBehaviour
{
	public GameObject Dialog;
}
