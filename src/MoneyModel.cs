/*
 * Describes one money item; PasterRespone fills id, name, money and virualMoney from the keys "7",
 * "d", "6" and "e".
 */
using System;
using UnityEngine;

[Serializable]
public class MoneyModel
{
    [SerializeField]
    public int id;
    [SerializeField]
    public string name = string.Empty;
    [SerializeField]
    public long money;
    [SerializeField]
    public long virualMoney;
    [SerializeField]
    public int type;
    /// <summary>
    /// Starts as an empty SMSModel, so it is not null by default. PasterRespone touches neither it
    /// nor type.
    /// </summary>
    [SerializeField]
    public SMSModel smsModel = new SMSModel();

    public MoneyModel()
	{
	}

	public void PasterRespone (System.Collections.IDictionary moneyItemData)
	{
        id = int.Parse(moneyItemData["7"].ToString());;
        name = moneyItemData["d"].ToString();
        money = Int64.Parse(moneyItemData["6"].ToString());
		virualMoney = Int64.Parse (moneyItemData ["e"].ToString ());
	}
}
