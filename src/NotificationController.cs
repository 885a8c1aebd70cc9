using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short notice on the table (a player joined or left), gone after a few seconds.
/// </summary>
public class NotificationController : MonoBehaviour
{
	[SerializeField]
	Text lblContent;

	public void ChangeContent (string content)
	{
		lblContent.text = content;
		Destroy (gameObject, 3f);
	}
}
