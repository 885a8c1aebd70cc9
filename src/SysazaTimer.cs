using UnityEngine;

/// <summary>
/// Watchdog of the server link: every reply sets timeRemaining back to 15 s; when it runs out
/// the request in dataSend, if any, is sent again to ask the server for news.
/// </summary>
public class SysazaTimer : MonoBehaviour
{
	public float timeRemaining = 15;
	public JSONObject dataSend;

	void Update ()
	{
		timeRemaining -= Time.deltaTime;
		if (timeRemaining > 0) {
			return;
		}
		timeRemaining = 15;
		if (dataSend != null && !BaseGameController._playOffline) {
			UDPConnection.getInstance ().sendRequest (dataSend);
		}
	}
}
