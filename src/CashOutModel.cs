using System;
using UnityEngine;

/// <summary>
/// A reward of the cash-out screen (reply 84): its price is in diamonds.
/// </summary>
[Serializable]
public class CashOutModel
{
    [SerializeField]
    public int Id;
    [SerializeField]
    public string Name = string.Empty;
    [SerializeField]
    public long Price;
    [SerializeField]
    public string Url = string.Empty;

    /// <summary>
    /// Keys 7 (id), d (name), 6 (price) and c (picture address) must be present.
    /// </summary>
    public void PasterDataInGame (System.Collections.IDictionary item)
    {
        Id = int.Parse (item ["7"].ToString ());
        Name = item ["d"].ToString ();
        Price = Int64.Parse (item ["6"].ToString ());
        Url = item ["c"].ToString ();
    }
}
