using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The requests to the server. Key "0" is the command, which the reply carries back.
/// </summary>
public static class RequestDataModel
{
	static JSONObject Request (int cmd)
	{
		JSONObject json = new JSONObject (JSONObject.Type.OBJECT);
		json.AddField ("0", cmd);
		return json;
	}

	/// <summary>
	/// The fields as a query string: 0=98&amp;3=12.
	/// </summary>
	public static string GetStringHttpRequest (JSONObject form)
	{
		return string.Join ("&", form.keys.Select ((key, i) => Uri.EscapeDataString (key) + "=" + Uri.EscapeDataString (form.list [i].Value ())));
	}

	public static JSONObject GetAppConfig ()
	{
		JSONObject json = Request (98);
		json.AddField ("a", BaseGameController.appConfig.ClientType);
		json.AddField ("b", BaseGameController.appConfig.Version);
		return json;
	}

	public static JSONObject GetShopList ()
	{
		JSONObject json = Request (97);
		json.AddField ("3", BaseGameController.myPlayer.userId);
		return json;
	}

	public static JSONObject PingToServer ()
	{
		return Request (2101);
	}

	public static JSONObject NapTheAction (string code, string serial, int type)
	{
		JSONObject json = Request (96);
		json.AddField ("a", code);
		json.AddField ("b", serial);
		json.AddField ("c", type);
		return json;
	}

	public static JSONObject TradingDiamonToGold (double diamon)
	{
		JSONObject json = Request (75);
		json.AddField ("a", diamon);
		return json;
	}

	/// <summary>
	/// The store's receipt of an in-app purchase, for the server's verdict {code, msg, money}.
	/// </summary>
	public static JSONObject VerifyIap (string productId, string transactionId, string receipt)
	{
		JSONObject json = Request (80);
		json.AddField ("3", BaseGameController.myPlayer.userId);
		json.AddField ("7", productId);
		json.AddField ("a", transactionId);
		json.AddField ("b", receipt);
		return json;
	}

	public static JSONObject GetCapCha ()
	{
		return Request (81);
	}

	/// <summary>
	/// The phone card of that value owed to the player, for carrier type; answered by 85.
	/// </summary>
	public static JSONObject GetCardLucky (int type, long money)
	{
		JSONObject json = Request (85);
		json.AddField ("c", type);
		json.AddField ("6", money);
		return json;
	}

	/// <summary>
	/// A friend request to uid; answered by 74.
	/// </summary>
	public static JSONObject AddFriend (int uid)
	{
		JSONObject json = Request (74);
		json.AddField ("3", uid);
		json.AddField ("b", 0);
		return json;
	}

	/// <summary>
	/// Accepts (b = 1) or declines (b = 2) the request of uid; answered by 74.
	/// </summary>
	public static JSONObject AcceptRequest (bool accept, int uid)
	{
		JSONObject json = Request (74);
		json.AddField ("3", uid);
		json.AddField ("b", accept ? 1 : 2);
		return json;
	}

	/// <summary>
	/// A message to uid; answered by 66 (82 is the money update).
	/// </summary>
	public static JSONObject sendEmailToFriend (int uid, string msg)
	{
		JSONObject json = Request (66);
		json.AddField ("3", uid);
		json.AddField ("a", msg);
		return json;
	}

	/// <summary>
	/// A page of the player's friends (b = 1: only those online); answered by 73.
	/// </summary>
	public static JSONObject GetListFriends (int page, bool online)
	{
		JSONObject json = Request (73);
		json.AddField ("3", BaseGameController.myPlayer.userId);
		json.AddField ("a", page);
		json.AddField ("b", online ? 1 : 0);
		return json;
	}

	/// <summary>
	/// A page of the friend requests the player received; answered by 72.
	/// </summary>
	public static JSONObject GetListFriendRequest (int page)
	{
		JSONObject json = Request (72);
		json.AddField ("3", BaseGameController.myPlayer.userId);
		json.AddField ("a", page);
		return json;
	}

	/// <summary>
	/// The players whose name holds text; answered by 71.
	/// </summary>
	public static JSONObject FindFriend (string text)
	{
		JSONObject json = Request (71);
		json.AddField ("3", BaseGameController.myPlayer.userId);
		json.AddField ("a", text);
		return json;
	}

	/// <summary>
	/// The player's messages; answered by 67.
	/// </summary>
	public static JSONObject GetListMsg ()
	{
		return Request (67);
	}

	/// <summary>
	/// Reads (and marks read) one message; answered by 69 with its content.
	/// </summary>
	public static JSONObject ReadMsg (long msgId)
	{
		JSONObject json = Request (69);
		json.AddField ("7", msgId);
		return json;
	}

	public static JSONObject DeleteMsg (long msgId)
	{
		JSONObject json = Request (70);
		json.AddField ("7", msgId);
		return json;
	}

	/// <summary>
	/// The top players of one TopUserType; answered by 93.
	/// </summary>
	public static JSONObject getTopUser (int type)
	{
		JSONObject json = Request (93);
		json.AddField ("a", type);
		return json;
	}

	/// <summary>
	/// The player's own profile; answered by 94.
	/// </summary>
	public static JSONObject GetProfile ()
	{
		return Request (94);
	}

	/// <summary>
	/// Another player's profile; answered by 94 with that player's uid in "3".
	/// </summary>
	public static JSONObject GetOtherProfile (int userId)
	{
		JSONObject json = Request (94);
		json.AddField ("3", userId);
		return json;
	}

	/// <summary>
	/// Same keys as the profile (94); sex -1 keeps it. Answered by 95.
	/// </summary>
	public static JSONObject UpdateProfile (string displayName, string email, string mobile, string sex, string userId)
	{
		JSONObject json = Request (95);
		json.AddField ("b", displayName);
		json.AddField ("k", email);
		json.AddField ("j", mobile);
		json.AddField ("a", sex);
		json.AddField ("3", userId);
		return json;
	}

