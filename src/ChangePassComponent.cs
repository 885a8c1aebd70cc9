/*
 * Checks the three password fields in a fixed order and shows only the first failing message. It
 * sends the change request and shows a loading message only when every check passes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangePassComponent : MonoBehaviour {


	[SerializeField]
	private InputField _txtOldPass;
	[SerializeField]
	private InputField _txtNewPass;
	[SerializeField]
	private InputField _txtRePass;


	public void ChangePassAction(){

		if (_txtOldPass.text.Length == 0) {
			BaseGameController.topController.showNotificationmsg ("Mật khẩu cũ không được để trống");
			return;
		}
		if (_txtNewPass.text.Length == 0) {
			BaseGameController.topController.showNotificationmsg ("Mật khẩu mới không được để trống");
			return;
		}

		if (_txtRePass.text.Length == 0) {
			BaseGameController.topController.showNotificationmsg ("Nhập lại mật khẩu không được để trống");
			return;
		}

		// The new password must be 6 to 20 characters inclusive, so 5 or 21 characters are
		// rejected. This runs before the retype comparison, so a too-short password reports its
		// length even when the retyped copy differs.
		if(_txtNewPass.text.Length < 6 || _txtNewPass.text.Length > 20){

			BaseGameController.topController.showNotificationmsg("mật khẩu phải từ 6 đến 20 ký tự");
			return;
		}

		// This is an exact, case-sensitive string comparison of the new and retyped fields.
		if (_txtNewPass.text != _txtRePass.text) {
			BaseGameController.topController.showNotificationmsg ("Nhập lại mật khẩu không đúng");
			return;
		}

		BaseGameController.topController.sendDataToSever (RequestDataModel.ChangePassWord(_txtOldPass.text,_txtNewPass.text));
		BaseGameController.topController.showProgressLoading ("Đổi MK...");
	}
}
