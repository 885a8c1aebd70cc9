/*
 * Plain serializable record of one mission: id, text, money amount and status.
 */
using System;
using UnityEngine;

[Serializable]
public class MissionModel
{
	[SerializeField]
	public int Id;
	[SerializeField]
	public string Content;
	[SerializeField]
	public int Money;
	[SerializeField]
	public int Status;

	public MissionModel ()
	{
	}
}
