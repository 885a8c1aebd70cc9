/*
 * Holds one player's end-of-match result. PasterRespone fills Money, WinMoney, Point and Pos but
 * leaves Name unset.
 */
using System;
using UnityEngine;

public class MatchEndPlayerModel
{
	[SerializeField]
	public double Money;
	[SerializeField]
	public double WinMoney;
	[SerializeField]
	public int Point;
	[SerializeField]
	public string Name;
	[SerializeField]
	public int Pos;

	public MatchEndPlayerModel ()
	{
	}

	public void PasterRespone (System.Collections.IDictionary Resopne)
	{
		this.Money = double.Parse (Resopne ["5"].ToString ());
		this.WinMoney = double.Parse (Resopne ["b"].ToString ());
		this.Point = int.Parse (Resopne ["c"].ToString ());
		// Pos goes through Int16.Parse, so it must fit -32768..32767.
		this.Pos = Int16.Parse (Resopne ["a"].ToString ());

	}
}
