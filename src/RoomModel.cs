/*
 * Describes one room in a lobby list, parsed from a "|"-separated string.
 */
using System;
using UnityEngine;

[Serializable]
public class RoomModel
{
    [SerializeField]
    public int stt;
    [SerializeField]
    public int roomID;
    [SerializeField]
    public double roomBet;
    [SerializeField]
    public int numbPlayer;
    [SerializeField]
    public bool isPlaying;

    public RoomModel ()
	{
	}

	public void PasterRespone (string response)
	{
		

		string[] rpSplit = response.Split (new string[]{"|"}, StringSplitOptions.None);
		// Exactly four fields are required, and any other count leaves everything unchanged. For
		// example, "12|1000.5|3|1" gives room 12, bet 1000.5, 3 players and playing true. stt is
		// not set here.
		if (rpSplit.Length == 4) {
			roomID = int.Parse(rpSplit [0]);
			roomBet = Double.Parse (rpSplit [1], System.Globalization.CultureInfo.InvariantCulture);
			numbPlayer = Int16.Parse (rpSplit [2]);
			isPlaying = Int16.Parse (rpSplit [3]) == 1;
		}
	}
}
