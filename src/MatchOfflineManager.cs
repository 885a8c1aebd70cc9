/*
 * Loads fish-type definitions from a JSON file in streaming assets and builds a shuffled map
 * sequence for offline play. getInstance adds the component to the first root object of the active
 * scene and starts the loading coroutine. FishTypeWithId reads the dictionary that the coroutine
 * fills. Lookups made before loading completes see only the entries read so far.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiniJSON;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MatchOfflineManager :  MonoBehaviour{

    public static MatchOfflineManager instance;

    public  Dictionary<int ,FishTypeModel> listFishType= new Dictionary<int ,FishTypeModel>();

    public int[] GunValue = new int[] {1,2,3,8,15,30};

    public int MapNormal = 38;
    public int MapWave = 112;

    public static MatchOfflineManager getInstance(){
		if (instance != null)
		{
			return instance;
		}
		GameObject go = SceneManager.GetActiveScene().GetRootGameObjects()[0];
		instance = go.AddComponent<MatchOfflineManager>();
		instance.initMatch();
		
		return instance;
	}



    public void  initMatch(){
        StartCoroutine(getFishType());
    }

    private IEnumerator getFishType()
    {
        string filePath = Path.Combine(Application.streamingAssetsPath, "fishtype.json");
        string result = string.Empty;
        if (filePath.Contains("://"))
        {
            WWW www = new WWW(filePath);
            yield return www;
            result = www.text;
        }
        else
        {
            result = File.ReadAllText(filePath);
        }
        IList _listFishType = (IList)Json.Deserialize(result);
        for (int i = 0; i < _listFishType.Count; i++)
        {
            FishTypeModel _fishTypeModel = new FishTypeModel();
            _fishTypeModel.PasterDataModel((IDictionary)_listFishType[i]);
            // If two entries share a fishID, the later one replaces the earlier one.
            listFishType[_fishTypeModel.fishID] = _fishTypeModel;
        }
    }

    public FishTypeModel FishTypeWithId(int fishID)
    {
        if (listFishType.ContainsKey(fishID))
        {
            return listFishType[fishID];
        }
        else
        {
            // An unknown ID falls back to the entry for fish ID 1.
            return listFishType[1];
        }
    }


    public string GetRanDomMapOffline()
    {
        List<string> listMapNormal = new List<string>();
        List<string> listMapWave = new List<string>();
        for (int i = 1; i <= MapNormal;i++)
        {
            listMapNormal.Add(i.ToString());
        }
        for (int i = 100; i <= MapWave;i++)
        {
            listMapWave.Add(i.ToString());
        }

        var rnd = new System.Random();
        listMapNormal = listMapNormal.OrderBy(item => rnd.Next()).ToList<string>();
        listMapWave = listMapWave.OrderBy(item => rnd.Next()).ToList<string>();

        string s = string.Empty;
        // Each pass adds up to three shuffled normal maps and then one wave map, all joined by
        // "#". With 38 normal maps and 13 wave maps (100 to 112), the last pass takes normal
        // indices 36 and 37, stops at 38, and then appends the last wave map.
        for (int i = 0; i <listMapWave.Count; i++)
        {
            for (int j = 0; j <3;j++)
            {
                if ((j + i * 3)>= listMapNormal.Count)
                {
                    break;
                }
                if (s.Length == 0)
                    s = listMapNormal[j + i * 3];
                else
                    s = s + "#" + listMapNormal[j + i * 3];   
            }
            s = s + "#" + listMapWave[i];
        }
        return s;
    }


}
