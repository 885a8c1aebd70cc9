/*
 * Runs the same 30-second, server-timed map cycle as OfflineMap, with these differences. Fish are
 * spawned from bundle prefabs with the blood given in the map file, and no fish-type table is
 * involved. Joining past map 0 sends a next-map request over UDP. The background changes only at
 * index 0, and resetMapArena halts the cycle and clears all tracked fish. RandomFishMapValue is a
 * separate holder of fixed tuning arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using UnityEngine;

public class RandomFishMap : MonoBehaviour {
    /// <summary>
    /// Base for fish ids, set to mapCount * 200 when a map loads.
    /// </summary>
    protected int counter = 0;

    [SerializeField]
    protected List<string> listMapId = new List<string>();

    /// <summary>
    /// Spawned fish keyed by fishID. A reused id replaces the stored object.
    /// </summary>
    [SerializeField]
    public Dictionary<int, GameObject> listFish = new Dictionary<int, GameObject>();

    /// <summary>
    /// Bundle prefabs keyed "fish"+type.
    /// </summary>
    private Dictionary<string, GameObject> listFishAsset = new Dictionary<string, GameObject>();

    /// <summary>
    /// Dead fish ids as strings, skipped when a map loads and cleared at map switches.
    /// </summary>
    [SerializeField] public List<string> fishDie = new List<string>();

    /// <summary>
    /// Seconds elapsed inside the current map.
    /// </summary>
    private float serverTime = 0;

    private int mapCount = 0;

    /// <summary>
    /// "#"-separated ids for the sequence that follows the current one.
    /// </summary>
    [SerializeField]
    public string fishNextMap;

    protected BaseGameController gameController;
    private string _currentMap;
    /// <summary>
    /// Set by resetMapArena. While true, the clock, map loading and pending spawns stop.
    /// </summary>
    public bool arenaResetMap = false;



    public void SetGameController(BaseGameController gameController) {
        this.gameController = gameController;
    }

    // Use this for initialization
    void Start() {
    }

    /// <summary>
    /// Parses each stored string and compares it with fishID. A non-numeric entry makes int.Parse
    /// throw.
    /// </summary>
    private bool checkFishDie(int fishID) {
        foreach (var item in fishDie){
            if (fishID == int.Parse(item))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Spawns from FishInstance.GetFish by type instead of the bundle cache. Blood and money stay
    /// as the model holds them.
    /// </summary>
    IEnumerator createFishWithTime(FishModel fishModel) {
        // For example, timeStart 12 captured at serverTime 5 waits 7 s. Negative delays become 0.
        float delay = fishModel.timeStart - fishModel.serverTime;
        if (delay < 0)
        {
            delay = 0;
        }
        yield return new WaitForSeconds(delay);
        if (fishModel != null && !arenaResetMap)
        {
            GameObject fish = Instantiate<GameObject>(FishInstance.GetFish(fishModel.fishType));
            FishController fishController = fish.GetComponent<FishController>();
            fishController.setFishData(fishModel);
            fishController.isFree = true;
            fishController.gameObject.transform.position = fishModel.startPoint;
            float zRotation = fishController.transform.rotation.eulerAngles.z;
            fishController.transform.rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Atan2(fishModel.velocity.y, fishModel.velocity.x) * Mathf.Rad2Deg + zRotation));

            if (!listFish.ContainsKey(fishModel.fishID))
            {
                listFish.Add(fishModel.fishID, fish);
            }
            else
            {
                listFish[fishModel.fishID] = fish;
            }
            fish.transform.localScale = new Vector3(fishModel.scale, fishModel.scale, gameObject.transform.localScale.z);
            // Types 140 and above also spawn the boss-coming object.
            if (fishModel.fishType >= 140) {
                Instantiate<GameObject>(BulletInstance.GetBosscoming());
            }
        }
    }
    /// <summary>
    /// Spawns from the prefab that loadFishMap cached in listFishAsset, keeping the blood read from
    /// the map file.
    /// </summary>
    IEnumerator createBundleFishWithTime(FishModel fishModel)
    {
        float delay = fishModel.timeStart - fishModel.serverTime;
        if (delay < 0)
        {
            delay = 0;
        }
        yield return new WaitForSeconds(delay);
        if (fishModel != null && !arenaResetMap)
        {
            GameObject fish = null;
            if (fish == null)
            {
                fish = Instantiate<GameObject>(listFishAsset["fish" + fishModel.fishType]);
            }
            FishController fishController = fish.GetComponent<FishController>();
            fishController.setFishData(fishModel);
            fishController.isFree = true;
            fishController.gameObject.transform.position = fishModel.startPoint;
            float zRotation = fishController.transform.rotation.eulerAngles.z;
            // The Atan2 radians, turned into degrees, are added to the prefab's z angle.
            fishController.transform.rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Atan2(fishModel.velocity.y, fishModel.velocity.x) * Mathf.Rad2Deg + zRotation));

            if (!listFish.ContainsKey(fishModel.fishID))
            {
                listFish.Add(fishModel.fishID, fish);
            }
            else
            {
                listFish[fishModel.fishID] = fish;
            }
            // z scale comes from this map object, and x and y from the fish scale.
            fish.transform.localScale = new Vector3(fishModel.scale, fishModel.scale, gameObject.transform.localScale.z);
            if (fishModel.fishType >= 140)
            {
                Instantiate<GameObject>(BulletInstance.GetBosscoming());
            }
        }
    }
    /// <summary>
    /// Advances the in-map clock and switches maps every 30 s. It has no empty-list guard, so with
    /// no ids the first switch already rebuilds the list from fishNextMap.
    /// </summary>
    private void FixedUpdate() {
         if (arenaResetMap)
        {
            return;
        }
        this.serverTime += Time.fixedDeltaTime;
        if(this.serverTime >= 30){
            fishDie.Clear();
            mapCount ++;
            this.serverTime = 0;
            // The queued lambda reads mapCount when it runs on the dispatcher.
            if (mapCount < listMapId.Count)
            {
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    StartCoroutine(loadFishMap(listMapId[mapCount]));
                });
                
            }
            else
            {
                mapCount = 0;
                string[] tokens = fishNextMap.Split(new string[] { "#" }, StringSplitOptions.None);

                listMapId.Clear();
                counter = 0;
                foreach (string mapId in tokens)
                {
                    listMapId.Add(mapId);
                }
                // The queued load runs only if the rebuilt list has ids.
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    if (listMapId.Count > 0)
                    {
                        StartCoroutine(loadFishMap(listMapId[mapCount]));
                    }
                });
            }
           
        }
    }

    /// <summary>
    /// Loads "map"+mapID text from the "mapfish" bundle. A null result starts a fresh load of the
    /// same map. Otherwise each list_fish entry becomes a FishModel and spawns after its delay
    /// unless its id is in fishDie.
    /// </summary>
    IEnumerator loadFishMap(string mapID)
    {
        Resources.UnloadUnusedAssets();
        if (!arenaResetMap)
        {
            _currentMap = mapID;
            bool testMap = false;
            TextAsset request;

            if (testMap)
            {
                ResourceRequest requestrs;
                requestrs = Resources.LoadAsync("MapNew/map" + mapID, typeof(TextAsset));
                request = requestrs.asset as TextAsset;
            }
            else
            {
                float startTime = Time.realtimeSinceStartup;
                
                AssetBundleLoadAssetOperation requestOp;
                requestOp = AssetBundleManager.LoadAssetAsync("mapfish", "map" + mapID, typeof(TextAsset));
                if (requestOp == null)
                {
                    yield break;
                }
                yield return StartCoroutine(requestOp);
                request = requestOp.GetAsset<TextAsset>();

                float elapsedTime = Time.realtimeSinceStartup - startTime;
                Debug.Log("mapfish" + (request == null ? " was not" : " was") + " loaded successfully in " + elapsedTime + " seconds");
            }


                yield return request;
                // A null text asset starts a fresh load of the same map and ends this one.
                if (request == null)
                {
                    Debug.Log("======> get map nulll" + mapID);
                    StartCoroutine(loadFishMap(mapID));
                    yield break;
                }
                // The background changes once per sequence, at index 0.
                if (mapCount == 0)
                {
                    gameController.changeBackground();
                }
                // mapID must be numeric. Ids of 100 or more clear every tracked fish not firing
                // before adding the new ones.
                if (int.Parse(mapID) >= 100)
                {
                    foreach (var item in listFish.Keys)
                    {
                        var fish = listFish[item];
                        if (fish != null && !fish.GetComponent<FishController>().isFire)
                        {
                            fish.GetComponent<FishController>().clearFishWave();
                        }
                    }
                }
                IDictionary mapData = (IDictionary)MiniJSON.Json.Deserialize(request.text);
                IList listMap = (IList)mapData["list_fish"];
                counter = mapCount * 200;
                for (int i = 0; i < listMap.Count; i++)
                {
                    IDictionary fishData = (IDictionary)listMap[i];
                    int fish_id = int.Parse(fishData["fish_id"].ToString());
                    float point_x = float.Parse(fishData["point_x"].ToString());
                    float point_y = float.Parse(fishData["point_y"].ToString());
                    float speed = float.Parse(fishData["speed"].ToString());
                    float scale = float.Parse(fishData["scale"].ToString());
                    int direction = int.Parse(fishData["direction"].ToString());
                    float time_start = float.Parse(fishData["time_start"].ToString());
                    double blood = Convert.ToDouble(fishData["blood"].ToString());
                    int type = Convert.ToInt32(fishData["type"].ToString());
                    FishModel fish = new FishModel();
                    fish.fishType = type;
                    fish.timeStart = time_start;
                    fish.blood = blood;
                    fish.direction = direction;
                    // For example, index 1 and fish_id 12 give 212.
                    fish.fishID = counter + fish_id;
                    fish.speed = speed;
                    fish.scale = scale;
                    // Entries after a prefab load capture a later in-map time, shortening their
                    // remaining delay.
                    fish.serverTime = this.serverTime;
                    fish.createFish2(point_x, point_y, fish.direction);
                    if (!checkFishDie(fish.fishID))
                    {
                        if (!listFishAsset.ContainsKey("fish" + type))
                        {
                            // The loop waits here, so the cache holds the prefab before
                            // createBundleFishWithTime looks it up.
                            yield return StartCoroutine(InstantiateFishAsync("mapfish", "fish" + type, typeof(GameObject)));
                        }
                        StartCoroutine(createBundleFishWithTime(fish));
                    }


                }
                // Dead ids apply to this load only.
                fishDie.Clear();
                Debug.Log("====>Load map: " + mapCount + " ==== " + counter);
            
        }

    }

    #region joinMapByTime
    /// <summary>
    /// Sets counter for the current map index.
    /// </summary>
    private void checkMapWhenJoin()
    {
        for (int i = 0; i < mapCount; i++)
        {
        }
        counter = mapCount * 200;
    }

    /// <summary>
    /// Places the sequence at a server time. For example, 75 s gives index 2 at 15 s, and from 118
    /// s on it starts fishNextMap at 0. Joining past index 0 also sends GetNextMap through
    /// UDPConnection.
    /// </summary>
    IEnumerator joinMapByTime(string mapID, float _serverTime)
    {
        if (mapID.Length > 0)
        {
            if (_serverTime >= 118)
            {
                _serverTime = 0;
                mapID = fishNextMap;
                fishDie.Clear();
            }
            mapCount = (int)(_serverTime / 30f);
            serverTime = _serverTime - mapCount * 30f;
            string[] tokens = mapID.Split(new string[] { "#" }, StringSplitOptions.None);

            listMapId.Clear();
            foreach (string mapId in tokens)
            {
                listMapId.Add(mapId);
            }
            if (mapCount > 0)
            {
                checkMapWhenJoin();
                UDPConnection.getInstance().sendRequest(RequestDataModel.GetNextMap());
            }
            StartCoroutine(loadFishMap(listMapId[mapCount]));
        }
        yield return null;
    }

    #endregion

    /// <summary>
    /// Queues the join onto the main-thread dispatcher.
    /// </summary>
    public void loadMap(string mapID, float _serverTime) {
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            StartCoroutine(joinMapByTime(mapID, _serverTime));
        });
    }

    /// <summary>
    /// Empty input leaves fishNextMap unchanged.
    /// </summary>
    public void updateMap(string mapID) {
        if (mapID.Length > 0)
        {
            fishNextMap = mapID;
        }
    }

    /// <summary>
    /// For example, 95 s gives index 3 and 5 s. It reloads only on an index change, and index 0
    /// first swaps in fishNextMap. An index past the list end updates mapCount without loading.
    /// </summary>
    IEnumerator resyncToServerTime(float _serverTime){
        int _curMap = (int)(_serverTime / 30f);
        serverTime = _serverTime - _curMap*30f;
        if (_curMap != mapCount)
        {
            mapCount = _curMap;
            if (mapCount < listMapId.Count)
            {
                if (mapCount == 0)
                {
                    string[] tokens = fishNextMap.Split(new string[] { "#" }, StringSplitOptions.None);

                    listMapId.Clear();
                    counter = 0;
                    foreach (string mapId in tokens)
                    {
                        listMapId.Add(mapId);
                    }
                }
                StartCoroutine(loadFishMap(listMapId[mapCount]));
            }
        }
        yield return null;
    }

    public void updateSeverTime(float _serverTime) {
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            StartCoroutine(resyncToServerTime(_serverTime));
        });
    }

    /// <summary>
    /// Replaces the whole dead-fish list. Empty input keeps the old one.
    /// </summary>
    public void updateListFishDie(string fishDies) {
        if (fishDies.Length == 0)
        {
            return;
        }
        fishDie.Clear();
        string[] ids = fishDies.Split(new string[] { "#" }, StringSplitOptions.None);

        if (ids.Length > 0)
        {
            foreach (string fish in ids)
            {
                fishDie.Add(fish);
            }
        }
    }


    /// <summary>
    /// Sets arenaResetMap, so the clock, loads and pending spawns stop. It then clears each tracked
    /// fish and empties the map and fish lists. Nothing here sets the flag back.
    /// </summary>
    public void resetMapArena() {
        arenaResetMap = true;
        mapCount = 0;
        counter = 0;
        //clear fish
        foreach (var item in listFish.Keys)
        {
            var fish = listFish[item];
            if (fish != null)
            {
                fish.GetComponent<FishController>().clearFishWave();
            }
        }
        listMapId.Clear();
        listFish.Clear();
    }

    /// <summary>
    /// Loads an asset from a bundle. A non-null result is renamed to assetName and stored,
    /// replacing any existing entry with that key.
    /// </summary>
    protected IEnumerator InstantiateFishAsync(string assetBundleName, string assetName, System.Type _Type)
    {
        float startTime = Time.realtimeSinceStartup;

        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, _Type);
        if (request == null)
        {
            Debug.LogError("Failed AssetBundleLoadAssetOperation on " + assetName + " from the AssetBundle " + assetBundleName + ".");
            yield break;
        }
        yield return StartCoroutine(request);


        GameObject fishAs = request.GetAsset<GameObject>();
        if (fishAs != null)
        {
            fishAs.name = assetName;
            if (listFishAsset.ContainsKey(assetName))
            {
                listFishAsset[assetName] = fishAs;
            }
            else {
                listFishAsset.Add(assetName, fishAs);
            }
            
        }

        float elapsedTime = Time.realtimeSinceStartup - startTime;

        Debug.Log(assetName + (fishAs == null ? " was not" : " was") + " loaded successfully in " + elapsedTime + " seconds");
    }


}


/// <summary>
/// Public tuning values: a float dv and three initialised arrays, vOfFish with 15 entries and
/// pOfFish and timeLifeOfFish with 8 each.
/// </summary>
public class RandomFishMapValue {
    public float dv = 1.5f;
    public float[] vOfFish = {1.6f,1.4f,2.5f,1.7f,1f,0.7f,1f,1f,1f,1f,1f,1f,1f,1f,1f};
    public int[] pOfFish = { 6,15,20,30,45,60,80,100};
    public float[] timeLifeOfFish = {9,22,20,27,7,6,9,5};
}
