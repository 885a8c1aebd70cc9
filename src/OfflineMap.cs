/*
 * Plays a timed sequence of fish maps that follows a server clock. Map ids arrive as a
 * "#"-separated string. Each map holds its slot for 30 seconds of FixedUpdate time, and its JSON,
 * loaded from the "mapfish" asset bundle, lists fish that spawn after their start delay. loadMap
 * places the sequence at a given server time, updateSeverTime resyncs that position, and updateMap
 * stores the sequence that replaces the current one when it runs out. Prefabs are cached by
 * "fish"+type, live fish are tracked by id, and ids in fishDie are skipped when a map loads.
 * Spawned fish get their blood from fishtype.json, which Start loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using AssetBundles;
using DigitalRuby.LightningBolt;
using UnityEngine;

public class OfflineMap : MonoBehaviour
{
    /// <summary>
    /// Base added to every fish_id read from a map file, set to mapCount * 200. Fish from different
    /// maps of one sequence keep distinct ids while fish_id stays below 200.
    /// </summary>
    protected int counter = 0;

    /// <summary>
    /// Map ids of the current sequence in play order, indexed by mapCount.
    /// </summary>
    [SerializeField] protected List<string> listMapId = new List<string>();

    /// <summary>
    /// Spawned fish keyed by fishID. A spawn with an id that is already present replaces the stored
    /// object.
    /// </summary>
    [SerializeField] public Dictionary<int, GameObject> listFish = new Dictionary<int, GameObject>();

    /// <summary>
    /// Prefab cache keyed "fish"+type, filled by InstantiateFishAsync before a fish of that type is
    /// spawned.
    /// </summary>
    private Dictionary<string, GameObject> listFishAsset = new Dictionary<string, GameObject>();

    /// <summary>
    /// Ids held as strings and parsed on each check, so a non-numeric entry makes int.Parse throw
    /// in checkFishDie. The list is cleared at every 30-second map switch and after a map's fish
    /// are queued.
    /// </summary>
    [SerializeField] public List<string> fishDie = new List<string>();

    /// <summary>
    /// Seconds elapsed inside the current map, running from 0 up to 30.
    /// </summary>
    private float serverTime = 0;

    private int mapCount = 0;

    /// <summary>
    /// "#"-separated ids that become listMapId once the current sequence is used up or the join
    /// time passes 118.
    /// </summary>
    [SerializeField] public string fishNextMap;
    [SerializeField] private GameObject lighting;
    [SerializeField] private AudioClip electricSound;
    protected BaseGameController gameController;
    private string _currentMap;
    /// <summary>
    /// While true, FixedUpdate, loadFishMap and pending spawns all do nothing.
    /// </summary>
    public bool arenaResetMap = false;

    /// <summary>
    /// Fish-type table keyed by the model's fishID and read with fishModel.fishType. Spawning waits
    /// until it holds entries.
    /// </summary>
    public Dictionary<int, FishTypeModel> listFishType = new Dictionary<int, FishTypeModel>();


    // Use this for initialization
    void Start () {
        // The fish-type table starts loading here, and createFishWithTime polls it before
        // spawning.
        StartCoroutine(getFishType());
    }


    public void SetGameController(BaseGameController gameController)
    {
        this.gameController = gameController;
    }

    /// <summary>
    /// Linear scan of fishDie that compares each parsed entry with fishID.
    /// </summary>
    private bool checkFishDie(int fishID) {
        foreach (var item in fishDie) {
            if (fishID == int.Parse(item))
            {
                return true;
            }
        }
        return false;
    }
    IEnumerator createFishWithTime(FishModel fishModel) {
        // Start delay measured from the in-map time captured at load. For example, timeStart 12
        // loaded at serverTime 5 waits 7 s, and a fish whose start has already passed spawns at
        // once.
        float delay = fishModel.timeStart - fishModel.serverTime;
        if (delay < 0)
        {
            delay = 0;
        }
        yield return new WaitForSeconds(delay);
        // The prefab is read from the cache only after the wait. loadFishMap waits for it to load
        // before starting this coroutine.
        GameObject fishAs = listFishAsset["fish" + fishModel.fishType];
        if (fishAs == null) {
            yield break;
        }
        if (fishModel != null && !arenaResetMap)
        {
            // Yielding false waits one frame per pass until getFishType has filled the table.
            while (listFishType.Count == 0)
            {
                yield return false;
            }
            FishTypeModel _fishType = listFishType[fishModel.fishType];
            // Blood is the type's base blood times scale, rounded, and money copies it. For
            // example, 40 * 1.5 gives 60. This overrides the blood read from the map file.
            fishModel.blood =  Math.Round (_fishType.fishBlood* fishModel.scale);
            fishModel.money = (int)fishModel.blood;
            GameObject fish = Instantiate<GameObject>(fishAs);
            FishController fishController = fish.GetComponent<FishController>();
            fishController.setFishData(fishModel);
            fishController.isFree = true;  
            fishController.gameObject.transform.position = fishModel.startPoint;
            float zRotation = fishController.transform.rotation.eulerAngles.z;
            // The heading in degrees is added to the prefab's own z angle.
            fishController.transform.rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Atan2(fishModel.velocity.y, fishModel.velocity.x) * Mathf.Rad2Deg + zRotation));
            if (!listFish.ContainsKey(fishModel.fishID))
            {
                listFish.Add(fishModel.fishID, fish);
            }
            else
            {
                listFish[fishModel.fishID] = fish;
            }
            // x and y take the fish scale, while z takes this map object's own z scale.
            fish.transform.localScale = new Vector3(fishModel.scale, fishModel.scale, gameObject.transform.localScale.z);
            // Types 140 and above also spawn the boss-coming object.
            if (fishModel.fishType >= 140) {
                Instantiate<GameObject>(BulletInstance.GetBosscoming());
            }
        }
    }
    /// <summary>
    /// Advances the in-map clock. At 30 s it moves to the next index, and past the last index it
    /// rebuilds listMapId from fishNextMap and restarts at 0. The load lambdas read mapCount when
    /// the dispatcher runs them, not when they are queued.
    /// </summary>
    private void FixedUpdate()
    {
         // Nothing runs until loadMap has filled listMapId.
         if (arenaResetMap || listMapId.Count == 0)
        { 
            return; 
        }
        serverTime = serverTime + Time.fixedDeltaTime;   
        if(serverTime >= 30){
            fishDie.Clear();
            mapCount++;
            serverTime = 0;
            if (mapCount < listMapId.Count)
            {
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    StartCoroutine(loadFishMap(listMapId[mapCount]));
                });
            }
            else {
                mapCount = 0;
                string[] tokens = fishNextMap.Split(new string[] { "#" }, StringSplitOptions.None);

                listMapId.Clear();
                counter = 0;
                foreach (string mapId in tokens)
                {
                    listMapId.Add(mapId);
                }
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    StartCoroutine(loadFishMap(listMapId[mapCount]));
                });
            }
           
        }
    }

    /// <summary>
    /// Loads "map"+mapID as text from the "mapfish" bundle, parses its list_fish array, and for
    /// each fish not in fishDie builds a FishModel. It loads the prefab if it is not cached, then
    /// starts a delayed spawn.
    /// </summary>
    IEnumerator loadFishMap(string mapID) {
        Debug.Log("======> load Map:" + mapID + "------" + mapCount);
        Resources.UnloadUnusedAssets();
        if (!arenaResetMap)
        {
            _currentMap = mapID;

            float startTime = Time.realtimeSinceStartup;
            AssetBundleLoadAssetOperation requestOp;
            requestOp = AssetBundleManager.LoadAssetAsync("mapfish", "map" + mapID, typeof(TextAsset));
            // A null operation ends the load without a retry.
            if (requestOp == null)
            {
                yield break;
            }
            yield return StartCoroutine(requestOp);
            var textAsset = requestOp.GetAsset<TextAsset>();
            float elapsedTime = Time.realtimeSinceStartup - startTime;
            Debug.Log("mapfish" + (textAsset == null ? " was not" : " was") + " loaded successfully in " + elapsedTime + " seconds");
            yield return textAsset;
            if (textAsset == null)
            {
                Debug.Log("======> get map nulll" + mapID);
                // A null asset starts a fresh load of the same map and ends this one.
                StartCoroutine(loadFishMap(mapID));
                yield break;
            }
            // The background changes at indices 0, 4, 8 and so on.
            if (mapCount % 4 == 0)
            {
                gameController.changeBackground();
            }
            // mapID must be numeric. Ids of 100 or more clear every tracked fish whose isFire is
            // false before the new fish are added.
            if(int.Parse(mapID) >= 100){
                foreach (var item in listFish.Keys)
                {
                    var fish = listFish[item];
                    if(fish != null && !fish.GetComponent<FishController>().isFire){
                        fish.GetComponent<FishController>().clearFishWave();
                    }
                }


            }
            string content = textAsset.text;
            IDictionary mapData = (IDictionary)MiniJSON.Json.Deserialize(content);
            IList listMap = (IList)mapData["list_fish"];
            // With mapCount 2 and fish_id 7, fishID becomes 407.
            counter = mapCount * 200;
            for (int i = 0; i < listMap.Count; i ++){
                IDictionary fishData = (IDictionary)listMap[i];
                int fish_id = Convert.ToInt32(fishData["fish_id"].ToString());
                float point_x = float.Parse(fishData["point_x"].ToString());
                float point_y = float.Parse(fishData["point_y"].ToString());
                float speed = float.Parse(fishData["speed"].ToString());
                float scale = float.Parse(fishData["scale"].ToString());
                int direction = Convert.ToInt32(fishData["direction"].ToString());
                float time_start = float.Parse(fishData["time_start"].ToString());
                double blood = Convert.ToDouble(fishData["blood"].ToString());
                int type = Convert.ToInt32(fishData["type"].ToString());
                FishModel fish = new FishModel();
                fish.fishType = type;
                fish.timeStart = time_start;
                fish.blood = blood;
                fish.direction = direction;
                fish.fishID = counter + fish_id;
                fish.speed = speed;
                fish.scale = scale;
                // The loop yields while prefabs load, so later entries capture a later serverTime
                // and get a shorter remaining delay.
                fish.serverTime = this.serverTime;
                fish.createFish2(point_x, point_y, fish.direction);
                if (!checkFishDie(fish.fishID))
                {
                    if (!listFishAsset.ContainsKey("fish" + type))
                    {
                        // The loop waits for the prefab before spawning. If the load returns
                        // nothing, the key stays absent for createFishWithTime's lookup.
                        yield return StartCoroutine(InstantiateFishAsync("mapfish", "fish" + type, typeof(GameObject)));
                    }
                    StartCoroutine(createFishWithTime(fish));
                }
                    
               
            }
            // Dead ids apply to one map load only, so they are dropped once this map's fish are
            // queued.
            fishDie.Clear();
            Debug.Log("====>Load map: " +mapCount + " ==== "+counter);
        }
    }

    /// <summary>
    /// Loads an asset from a bundle and stores it in listFishAsset under assetName only when the
    /// result is non-null. Dictionary.Add throws if that key is already present, and loadFishMap
    /// checks ContainsKey before calling.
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
            listFishAsset.Add(assetName, fishAs);
        }

        float elapsedTime = Time.realtimeSinceStartup - startTime;

        Debug.Log(assetName + (fishAs == null ? " was not" : " was") + " loaded successfully in " + elapsedTime + " seconds");
    }



#region joinMapByTime
    /// <summary>
    /// Sets counter for the current map index when joining past map 0.
    /// </summary>
    private void checkMapWhenJoin()
    {
        for (int i = 0; i < mapCount; i++)
        {
        }
        counter = mapCount * 200;
    }

    /// <summary>
    /// Places the sequence at a server time. For example, 75 s gives mapCount 2 and serverTime 15.
    /// From 118 s on, it switches to fishNextMap at time 0 and drops the dead-fish list.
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
            }
            StartCoroutine(loadFishMap(listMapId[mapCount]));
        }
        yield return null;
    }

#endregion
    /// <summary>
    /// Queues the join on the main-thread dispatcher, so the coroutine starts there.
    /// </summary>
    public void loadMap(string mapID, float _serverTime)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            StartCoroutine(joinMapByTime(mapID, _serverTime));
        });
    }

    /// <summary>
    /// An empty id string leaves fishNextMap unchanged.
    /// </summary>
    public void updateMap(string mapID)
    {
        if (mapID.Length > 0)
        {
            fishNextMap = mapID;
        }
    }

    /// <summary>
    /// Recomputes the index and in-map time from the server time, for example 65 s gives index 2
    /// and 5 s. It reloads only when the index changes, and index 0 first swaps in fishNextMap. An
    /// index past the list end updates mapCount but loads nothing.
    /// </summary>
    IEnumerator resyncToServerTime(float _serverTime)
    {
        int _curMap = (int)(_serverTime / 30f);
        serverTime = _serverTime - _curMap * 30f;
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

    public void updateSeverTime(float _serverTime)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            StartCoroutine(resyncToServerTime(_serverTime));
        });
    }

    /// <summary>
    /// Replaces the whole dead-fish list with the "#"-separated ids. An empty string leaves the
    /// list as it was.
    /// </summary>
    public void updateListFishDie(string fishDies)
    {
        if (fishDies.Length == 0) {
            return;
        }
        fishDie.Clear();
         string[] tokens = fishDies.Split(new string[] { "#" }, StringSplitOptions.None);
            
        if (tokens.Length > 0)
        {
            foreach (string fish in tokens)
            {
                fishDie.Add(fish);
            }
        }
    }
    /// <summary>
    /// Acts only if the shot fish is tracked. Every other free fish within 5 units gets a bolt from
    /// the shot fish, destroyed after 1 s, plus a sound at the origin and FishShotByLightning.
    /// </summary>
    public void LightingFishMap(FishController fishShot)
    {
        if (!listFish.ContainsKey(fishShot.fishData.fishID))
        {
            return;
        }
        foreach (var item in listFish.Keys)
        {
            var fish = listFish[item];
            if (fish != null)
            {
                if (fish.GetComponent<FishController>().fishData.fishID != fishShot.fishData.fishID && fish.GetComponent<FishController>().isFree)
                {
                    float distance = Vector3.Distance(fishShot.gameObject.transform.position, fish.transform.position);
                    Debug.Log("distance == " + distance);
                    if (distance < 5f)
                    {
                        GameObject lightning = GameObject.Instantiate(lighting, gameObject.transform.position, Quaternion.identity);
                        lightning.GetComponent<LightningBoltScript>().StartObject = fishShot.gameObject;
                        lightning.GetComponent<LightningBoltScript>().EndObject = fish;
                        GameObject.Destroy(lightning, 1f);
                        AudioSource.PlayClipAtPoint(electricSound, new Vector3(0, 0, 0));
                        fish.GetComponent<FishController>().FishShotByLightning();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Squares the radius to compare against squared distances, which include z. For example,
    /// radius 3 gives 9, so a fish offset (2,2,0) with 8 is cleared.
    /// </summary>
    public void ClearOnCircle(Vector3 pos,float radius)
    {
        radius *= radius;
        foreach (var item in listFish.Keys)
        {
            var fish = listFish[item];
            if(fish == null)
            {
                continue;
            }
            Vector3 d = fish.transform.position - pos;
            if (radius >= d.sqrMagnitude)
            {
                FishController fishController = fish.GetComponent<FishController>();
                fishController.clearFishWave(); 
            }
        }
    }
    /// <summary>
    /// A path containing "://" is read with WWW, and any other path with File.ReadAllText. Each
    /// parsed entry is stored by fishID, and duplicates overwrite earlier ones.
    /// </summary>
    private  IEnumerator getFishType() {
        string filePath = Path.Combine(Application.streamingAssetsPath, "fishtype.json");
        string result = string.Empty;

        if (filePath.Contains("://"))
        {
            WWW www = new WWW(filePath);
            yield return www;
            result = www.text;
            www.Dispose();
        }
        else
        {
            result = System.IO.File.ReadAllText(filePath);
        }
        IList _listFishType = (IList)MiniJSON.Json.Deserialize(result);
        for (int i = 0; i < _listFishType.Count; i++)
        {
            FishTypeModel _fishTypeModel = new FishTypeModel();
            _fishTypeModel.PasterDataModel((IDictionary)_listFishType[i]);
            listFishType[_fishTypeModel.fishID] = _fishTypeModel;
        }
       
    }
}
