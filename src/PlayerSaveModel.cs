/*
 * Plain record of player progress: invited and shareFb flags, timeOnline, waveFish, gun and
 * SyncFb.
 */
using UnityEngine;

public class PlayerSaveModel
{
	[SerializeField]
	public bool invited;
	[SerializeField]
	public int timeOnline;
	[SerializeField]
	public int waveFish;
	[SerializeField]
	public bool shareFb;
	[SerializeField]
	public int gun;
	[SerializeField]
	public bool SyncFb;

	public PlayerSaveModel ()
	{
	}
}
