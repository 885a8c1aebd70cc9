/*
 * Fills a mailbox row from either model. The EmailModel overload shows money, while the MsgModel
 * overload hides the money label.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmailModel{
	public string userName;
	public string avatar;
	public int msgID;
	public string timeSend;
	public string msg;
	public double money;
	public bool isRead;

}
public class EmailComponent : MonoBehaviour {
	[SerializeField]
	GameObject iconNew;
	[SerializeField]
	GameObject avatar;
	[SerializeField]
	Text lblMoney;
	[SerializeField]
	Text lblUserName;
	[SerializeField]
	Text lblTime;
	[SerializeField]
	Text lblMsg;
	EmailModel _emailModel;
	MsgModel _msgModel;

	public void SetData(EmailModel _data){
		_emailModel = _data;
		lblMoney.text = MPHelper.FormatMoney(_data.money);
		lblUserName.text = _data.userName;
		lblTime.text = _data.timeSend;
		lblMsg.text = _data.msg;


		// The new icon is only ever switched off, so a row stays marked new unless its data says
		// read.
		if (_data.isRead) {
			iconNew.SetActive (false);
		}
	}

	public void SetData(MsgModel _data){
		_msgModel = _data;
	
		lblMoney.enabled = false;
		lblUserName.text = _data.UserName;
		lblTime.text = _data.DateTime;
		lblMsg.text = _data.Content;

		if (_data.IsRead == 1) {
			iconNew.SetActive (false);
		}
	}

	/// <summary>
	/// The click handler reads _msgModel, so it depends on the row having been filled by the
	/// MsgModel overload. It opens the detail popup first, then marks the message read locally and
	/// hides the new icon.
	/// </summary>
	public void onclick(){
		BaseGameController.topController.ShowPopupMsgDetail (_msgModel,0,gameObject);
		_msgModel.IsRead = 1;
		iconNew.SetActive (false);

	}
}
