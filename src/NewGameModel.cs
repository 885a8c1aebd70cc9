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
	/// Only roomOwnerID and matchID are read, both through Int16.Parse, so values above 32767
	/// throw.
	/// </summary>
	public void PasterRespone(System.Collections.IDictionary response){
					roomOwnerID = Int16.Parse (response ["3"].ToString ());				
					matchID = Int16.Parse (response ["8"].ToString ());
	}
}
