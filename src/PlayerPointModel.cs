/*
 * A serializable record of one player's rank, point, name, uid and pos, all held as public fields.
 */
using System;
using UnityEngine;
[Serializable]
public class PlayerPointModel
{
	[SerializeField]
	public int rank;
	[SerializeField]
	public int point;
	[SerializeField]
	public string name;
	[SerializeField]
	public int uid;
	[SerializeField]
	public int pos;
}
