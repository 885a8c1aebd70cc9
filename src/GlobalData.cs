using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Replies waiting for the main loop (HTTP and UDP), and the table the player is going to.
/// </summary>
public static class GlobalData
{
	public static Queue<IDictionary> ListRespone = new Queue<IDictionary> ();
	public static NewGameModel newGame;
	public static JoinGameModel joinGame;
	public static JoinGameArenaModel joinGameArena;
}
