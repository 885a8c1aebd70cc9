/*
 * Describes one free-gold item and whether it is available. Call PasterRespone first, since it
 * resets isOn to false, and then updateAvai to switch it on.
 */
using System;
using UnityEngine;

[Serializable]
public class FreeGoldModel
{
    [SerializeField]
    public int id;
    [SerializeField]
    public int Type;
    [SerializeField]
    public string name = string.Empty;
    [SerializeField]
    public long money;
    [SerializeField]
    public bool isOn;

    public FreeGoldModel()
    {
    }
    public void PasterRespone(System.Collections.IDictionary moneyItemData, int type)
    {
        id = int.Parse(moneyItemData["7"].ToString()); ;
        name = moneyItemData["e"].ToString();
        money = Int64.Parse(moneyItemData["f"].ToString());
        isOn = false;
        Type = type;
     }
    public void updateAvai(System.Collections.IList _data)
    {
        // Looks for an entry whose key "7" equals id and stops at the first match. An empty or
        // unmatched list leaves isOn as it was.
        for (int i = 0; i < _data.Count; i++)
        {
            var moneyItemData = (System.Collections.IDictionary)_data[i];
            if (id == int.Parse(moneyItemData["7"].ToString()))
            {
                isOn = true;
                break;
            }
        }
    }
}
