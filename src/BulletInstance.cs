using UnityEngine;

/// <summary>
/// The prefabs the game makes copies of, loaded once from Resources. GetBullet and GetPopUpPlayer
/// are called on BaseGameController's BulletInstance member (GameLayerController writes
/// this.BulletInstance), the rest on the class.
/// </summary>
public class BulletInstance
{
	public static readonly BulletInstance Instance = new BulletInstance ();
	static GameObject notificationOutGame;
	static GameObject popUpMoney;
	static GameObject coin;
	static GameObject bossComing;
	static GameObject chatTop;
	static GameObject chatBottom;
	static GameObject popUpPlayer;

	public static void InitInstance ()
	{
		if (notificationOutGame == null) {
			notificationOutGame = (GameObject)Resources.Load ("Prefab/NotificationOutGame");
			popUpMoney = (GameObject)Resources.Load ("Prefab/PopupMoney");
			coin = (GameObject)Resources.Load ("Prefab/Coin");
			bossComing = (GameObject)Resources.Load ("Prefab/BossComing");
			chatTop = (GameObject)Resources.Load ("Prefab/ChatTop");
			chatBottom = (GameObject)Resources.Load ("Prefab/ChatBottom");
			popUpPlayer = (GameObject)Resources.Load ("Prefab/PopupPlayer");
		}
	}

	public static GameObject GetNotificationOutGame ()
	{
		return notificationOutGame;
	}

	public static GameObject GetPopUpMoney ()
	{
		return popUpMoney;
	}

	/// <summary>
	/// The bullet of gun 1 to 6.
	/// </summary>
	public GameObject GetBullet (int gunId)
	{
		return (GameObject)Resources.Load ("Prefab/Bullet" + gunId);
	}

	public GameObject GetPopUpPlayer ()
	{
		return popUpPlayer;
	}

	public static GameObject GetCoin ()
	{
		return coin;
	}

	public static GameObject GetBosscoming ()
	{
		return bossComing;
	}

	public static GameObject GetChatTop ()
	{
		return chatTop;
	}

	public static GameObject GetChatBottom ()
	{
		return chatBottom;
	}
}
