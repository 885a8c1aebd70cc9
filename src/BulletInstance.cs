using UnityEngine;

/// <summary>
/// The prefabs the game makes copies of, loaded once from Resources.
/// </summary>
public class BulletInstance
{
	static GameObject notificationOutGame;
	static GameObject popUpMoney;

	public static void InitInstance ()
	{
		if (notificationOutGame == null) {
			notificationOutGame = (GameObject)Resources.Load ("Prefab/NotificationOutGame");
			popUpMoney = (GameObject)Resources.Load ("Prefab/PopupMoney");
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
}
