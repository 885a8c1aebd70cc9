/*
 * Describes one fish type, filled from a dictionary keyed by "id", "fishName", "Blood",
 * "maxBlood", "ExpPoint" and "Speed".
 */
using System;
using UnityEngine;

[Serializable]
public class FishTypeModel
{
    [SerializeField]
    public int fishID;
    [SerializeField]
    public string fishName = string.Empty;
    [SerializeField]
    public int fishBlood = 1;
    [SerializeField]
    public int fishExp = 1;
    [SerializeField]
    public int fishMaxBlood = 1;
    [SerializeField]
    public float fishSpeed;

    public FishTypeModel()
	{
	}

    public void PasterDataModel (System.Collections.IDictionary dataModel)
    {
        // The integer fields go through Int16.Parse, so values outside -32768..32767 throw
        // OverflowException. fishSpeed uses float.Parse with the current culture, so the decimal
        // separator it accepts depends on the device locale.
        fishID = Int16.Parse(dataModel["id"].ToString()); ;
        fishName = dataModel["fishName"].ToString();
        fishBlood = Int16.Parse(dataModel["Blood"].ToString()); 
        fishMaxBlood = Int16.Parse(dataModel["maxBlood"].ToString());
        fishExp = Int16.Parse(dataModel["ExpPoint"].ToString());
        fishSpeed = float.Parse(dataModel["Speed"].ToString());
    }

}
