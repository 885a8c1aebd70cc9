using System;
using UnityEngine;

/// <summary>
/// The server's config (reply 98, read by AppConfig.PasterDataConfig); the values here hold
/// until it arrives.
/// </summary>
[Serializable]
public class GameConfigModel
{
	[SerializeField]
	public bool cashOut;
	[SerializeField]
	public bool arena;
	[SerializeField]
	public string MAIN_CURRENCY = "GEM";
	[SerializeField]
	public string UrlAvatar = string.Empty;
	[SerializeField]
	public string UrlFBAvatar = string.Empty;
	[SerializeField]
	public string FbFanPage = string.Empty;
	[SerializeField]
	public string gamebaiUrl = string.Empty;
	[SerializeField]
	public double DiamonRate;
	[SerializeField]
	public double ArenaFire;
}
