/*
 * One leaderboard row. uid, point and username are kept as raw strings, rank and level are parsed
 * as int, and killBoss and arenaWin are read only when present. PasterRespone sets neither avatar
 * nor topType.
 */
using System;
using UnityEngine;

[Serializable]
public class TopUserModel
{
	[SerializeField]
	public string uid;
	[SerializeField]
	public string point;
	[SerializeField]
	public string username;
	[SerializeField]
	public string avatar = String.Empty;
	[SerializeField]
	public int rank;
	[SerializeField]
	public int level;
	[SerializeField]
	public int killBoss;
	[SerializeField]
	public int arenaWin;
	[SerializeField]
	public TopUserType topType;


	public TopUserModel ()
	{
	}

    public void PasterRespone(System.Collections.IDictionary playerData)
    {
        uid = playerData["3"].ToString();
		username = playerData ["4"].ToString ();
		point = playerData ["5"].ToString ();
		rank = int.Parse (playerData ["a"].ToString ());
		level = int.Parse (playerData ["c"].ToString ());

		// Missing optional keys keep the current values, which start at 0.
		if (playerData ["e"] != null) {
			killBoss = int.Parse (playerData ["e"].ToString ());
		}

		if (playerData ["f"] != null) {
			arenaWin = int.Parse (playerData ["f"].ToString ());
		}
	}
}
