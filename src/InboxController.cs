using System.Collections;
using UnityEngine;

/// <summary>
/// The player's messages, reached from Home's unread badge: one EmailComponent row a message.
/// A row opens the message (read: 69 fills the detail popup); the popup deletes it.
/// </summary>
public class InboxController : BaseGameController {
	[SerializeField] GameObject listMsgUI;
	[SerializeField] GameObject msgCellInstance;
	MsgModel _msgSelect;
	GameObject _cellSelect;

	protected override void Start () {
		base.Start ();
		showProgressLoading ("Đang tải dữ liệu...");
		sendDataToSever (RequestDataModel.GetListMsg ());
	}

	public override void pasterDataResponse (IDictionary response) {
		base.pasterDataResponse (response);
		if (response ["1"] == null || System.Convert.ToInt32 (response ["1"].ToString ()) == 0) {
			return;
		}
		if (int.Parse (response ["0"].ToString ()) == 67) {
			IList _listMsg = (IList)response ["e"];
			UnityMainThreadDispatcher.Instance ().Enqueue (() => {
				foreach (IDictionary item in _listMsg) {
					MsgModel msg = new MsgModel ();
					msg.PasterDataMsg (item);
					GameObject _cell = (GameObject)Instantiate (msgCellInstance);
					_cell.transform.SetParent (listMsgUI.transform);
					_cell.transform.localScale = new Vector3 (1f, 1f, 1f);
					_cell.GetComponent<EmailComponent> ().SetData (msg);
				}
			});
		}
	}

	/// <summary>
	/// action 0: a row was clicked, ask for the message; 2: the detail popup deletes it, and its row goes.
	/// </summary>
	public override void ShowPopupMsgDetail (MsgModel _msgModel, int action, GameObject cellSelect) {
		if (action == 0) {
			if (_msgModel.IsRead == 0) {
				myPlayer.plugUnRead (-1);
			}
			_msgSelect = _msgModel;
			_cellSelect = cellSelect;
			showProgressLoading ("Đang tải dữ liệu...");
			sendDataToSever (RequestDataModel.ReadMsg (_msgModel.Id));
		} else if (action == 2) {
			sendDataToSever (RequestDataModel.DeleteMsg (_msgModel.Id));
			if (_msgModel == _msgSelect) {
				Destroy (_cellSelect);
			}
		}
	}

	public override void ShowPopupMsgDetail (IDictionary response) {
		GameObject popup = (GameObject)Instantiate (Resources.Load ("Prefab/PopupMsgDetail"));
		popup.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().showDialog (true);
		MsgDetailController detail = popup.GetComponent<CanvasManager> ().Dialog.GetComponent<MsgDetailController> ();
		detail.SetData (response);
		detail.setMsg (_msgSelect);
	}
}
