using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Login scene: logs the player in as a guest named by the device's id and goes to Home on the
/// reply (99). When play is offline, the player saved for offline play goes to Home instead.
/// </summary>
public class LoginController : BaseGameController
{
	public void LoginAction ()
	{
		if (_playOffline) {
			myPlayer = appConfig.GetPlayerOfflineData ();
			myPlayer.matchID = 0;
			goToScecen ("Home");
			return;
		}
		showProgressLoading ("Đăng nhập...");
		sendDataToSever (RequestDataModel.Login (SystemInfo.deviceUniqueIdentifier));
	}

	public override void pasterDataResponse (IDictionary response)
	{
		base.pasterDataResponse (response);
		if (response ["1"] == null || Convert.ToInt32 (response ["1"].ToString ()) == 0) {
			return;
		}
		if (int.Parse (response ["0"].ToString ()) == 99) {
			UnityMainThreadDispatcher.Instance ().Enqueue (() => goToScecen ("Home"));
		}
	}
}
