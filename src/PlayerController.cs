/*
 * Binds one User to a seat's UI. setUser shows or hides the Info panel and fills in the name,
 * money and avatar. The money methods change the stored amount and redraw the Money label.
 * updateMoney and SyncMoney also copy the result to BaseGameController.myPlayer when this seat
 * holds the local user, while SyncSeatMoney changes only this seat. UserchatMsg clones the ChatMsg
 * template beside itself as a short-lived bubble.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UIWidgetsSamples;
public class PlayerController : MonoBehaviour {
	public int pos;
	[SerializeField]
	public User player;
	[SerializeField]
	public GameObject Info;
	[SerializeField]
	public GameObject Money;
	[SerializeField]
	public GameObject Avatar;
	[SerializeField]
	public GameObject UserName;
	[SerializeField]
	public GameObject Profile;
	[SerializeField]
	public GameObject gunShot;
	[SerializeField]
	public GameObject Gun;
	[SerializeField]
	public GameObject ChatMsg;
	[SerializeField]
	protected static Dictionary<string, Texture2D> Cache = new Dictionary<string, Texture2D>();
	
	public void setUser(User _player){
		player = _player;
		// A null player hides the whole Info panel, and its labels keep their old text.
		if (player == null) {
			Info.SetActive(false);
		} else {
			Info.SetActive(true);
			updateInfo ();
		}
	}

	private void updateInfo(){
		if (player == null) {
			return;
		}
		Text name = UserName.GetComponent<Text> ();
		name.text = player.UserName;
		Text money = Money.GetComponent<Text> ();
		money.text = MPHelper.FormatMoney(player.Money);
		ListViewImagesComponent avatar = Info.GetComponent<ListViewImagesComponent> ();
		// The avatar is requested only on a local-area connection, such as Wi-Fi or cable; on
		// carrier data the image shown before is left in place.
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			var item = new ListViewImagesItem ();
			item.Url = player.getAvatarUrl();
			item.Height = 50f;
			avatar.SetData(item);
		}
	}

	public void updateMoney(float _money){
		// The argument is a delta, and a negative result is clamped: Money 30 with _money -50
		// gives -20, which is stored as 0.
		player.Money += _money;
		if (player.Money < 0) {
			player.Money = 0;
		}
		if (player.userId == BaseGameController.myPlayer.userId) {
			BaseGameController.myPlayer.Money = player.Money;
		}
		Text money = Money.GetComponent<Text> ();
		money.text = MPHelper.FormatMoney(player.Money);
	}
	public void SyncMoney(double _money){
		// Replaces the amount outright instead of adding to it, and applies no clamp.
		player.Money = _money;
		if (player.userId == BaseGameController.myPlayer.userId) {
			BaseGameController.myPlayer.Money = player.Money;
		}
		Text money = Money.GetComponent<Text> ();
		money.text = MPHelper.FormatMoney(player.Money);
	}

	public void SyncSeatMoney(double _money){
		player.Money = _money;
		Text money = Money.GetComponent<Text> ();
		money.text = MPHelper.FormatMoney(player.Money);
	}
	public User getPlayer(){
		return player;
	}
	public void UserchatMsg(ChatModel _chatData)
	{
		GameObject ObjChat = Instantiate(ChatMsg, ChatMsg.transform.position, Quaternion.identity);
		ObjChat.SetActive (true);
		// Parenting to the template's parent puts the bubble in the same layout as the template,
		// which itself stays untouched.
		ObjChat.transform.SetParent (ChatMsg.transform.parent);
		ObjChat.GetComponent<ChatItemConponent> ().ShowChatMsg(_chatData);
		ObjChat.transform.localScale = new Vector3 (1f, 1f, 1f);
		// The clone removes itself after 4 seconds, so repeated messages stack as separate
		// bubbles.
		Destroy (ObjChat, 4.0f);
	}
}
