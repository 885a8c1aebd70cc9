/*
 * Plain serializable state for the current match: bet, ids, capacity, status, money totals, the
 * NumbBomb, NumbLight and NumbMoiCau counts, and HashKeySync. StartMoney and LastMoney start at -1
 * rather than 0.
 */
using System;
using UnityEngine;

[Serializable]
public class MatchManager
{
	[SerializeField]
	public float minBet;
	[SerializeField]
	public float matchID;
	[SerializeField]
	public int capacity;
	[SerializeField]
	public int roomOwnerID;
	[SerializeField]
	public int matchNum;
	[SerializeField]
	public int matchStatus;
    [SerializeField]
    public double TotalMoney;
    [SerializeField]
    public double FireMoney;
	[SerializeField]
	public int TotalBoss;
	[SerializeField]
	public double StartMoney = -1;
	[SerializeField]
	public double LastMoney = -1;
	[SerializeField]
	public int NumbBomb;
	[SerializeField]
	public int NumbLight;
	[SerializeField]
	public int NumbMoiCau;
	[SerializeField]
	public string HashKeySync = string.Empty;

	public MatchManager ()
	{
	}
}
