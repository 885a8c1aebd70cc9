using System.Collections;
using UnityEngine;

/// <summary>
/// Keeps the server link alive: a ping every 5 s while playing online.
/// </summary>
public class PingToServer : MonoBehaviour
{
	IEnumerator Start ()
	{
		while (true) {
			yield return new WaitForSeconds (5f);
			if (!BaseGameController._playOffline) {
				UDPConnection.getInstance ().sendRequest (RequestDataModel.PingToServer ());
			}
		}
	}
}
