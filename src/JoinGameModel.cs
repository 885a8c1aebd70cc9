/*
 * Parses the reply for joining a regular match: match id, map ids, start time and an optional
 * match number, then one User for each entry under "f". Unlike the arena reply, it carries no
 * status, minbet, watch or point.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Network.Model;

[Serializable]
public class JoinGameModel : BaseResponse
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
	public List<User> listPlayer = new List<User> ();
	[SerializeField]
	public string next_map_id = string.Empty;
	[SerializeField]
	public string fish_id_die = string.Empty;

	public JoinGameModel () : base()
	{
	}

	public void PasterRespone (System.Collections.IDictionary response)
	{

		// Kept in a float, so ids above 16,777,216 lose precision.
		matchID = int.Parse (response ["8"].ToString ());
		map_id = response ["i"].ToString ();
		this.time_start = float.Parse (response ["h"].ToString ());
		next_map_id = response ["k"].ToString ();
		fish_id_die = response ["g"].ToString ();

		if (response ["a"] != null) {
			this.matchNum = Int16.Parse (response ["a"].ToString ());
		}

		var players = (System.Collections.IList)response ["f"];
		
		// Players are appended and never cleared, so a second call on the same instance duplicates
		// them. Each element must cast to IDictionary.
		for (int i = 0; i < players.Count; i++) {
			var playerData = (System.Collections.IDictionary)players [i];
			var player = new User ();
			player.userId = System.Convert.ToInt32 (playerData ["3"].ToString ());
			player.level = System.Convert.ToInt32 (playerData ["b"].ToString ());
			player.postion = System.Convert.ToInt32 (playerData ["d"].ToString ());
			player.Avatar = playerData ["c"].ToString ();
			player.UserName = playerData ["4"].ToString ();
			player.gunID = Convert.ToInt16 (playerData ["e"].ToString ());
			player.Money = System.Convert.ToDouble (playerData ["6"].ToString ());
			this.listPlayer.Add (player);
		}
		  
	}

}
