/*
 * Sends the typed text to the friend stored by setPlayerData through UDPConnection. setPlayerData
 * must run first, because SendMsgAction reads friends.uid.
 */
using UnityEngine;
using UnityEngine.UI;

public class SendMsgController : MonoBehaviour {
	[SerializeField]
	private InputField txtMsg;
	[SerializeField]
	private GameObject playerInfo;
	private FriendModel friends;

	public void SendMsgAction () {
		// Empty input sends nothing.
		if(txtMsg.text.Length == 0)
			return;
		UDPConnection.getInstance ().sendRequest (RequestDataModel.sendEmailToFriend(friends.uid, txtMsg.text));
		// The field is cleared right after the request goes out, and a loading indicator is shown.
		txtMsg.text = string.Empty;
		BaseGameController.topController.showProgressLoading ("Gửi tin nhắn...");
	}
			

	public void setPlayerData(FriendModel _data){
		friends = _data;
		playerInfo.GetComponent<FriendComponent> ().SetData (_data);
	}
}
