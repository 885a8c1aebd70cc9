/*
 * Holds a player's account data: money, level, item counts, match id, avatar and unread count.
 * PasterRespone fills it from a reply and then takes the item counts from the offline player data.
 * getAvatarUrl builds one of two URL forms, and plugUnRead adjusts the unread counter.
 */
using System;
using UnityEngine;
using System.Globalization;

[Serializable]
public class User
{
	[SerializeField]
	public double Money;
	[SerializeField]
	public bool OutMoney;
	[SerializeField]
	public int level;
	[SerializeField]
	public string UserName = string.Empty;
	[SerializeField]
	public int userId;
	[SerializeField]
	public bool watch;
	[SerializeField]
	public string Avatar = String.Empty;
	[SerializeField]
	public int postion = -1;
	[SerializeField]
	public int matchID;
	[SerializeField]
	public double diamon;
	[SerializeField]
	public int gunID = 1;
	[SerializeField]
	public int point;
	[SerializeField]
	public int numbBomd = 0;
	[SerializeField]
	public int numbMoiCau = 0;
	[SerializeField]
	public int numbLightning = 0;
	[SerializeField]
	public int UnreadMsg;

	public User ()
	{
	}

	public string moneyFormat ()
	{
		var ci = new CultureInfo ("en-US");
        // "C0" in en-US rounds to whole units and adds group commas, and the dollar sign is then
        // removed. For example, 1234567.8 becomes "1,234,568".
        return Money.ToString("C0", ci).Replace ("$", string.Empty);
	}

	public void PasterRespone (System.Collections.IDictionary response)
	{
		UserName = response ["4"].ToString ();
		Avatar = response ["a"].ToString ();
		userId = int.Parse (response ["3"].ToString ());
		Money = double.Parse (response ["5"].ToString ());
		level = int.Parse (response ["b"].ToString ());
		if (response ["j"] != null) {
			this.UnreadMsg = int.Parse (response ["j"].ToString ());
		}

		if (response ["f"] != null) {
			this.diamon = double.Parse (response ["f"].ToString ());
		}

		// matchID is reset to 0 when "e" is absent, unlike the other optional fields, which keep
		// their values.
		if (response ["e"] != null) {
			this.matchID = int.Parse (response ["e"].ToString ());
		} else {
			this.matchID = 0;
		}
		if (response ["g"] != null) {
			this.numbBomd = Int16.Parse (response ["g"].ToString ());
		}
		if (response ["h"] != null) {
			this.numbLightning = Int16.Parse (response ["h"].ToString ());
		}
		if (response ["i"] != null) {
			this.numbMoiCau = Int16.Parse (response ["i"].ToString ());
		}

		// These assignments run last, so the offline player data always decides numbBomd,
		// numbLightning and numbMoiCau, whatever the keys "g", "h" and "i" held.
		var playerData = BaseGameController.appConfig.GetPlayerOfflineData ();
		this.numbBomd = playerData.numbBomd;
		this.numbLightning = playerData.numbLightning;
		this.numbMoiCau = playerData.numbMoiCau;
	}

	

	public string getAvatarUrl ()
	{
		String url = String.Empty;
		// An Avatar shorter than four characters is appended to UrlAvatar, so "12" gives UrlAvatar
		// + "12.jpg". Longer values use UrlFBAvatar and also set SyncFb on the MissionManager
		// player data.
		if (Avatar.Length < 4) {
			url = BaseGameController.appConfig.gameConFig.UrlAvatar + Avatar + ".jpg";
		} else {
			url = BaseGameController.appConfig.gameConFig.UrlFBAvatar + Avatar + "/picture?type=normal";
			MissionManager.GetInstance().playerData.SyncFb = true;
		}
		Debug.Log ("avatar URL: " + url);
		return url;
	}

	public void plugUnRead (int data)
	{
		this.UnreadMsg += data;
		// Adds the delta and clamps at zero; for example, 2 unread plus -5 gives 0.
		if (this.UnreadMsg < 0) {
			this.UnreadMsg = 0;
		}
	}
}
