using System;
using System.Net.Sockets;
using UnityEngine;

/// <summary>
/// Device helpers: whether the server can be reached, and the phone's SMS.
/// </summary>
public static class SYSAZAClientUtil
{
	/// <summary>
	/// True when the game server answers a connection within a second.
	/// </summary>
	public static bool checkInternetAvail ()
	{
		try {
			using (var client = new TcpClient ()) {
				return client.ConnectAsync (AppConfig.ServerHost, AppConfig.ServerPort).Wait (1000) && client.Connected;
			}
		} catch (Exception) {
			return false;
		}
	}

	/// <summary>
	/// Opens the phone's SMS composer with the number and text filled in.
	/// </summary>
	public static void SendSMS (string number, string syntax)
	{
		Application.OpenURL ("sms:" + number + "?body=" + Uri.EscapeDataString (syntax));
	}
}
