using UnityEngine;

/// <summary>
/// The chat log of a table's chat dialog: a row for each line, copied from the row template.
/// </summary>
public class ChatController : MonoBehaviour
{
	[SerializeField]
	GameObject chatItem;

	public void UpdateChat (ChatModel chat)
	{
		GameObject row = Instantiate (chatItem, chatItem.transform.parent);
		row.SetActive (true);
		row.GetComponent<ChatItemController> ().LoadChatData (chat);
	}
}