	public static JSONObject ChangePassWord (string oldPass, string newPass)
	{
		JSONObject json = Request (35);
		json.AddField ("a", oldPass);
		json.AddField ("b", newPass);
		return json;
	}

	/// <summary>
	/// Guest login by the device's id; answered by 99 with the player.
	/// </summary>
	public static JSONObject Login (string deviceId)
	{
		JSONObject json = Request (99);
		json.AddField ("a", deviceId);
		return json;
	}

	/// <summary>
	/// The arena rooms of a tab (1, 2, 3; -1 lets the server pick); answered by 17.
	/// </summary>
	public static JSONObject GetListRoom (int type)
	{
		JSONObject json = Request (17);
		json.AddField ("b", type);
		return json;
	}

	/// <summary>
	/// A seat in an arena room (empty: any room); answered by 18 with the match as 21 has it.
	/// </summary>
	public static JSONObject JoinRoom (string roomId)
	{
		JSONObject json = Request (18);
		json.AddField ("8", roomId);
		return json;
	}

	public static JSONObject RejoinArenaMatch (float matchID)
	{
		JSONObject json = Request (21);
		json.AddField ("8", (int)matchID);
		return json;
	}

	public static JSONObject GetListNews ()
	{
		return Request (92);
	}

	public static JSONObject GetDetailNews (int idNews)
	{
		JSONObject json = Request (91);
		json.AddField ("7", idNews);
		return json;
	}

	public static JSONObject GetVip68UserInfo ()
	{
		return Request (36);
	}

	/// <summary>
	/// Logs in (isLogin 1) or registers (0) a partner account and links it to the player; answered by 37.
	/// </summary>
	public static JSONObject SyncUSerSolrenex (string user, string pass, int isLogin)
	{
		JSONObject json = Request (37);
		json.AddField ("4", user);
		json.AddField ("a", pass);
		json.AddField ("b", isLogin);
		return json;
	}

	/// <summary>
	/// Links the Facebook account; answered by 14.
	/// </summary>
	public static JSONObject SyncFacebookID (string fbUserId)
	{
		JSONObject json = Request (14);
		json.AddField ("a", fbUserId);
		return json;
	}

	/// <summary>
	/// The reward of a Facebook mission (1 invite, 2 share); answered by 15.
	/// </summary>
	public static JSONObject GetFacebookGift (int kind)
	{
		JSONObject json = Request (15);
		json.AddField ("b", kind);
		return json;
	}

	/// <summary>
	/// The login-day rewards (64) and the online-time rewards (65) the player may claim now.
	/// </summary>
	public static JSONObject GetLoginInfo ()
	{
		return Request (64);
	}

	public static JSONObject GetOnlineInfo ()
	{
		return Request (65);
	}

	/// <summary>
	/// Claims free gold: reward id of type 1 (login day) or 2 (online time); answered by 63 with the money.
	/// </summary>
	public static JSONObject GetFreeMoney (int id, int type)
	{
		JSONObject json = Request (63);
		json.AddField ("7", id);
		json.AddField ("b", type);
		return json;
	}

	/// <summary>
	/// A seat at an online table; answered by 90 (a new table) or 88 (joining one).
	/// </summary>
	public static JSONObject QuickPlay (int userId)
	{
		JSONObject json = Request (90);
		json.AddField ("3", userId);
		return json;
	}

	/// <summary>
	/// A shot at a world point from the player's gun; the table gets it as 1.
	/// </summary>
	public static JSONObject UserShot (Vector3 position, User player, int matchID, int type)
	{
		JSONObject json = Request (1);
		json.AddField ("8", matchID);
		json.AddField ("a", position.x);
		json.AddField ("b", position.y);
		json.AddField ("c", type);
		json.AddField ("d", player.gunID);
		return json;
	}

	/// <summary>
	/// The player's own bullet hit a fish; answered by 2 when the fish is caught.
	/// </summary>
	public static JSONObject FishHasShot (int fishId)
	{
		JSONObject json = Request (2);
		json.AddField ("a", fishId);
		return json;
	}

	public static JSONObject ChangeGunID (int gunId)
	{
		JSONObject json = Request (3);
		json.AddField ("d", gunId);
		return json;
	}

	/// <summary>
	/// The table's time and next maps; answered by 6 (with each seat's money).
	/// </summary>
	public static JSONObject GetNextMap ()
	{
		return Request (6);
	}

	public static JSONObject getPlayerInfoInPos (int pos)
	{
		JSONObject json = Request (10);
		json.AddField ("c", pos);
		return json;
	}

	public static JSONObject userChat (string msg)
	{
		JSONObject json = Request (86);
		json.AddField ("2", msg);
		return json;
	}

	/// <summary>
	/// Back to the player's seat at the table; answered by 9 with the table as a join (88) has it.
	/// </summary>
	public static JSONObject RejoinMatch (float matchID)
	{
		JSONObject json = Request (9);
		json.AddField ("8", (int)matchID);
		return json;
	}

	public static JSONObject cancelMatch ()
	{
		return Request (89);
	}

	/// <summary>
	/// The offline play since the last sync (MatchManager); answered by 76 with the money the
	/// server took from it.
	/// </summary>
	public static JSONObject SyncOfflineMatch (MatchManager match)
	{
		JSONObject json = Request (76);
		json.AddField ("a", match.StartMoney);
		json.AddField ("b", match.LastMoney);
		json.AddField ("c", match.TotalMoney);
		json.AddField ("d", match.FireMoney);
		json.AddField ("e", match.TotalBoss);
		json.AddField ("f", match.HashKeySync);
		return json;
	}
}
