/*
 * Fills a shot record from a server reply. Key "a" holds a "#"-separated string in the order pos,
 * x, y, gunId, money. uid is not set here.
 */
using System;
using System.Globalization;
using UnityEngine;
using Network.Model;

[Serializable]
public class FireModel : BaseResponse
{

	[SerializeField]
	public double point_x;
	[SerializeField]
	public double point_y;
	[SerializeField]
	public int uid;

	[SerializeField]
	public int pos = -1;
	[SerializeField]
	public int gunId = -1;
	[SerializeField]
	public double money = -1;

	public FireModel ()
	{
	}

	public void PasterRespone (System.Collections.IDictionary response)
	{
		String rpString = response["a"].ToString() ;
		string[] rpSplit = rpString.Split (new string[]{ "#" }, StringSplitOptions.None);
		// With fewer than five fields nothing changes, so pos, gunId and money keep their -1
		// defaults; extra fields are ignored. Example: "1#3.5#-2.25#4#100" gives pos 1, point
		// (3.5, -2.25), gunId 4 and money 100.
		if (rpSplit.Length >= 5) {
			this.point_x = float.Parse(rpSplit[1], CultureInfo.InvariantCulture.NumberFormat);
			this.point_y = float.Parse(rpSplit[2],CultureInfo.InvariantCulture.NumberFormat);
			this.pos = Int16.Parse (rpSplit[0]);
			this.gunId = Int16.Parse (rpSplit[3]);
			this.money = Double.Parse (rpSplit[4], CultureInfo.InvariantCulture.NumberFormat);
		}
	}
}
