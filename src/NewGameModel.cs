/*
 * Holds the reply to creating a match: match id, capacity and room owner id.
 */
using System;
using UnityEngine;

[Serializable]
public class NewGameModel
{
    [SerializeField]
    public float matchID;
    [SerializeField]
    public int capacity;
    [SerializeField]
    public int roomOwnerID;

	public NewGameModel ()
	{
	}

	/// <summary>
	/// Only roomOwnerID and matchID are read.
	/// </summary>
	public void PasterRespone(System.Collections.IDictionary response){
					roomOwnerID = int.Parse (response ["3"].ToString ());				
					// Parsed as int but kept in a float, which is exact only up to 16,777,216.
					matchID = int.Parse (response ["8"].ToString ());
	}
}
