using System.Collections.Generic;
using AssetBundles;
using UnityEngine;

/// <summary>
/// The fish prefabs by type, the same ones the maps load from bundle "mapfish".
/// </summary>
public class FishInstance
{
	static Dictionary<int, GameObject> listFish = new Dictionary<int, GameObject> ();

	public static void InitInstance ()
	{
		listFish.Clear ();
	}

	public static GameObject GetFish (int fishType)
	{
		if (!listFish.ContainsKey (fishType) || listFish [fishType] == null) {
			listFish [fishType] = AssetBundleManager.LoadAssetAsync ("mapfish", "fish" + fishType, typeof(GameObject)).GetAsset<GameObject> ();
		}
		return listFish [fishType];
	}
}
