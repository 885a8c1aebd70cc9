using System.Collections;
using UnityEngine;

/// <summary>
/// An emoticon bubble by a seat: the sprite Image/Emotion/{name}, gone after a few seconds.
/// </summary>
public class ChatInGame : MonoBehaviour
{
	public void setChatData (int pos, string emotion)
	{
		StartCoroutine (setEmotion (emotion));
		Destroy (gameObject, 3f);
	}

	private IEnumerator setEmotion (string emotion)
	{
		ResourceRequest request = Resources.LoadAsync ("Image/Emotion/" + emotion, typeof(Sprite));
		yield return request;
		GetComponent<SpriteRenderer> ().sprite = (Sprite)request.asset;
	}
}
