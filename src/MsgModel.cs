/*
 * Holds one message from another user, filled from a dictionary in which every key is optional.
 */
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

	public void PasterDataMsg (System.Collections.IDictionary msgData)
	{
        // Each field is set only when its key is present, so a reused instance keeps old values
        // for missing keys. Id is parsed as Int64 and uid as int. DateTime stays the raw server
        // text and is not parsed.
        if (msgData["7"] != null)
        {
            Id = Int64.Parse(msgData["7"].ToString());
        }

        if (msgData["a"] != null)
        {
            Content = msgData["a"].ToString();
        }

        if (msgData["b"] != null)
        {
            IsRead = int.Parse(msgData["b"].ToString());
        }

        if (msgData["c"] != null)
        {
            DateTime = msgData["c"].ToString();
        }

        if (msgData["4"] != null)
        {
            UserName = msgData["4"].ToString();
        }

        if (msgData["e"] != null)
        {
            Avatar = msgData["e"].ToString();
        }

        if (msgData["3"] != null)
        {
            uid = int.Parse(msgData["3"].ToString());
        }
	}
}
