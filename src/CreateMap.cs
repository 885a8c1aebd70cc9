/*
 * Builds a fish map from the scene and saves it to a file. Start finds every object tagged FISH_0
 * and turns each one into fishController.loop records, spaced delayLoop seconds apart, which it
 * stores as string dictionaries in listMap. For each copy after the first, it also schedules a
 * live fish through createFishWithTime. Start then finds the InputField tagged MAP, and saveMap
 * uses its text to write listMap as JSON under "list_fish". FixedUpdate adds up elapsed time, and
 * OnGUI shows that time next to the record count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;

public class CreateMap : MonoBehaviour {
	public int loop = 0;
	public GameObject respawnPrefab;
	public GameObject[] respawns;
	InputField mapName;
	float count = 0;
	int fishCount = 0;
	/// <summary>
	/// Every record value is kept as a string. Positions are rounded to two decimals and then
	/// multiplied by 10, so an x of 1.234 becomes 1.23 and is stored as 12.3.
	/// </summary>
	IList<IDictionary<string,string>> listMap = new List<IDictionary<string,string>>();


	/// <summary>
	/// Waits timeStart minus serverTime seconds, raised to zero if negative. It then instantiates
	/// the prefab for fishType, places it at startPoint and turns it to face its velocity on top of
	/// the prefab's own z rotation.
	/// </summary>
	public IEnumerator createFishWithTime(FishModel fishModel){
		float delay = fishModel.timeStart - fishModel.serverTime;
        MPHelper.DebugLog("delay:" + delay);
        if (delay < 0) {
			delay =0;
		}
		yield return new WaitForSeconds (delay);
		if (fishModel != null) {
			GameObject fish = Instantiate (FishInstance.GetFish (fishModel.fishType));
			var fishController = fish.GetComponent<FishController> ();
			fishController.setFishData (fishModel);
			fishController.isFree = true;
			fishController.gameObject.transform.position = fishModel.startPoint;
			// The z scale comes from this CreateMap object's transform, not from the fish.
			fish.transform.localScale = new Vector3(fishModel.scale, fishModel.scale, gameObject.transform.localScale.z);
			float oldZRotation = fishController.transform.rotation.eulerAngles.z;
			fishController.transform.rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Atan2(fishModel.velocity.y, fishModel.velocity.x) * Mathf.Rad2Deg + oldZRotation));
		}
		
	}

	void Start () {
		FishInstance.InitInstance ();

		respawns = GameObject.FindGameObjectsWithTag("FISH_0");
        MPHelper.DebugLog("number fish:" + respawns.Length);
		fishCount = 0;
		foreach (GameObject fish_B in respawns)
		{
			FishController fishController = fish_B.GetComponent<FishController>();
			// A loop of 0 is treated as 1, so every tagged object produces at least one record.
			if (fishController.loop == 0) {
				fishController.loop = 1;
			}
			for (int i = 0; i < fishController.loop ; i++) {
				IDictionary<string,string> itemFish = new Dictionary<string,string> ();
				itemFish["fish_id"] = fishCount.ToString ();
				itemFish["point_x"] = (((float)System.Math.Round(fish_B.transform.position.x, 2))*10).ToString ();
				itemFish["point_y"] = (((float)System.Math.Round(fish_B.transform.position.y, 2))*10).ToString ();
				// Copy i starts at timeStart + delayLoop * i; with timeStart 2, delayLoop 3 and i
				// = 2 it starts at 8.
				itemFish["time_start"] = (fishController.timeStart + fishController.delayLoop * i).ToString ();
				itemFish["speed"] = ((float)System.Math.Round(fishController.speed, 2)).ToString ();
				itemFish["direction"] = fishController.direction.ToString ();
				itemFish["blood"] = fishController.blood.ToString ();
				itemFish["type"] = fishController.fishType.ToString ();
				itemFish["scale"] = ((float)System.Math.Round(fish_B.transform.localScale.x, 2)).ToString ();
				listMap.Add (itemFish);
				// Copy 0 is the tagged object already in the scene, so only later copies are
				// spawned live.
				if(i >= 1)
				{
                    FishModel fish = new FishModel();
					fish.fishType = fishController.fishType;
					fish.timeStart = fishController.timeStart + fishController.delayLoop * i;
					fish.blood = 0;
					fish.direction = fishController.direction;
					fish.fishID = fishCount;
					fish.speed = fishController.speed;
					fish.scale = fish_B.transform.localScale.x;
					fish.serverTime = 0;
					// Passes the same ×10 coordinates that were written to point_x and point_y.
					fish.createFish2((float)System.Math.Round(fish_B.transform.position.x, 2)*10, (float)System.Math.Round(fish_B.transform.position.y, 2)*10, fish.direction);
					StartCoroutine(createFishWithTime(fish));
				}

				// fishCount counts records rather than scene objects, and it gives each record its
				// own fish_id.
				fishCount ++;
			}

		}
		var map = GameObject.FindGameObjectWithTag ("MAP");
		mapName = map.GetComponent<InputField> ();
	}

	public void saveMap()
	{
		// An empty map name writes nothing.
		if (mapName.text.Length == 0) {
			return;
		}
		IDictionary<string,IList<IDictionary<string,string>>> data = new Dictionary<string,IList<IDictionary<string,string>>>();
		data ["list_fish"] = listMap;

		string path = Application.dataPath + "/Resources/Map/map" + mapName.text + ".txt";
        MPHelper.DebugLog ("" + path);
		// File.WriteAllText replaces any existing file of the same name.
		File.WriteAllText (path, MiniJSON.Json.Serialize(data));
	}

	void FixedUpdate ()
	{
		count += Time.fixedDeltaTime;
	}

	void OnGUI() {
		int w = (Screen.width), h = (Screen.height);
		GUIStyle style = new GUIStyle();
		
		// The label starts at the horizontal middle of the screen. Its height uses integer
		// division, so h = 640 gives 1280 / 60 = 21.
		Rect rect = new Rect(w / 2f, 0, w, h * 2 / 60);
		style.fontSize = h * 2 / 60;
		style.normal.textColor = Color.green;
		var text = string.Format(" time :{0}s (Fish: {1})", count.ToString("F1"), fishCount);
		GUI.Label(rect, text, style);
	}
	

}
