using System;
using System.Collections;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// The game's UDP link to the server (AppConfig.ServerAddress): each request is one JSON
/// datagram; each reply is parsed and queued to GlobalData.ListRespone for the main loop.
/// </summary>
public class UDPConnection
{
	static UDPConnection instance;
	UdpClient client;

	public static UDPConnection getInstance ()
	{
		if (instance == null) {
			instance = new UDPConnection ();
		}
		return instance;
	}

	/// <summary>
	/// Replies go through GlobalData.ListRespone to BaseGameController.topController, whichever controller sends.
	/// </summary>
	public void setGameController (BaseGameController controller)
	{
	}

	public void sendRequest (JSONObject request)
	{
		lock (this) {
			if (client == null) {
				client = new UdpClient ();
				client.Connect (AppConfig.ServerHost, AppConfig.ServerPort);
				var socket = client;
				new Thread (() => receive (socket)) { IsBackground = true }.Start ();
			}
			var data = Encoding.UTF8.GetBytes (request.ToString ());
			try {
				client.Send (data, data.Length);
			} catch (SocketException e) {
				MPHelper.DebugLog ("UDP send: " + e.Message);
			}
		}
	}

	void receive (UdpClient socket)
	{
		while (true) {
			try {
				System.Net.IPEndPoint from = null;
				var data = socket.Receive (ref from);
				var response = MiniJSON.Json.Deserialize (Encoding.UTF8.GetString (data)) as IDictionary;
				if (response == null) {
					continue;
				}
				lock (GlobalData.ListRespone) {
					GlobalData.ListRespone.Enqueue (response);
				}
			} catch (SocketException) when (socket.Client != null) {
				// a refused datagram (no server) leaves the socket open
			} catch (Exception) {
				// the socket was closed (disconnectServer)
				return;
			}
		}
	}

	public void disconnectServer ()
	{
		lock (this) {
			if (client != null) {
				client.Close ();
				client = null;
			}
		}
	}
}
