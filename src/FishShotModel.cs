/*
 * Parses a "#"-separated hit report in the order pos, fish_id, money, fishType; point is never
 * filled here.
 */
using System;
using UnityEngine;

[Serializable]
public class FishShotModel
{
	[SerializeField]
	public int fish_id;
	[SerializeField]
	public int fishType  ;
	[SerializeField]
	public int money ;
	[SerializeField]
	public int point ;
	[SerializeField]
	public int pos = -1; 

	public FishShotModel ()
	{
	}

	public void pasterRespone(string fishShotData)
	{
		string[] rpSplit = fishShotData.Split (new string[]{ "#" }, StringSplitOptions.None);
		// With fewer than four fields nothing changes and pos stays -1. For example, "2#105#300#7"
		// gives pos 2, fish_id 105, money 300 and fishType 7.
		if (rpSplit.Length >= 4) {
			money = int.Parse(rpSplit[2]);
			fish_id = int.Parse(rpSplit[1]);
			pos = int.Parse(rpSplit[0]);
			fishType = int.Parse(rpSplit[3]);
		}
	}

	public override string ToString ()
	{
		return string.Format ("[FishShotModel pos=  {0}, fish_id = {1} ]", pos,  fish_id);
	}

}
