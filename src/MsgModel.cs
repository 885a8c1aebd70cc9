using System;
using UnityEngine;

[Serializable]
public class MsgModel
{
	[SerializeField]
	public long Id;
	[SerializeField]
	public string Content;
	[SerializeField]
	public int IsRead;
	/// <summary>
	/// Inside this class the name DateTime means this field, not System.DateTime.
	/// </summary>
	[SerializeField]
	public string DateTime;
	[SerializeField]
	public string UserName;
	[SerializeField]
	public string Avatar;
	[SerializeField]
	public int uid;

	public MsgModel ()
	{
	}

	/// <summary>
	/// Every key is optional, and a missing one keeps the current value. The date stays a raw
	/// string.
	/// </summary>
	public void PasterDataFriend (System.Collections.IDictionary friendData)
	{
        if (friendData["7"] != null)
        {
            Id = Int64.Parse(friendData["7"].ToString());
        }

        if (friendData["a"] != null)
        {
            Content = friendData["a"].ToString();
        }

        if (friendData["b"] != null)
        {
            IsRead = int.Parse(friendData["b"].ToString());
        }

        if (friendData["c"] != null)
        {
            DateTime = friendData["c"].ToString();
        }

        if (friendData["4"] != null)
        {
            UserName = friendData["4"].ToString();
        }

        if (friendData["e"] != null)
        {
            Avatar = friendData["e"].ToString();
        }

        if (friendData["3"] != null)
        {
            uid = int.Parse(friendData["3"].ToString());
        }
	}
}
