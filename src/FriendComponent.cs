/*
 * Renders a friend row or a search-result row. SetData keeps friend mode, where the chat button
 * opens the message popup. SetDataSearch switches to search mode, where the same button sends one
 * friend request and then disables itself. Search results that are already friends get a disabled
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendComponent : MonoBehaviour {
	[SerializeField]
	Text lblUsername;
	[SerializeField]
	Text lblLevel;
	[SerializeField]
	Text lblMoney;
	[SerializeField]
	Text lblDiamon;
	[SerializeField]
	GameObject avatar;
	[SerializeField]
	Button btnChat;
	[SerializeField]
	public Button btnClick;

	FriendModel _data;
	bool TabFriend = true;


	public void SetData(FriendModel data){
		_data = data;
		lblUsername.text = data.userName;
		lblDiamon.text = MPHelper.FormatMoney (data.diamon);
		lblMoney.text = MPHelper.FormatMoney (data.money);
		lblLevel.text = "Level "+data.level.ToString();
	}

	public void SetDataSearch(FriendModel data){
		_data = data;
		TabFriend = false;

		lblUsername.text = data.userName;
		lblDiamon.text = MPHelper.FormatMoney (data.diamon);
		lblMoney.text = MPHelper.FormatMoney (data.money);
		lblLevel.text = "Level "+data.level.ToString();

		if (data.isFriends) {
			btnChat.interactable = false;
		}
	}

	public void ChatAction(){
		if (TabFriend) {
			BaseGameController.topController.ShowPopupSendMSg (_data);	
		} else {
			btnChat.interactable = false;
			UDPConnection.getInstance ().sendRequest (RequestDataModel.AddFriend (_data.uid));
		}

	}

	/// <summary>
	/// Sends the accept or decline choice and destroys the row at once, without waiting for a
	/// reply.
	/// </summary>
	public void AcceptFriendAction(bool accept){
		UDPConnection.getInstance ().sendRequest (RequestDataModel.AcceptRequest (accept,_data.uid));
		Destroy (gameObject);
	}
	
}
