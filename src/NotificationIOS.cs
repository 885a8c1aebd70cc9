using UnityEngine;

/// <summary>
/// iPhone push notifications, added by BaseGameController on iPhone only; this build runs on no
/// iPhone, so it has nothing to register.
/// </summary>
public class NotificationIOS : MonoBehaviour
{
}
