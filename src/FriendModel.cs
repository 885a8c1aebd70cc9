/*
 * Holds a friend or friend-request entry, filled from a dictionary in which every key is optional.
 */
using System;
using UnityEngine;

[Serializable]
public class FriendModel
{

	[SerializeField]
	public string userName;
	[SerializeField]
	public string avatar;
	[SerializeField]
	public double money;
	[SerializeField]
	public double diamon;
	[SerializeField]
	public int level;
	[SerializeField]
	public int uid;
	[SerializeField]
	public bool isFriends;
	[SerializeField]
	public string msgRequest;

	public FriendModel ()
	{
	}

	public void PasterDataFriend (System.Collections.IDictionary friendData)
	{
        // Each field is set only when its key is present, so a missing key leaves the earlier
        // value or the default (null strings, zero numbers, false).
        if (friendData["4"] != null)
        {
            userName = friendData["4"].ToString();
        }
	    
	    if (friendData["5"] != null)
	    {
            money = double.Parse(friendData["5"].ToString());
	    }
        if (friendData["3"] != null)
        {
            uid = int.Parse(friendData["3"].ToString());
        }
	    
        if (friendData["b"] != null)
        {
            avatar = friendData["b"].ToString();
        }
	    
		if (friendData["d"] != null) {
            diamon = double.Parse(friendData["d"].ToString());
		}
		
		if (friendData["c"] != null) {
			level = Int16.Parse(friendData["c"].ToString());
		}
		
		if(friendData["f"] != null)
		{
			// isFriends is true only when "f" parses to 1; any other number gives false, and
			// non-numeric text throws FormatException.
			this.isFriends = Int16.Parse(friendData["f"].ToString()) == 1;
		}
		
	   if(friendData["e"] != null)
		{
			this.msgRequest = friendData["e"].ToString();
		}
	}
}
