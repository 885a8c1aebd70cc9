using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Settings of the app: what is saved on the device (sound, vibration, the last login day, the
/// offline player and match), the server's config (reply 98) and where the server is.
/// </summary>
public class AppConfig
{
	public string devicetoken = string.Empty;
	public string welcomeText = string.Empty;
	public GameConfigModel gameConFig = new GameConfigModel ();
	public int serverDay;
	public string SafeText = string.Empty;
	public string CardExchangeText = string.Empty;
	// 1 = online quick play, 2 = offline play
	public int modeGame;
	public bool firstRunApp = true;
	public string Version = "1.0.0";
	public int ClientType = 1;
	public bool BackGroundSound = true;
	public bool Effect = true;
	public bool Vibrate = true;
	public List<FreeGoldModel> _listFreeDay = new List<FreeGoldModel> ();
	public List<FreeGoldModel> _listFreeGio = new List<FreeGoldModel> ();

	/// <summary>
	/// The game server as host:port, from the setting GAME_SERVER; HTTP and UDP share the port.
	/// </summary>
	public static string ServerAddress {
		get {
			var server = Environment.GetEnvironmentVariable ("GAME_SERVER");
			return string.IsNullOrEmpty (server) ? "127.0.0.1:8989" : server;
		}
	}

	public static string ServerHost { get { return ServerAddress.Split (':') [0]; } }

	public static int ServerPort { get { return int.Parse (ServerAddress.Split (':') [1]); } }

	public AppConfig ()
	{
	}

	public void GetAppConfig ()
	{
		serverDay = PlayerPrefs.GetInt ("serverDay", 0);
		BackGroundSound = PlayerPrefs.GetInt ("BackGroundSound", 1) == 1;
		// effect sounds (BaseController.Init) read the same "sound" key
		Effect = PlayerPrefs.GetInt ("sound", 1) == 1;
		Vibrate = PlayerPrefs.GetInt ("Vibrate", 1) == 1;
	}

	public void SaveAppConfig ()
	{
		PlayerPrefs.SetInt ("serverDay", serverDay);
		PlayerPrefs.SetInt ("BackGroundSound", BackGroundSound ? 1 : 0);
		PlayerPrefs.SetInt ("sound", Effect ? 1 : 0);
		PlayerPrefs.SetInt ("Vibrate", Vibrate ? 1 : 0);
	}

	/// <summary>
	/// Reply 98: a = cash-out on, b = arena on, c = currency, d and e = avatar URLs, f = fan page,
	/// g = mini-game URL, h = gems-to-gold rate, i = arena fire cost, j and k = the free gold of
	/// login days and of online time.
	/// </summary>
	public void PasterDataConfig (IDictionary response)
	{
		if (response ["a"] != null) {
			gameConFig.cashOut = int.Parse (response ["a"].ToString ()) == 1;
		}
		if (response ["b"] != null) {
			gameConFig.arena = int.Parse (response ["b"].ToString ()) == 1;
		}
		if (response ["c"] != null) {
			gameConFig.MAIN_CURRENCY = response ["c"].ToString ();
		}
		if (response ["d"] != null) {
			gameConFig.UrlAvatar = response ["d"].ToString ();
		}
		if (response ["e"] != null) {
			gameConFig.UrlFBAvatar = response ["e"].ToString ();
		}
		if (response ["f"] != null) {
			gameConFig.FbFanPage = response ["f"].ToString ();
		}
		if (response ["g"] != null) {
			gameConFig.gamebaiUrl = response ["g"].ToString ();
		}
		if (response ["h"] != null) {
			gameConFig.DiamonRate = double.Parse (response ["h"].ToString ());
		}
		if (response ["i"] != null) {
			gameConFig.ArenaFire = double.Parse (response ["i"].ToString ());
		}
		if (response ["j"] != null) {
			_listFreeDay = PasterFreeGold ((IList)response ["j"], 1);
		}
		if (response ["k"] != null) {
			_listFreeGio = PasterFreeGold ((IList)response ["k"], 2);
		}
	}

	List<FreeGoldModel> PasterFreeGold (IList data, int type)
	{
		var list = new List<FreeGoldModel> ();
		foreach (IDictionary item in data) {
			var model = new FreeGoldModel ();
			model.PasterRespone (item, type);
			list.Add (model);
		}
		return list;
	}

	/// <summary>
	/// Marks on the rewards of list whose id the server lists as claimable ("7" of each item).
	/// </summary>
	public void CheckFreeAvai (IList data, List<FreeGoldModel> list)
	{
		foreach (var model in list) {
			model.isOn = false;
			model.updateAvai (data);
		}
	}

	/// <summary>
	/// The player and items of offline play, kept on the device.
	/// </summary>
	public void SavePlayerOfflineData (User player)
	{
		PlayerPrefs.SetString ("PlayerOffline", JsonUtility.ToJson (player));
	}

	public User GetPlayerOfflineData ()
	{
		var data = PlayerPrefs.GetString ("PlayerOffline", string.Empty);
		return data.Length == 0 ? new User () : JsonUtility.FromJson<User> (data);
	}

	public MatchManager getMatchOfflineData ()
	{
		var data = PlayerPrefs.GetString ("MatchOffline", string.Empty);
		return data.Length == 0 ? new MatchManager () : JsonUtility.FromJson<MatchManager> (data);
	}

	public void SaveMatchOfflineData (MatchManager match)
	{
		PlayerPrefs.SetString ("MatchOffline", JsonUtility.ToJson (match));
	}
}
