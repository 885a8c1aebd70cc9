/*
 * Parses the reply for joining an arena match: first the match fields, then one User for each
 * entry in the list under "g". PasterRespone appends to listPlayer without clearing it, so parsing
 * twice into one instance duplicates the players.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class JoinGameArenaModel
{
	[SerializeField]
	public float matchID;
	[SerializeField]
	public float time_start;
	[SerializeField]
	public string map_id;
	[SerializeField]
	public int matchNum;
	[SerializeField]
	public int status;
	[SerializeField]
	public List<User> listPlayer = new List<User> ();
	[SerializeField]
	public string next_map_id = string.Empty;
	[SerializeField]
	public string fish_id_die = string.Empty;
	[SerializeField]
	public double minbet;

	public JoinGameArenaModel ()
	{
	}

	public void PasterRespone (System.Collections.IDictionary response)
	{
		// Parsed as int but stored in a float, which is exact only up to 16,777,216.
		matchID = int.Parse (response ["8"].ToString ());
		status = Int16.Parse (response ["l"].ToString ());
		map_id = response ["k"].ToString ();
		time_start = float.Parse (response ["i"].ToString ());
		next_map_id = response ["k"].ToString ();
		fish_id_die = response ["h"].ToString ();

		// Only "a" is checked for presence; the other keys are read unguarded.
		if (response ["a"] != null) {
			matchNum = Int16.Parse (response ["a"].ToString ());
		}

		minbet = double.Parse (response ["o"].ToString ());

		var players = (System.Collections.IList)response ["g"];
		// Each element must be an IDictionary, or the foreach cast throws. watch is true only when
		// "f" is 1. level, postion, gunID and point go through Convert.ToInt16, so they must fit
		// -32768..32767.
		foreach (System.Collections.IDictionary playerData in players) {
			var player = new User ();
			player.userId = System.Convert.ToInt32 (playerData ["3"].ToString ());
			player.level = System.Convert.ToInt16 (playerData ["b"].ToString ());
			player.postion = System.Convert.ToInt16 (playerData ["d"].ToString ());
			player.Avatar = playerData ["c"].ToString ();
			player.UserName = playerData ["4"].ToString ();
			player.gunID = System.Convert.ToInt16 (playerData ["e"].ToString ());
			player.Money = System.Convert.ToDouble (playerData ["6"].ToString ());
			player.watch = Convert.ToInt16 (playerData ["f"].ToString ()) == 1;
			player.point = Convert.ToInt16 (playerData ["n"].ToString ());
			this.listPlayer.Add (player);
		}
	}
}
