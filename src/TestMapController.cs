/*
 * Replays a saved fish map. loadMap loads Resources/Map/map<name> as JSON and builds a FishModel
 * for each record under "list_fish". It then schedules each one through createFishWithTime.
 * serverTime is 0, so each fish waits exactly its time_start seconds. Each load resets the elapsed
 * time and spawn counters, and OnGUI shows both.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;


public class TestMapController : MonoBehaviour {

	InputField mapName;
	float count = 0;
	/// <summary>
	/// Goes up once for each fish whose wait has ended, so it counts fish that have appeared, not
	/// fish that are scheduled.
	/// </summary>
	float numbFish = 0;
	// Use this for initialization
	void Start () {
		FishInstance.InitInstance ();
		var map = GameObject.FindGameObjectWithTag ("MAP");
		mapName = map.GetComponent<InputField> ();
	}

	
	public IEnumerator createFishWithTime(FishModel fishModel){
		float delay = fishModel.timeStart - fishModel.serverTime;
		if (delay < 0) {
			delay =0;
		}
		yield return new WaitForSeconds (delay);
		numbFish++;
		if (fishModel != null) {
			GameObject fish = Instantiate (FishInstance.GetFish (fishModel.fishType));
			var fishController = fish.GetComponent<FishController> ();
			fishController.setFishData (fishModel);
			fishController.isFree = true;
			fishController.gameObject.transform.position = fishModel.startPoint;
			float oldZRotation = fishController.transform.rotation.eulerAngles.z;
			// Adds the velocity heading to the prefab's own z rotation; velocity (1, 1) gives
			// Atan2(1, 1) = 45 degrees.
			fishController.transform.rotation = Quaternion.Euler(new Vector3(0, 0, Mathf.Atan2(fishModel.velocity.y, fishModel.velocity.x) * Mathf.Rad2Deg + oldZRotation));
			// The z scale comes from this controller's transform.
			fish.transform.localScale = new Vector3(fishModel.scale, fishModel.scale, gameObject.transform.localScale.z);
		}
		
	}

	public void loadMap()
	{
		numbFish = 0;
		// Resetting count makes the on-screen timer measure from this load, in step with the spawn
		// delays.
		count = 0;
		if (mapName.text.Length == 0) {
			return;
		}
		// Same path that CreateMap.saveMap writes to, without the .txt extension; a missing file
		// leaves textAsset null and nothing loads.
		TextAsset textAsset = (TextAsset)Resources.Load ("Map/map" + mapName.text,typeof(TextAsset));
		if (textAsset == null) {
			return;
		}
		string jsonString = textAsset.text;
		// CreateMap stored every value as a string, so each one is parsed back below. A missing
		// key throws on ToString, and a value that will not parse throws as well.
		IDictionary dataFish = (IDictionary)MiniJSON.Json.Deserialize(jsonString);
		IList fishList = (IList)dataFish ["list_fish"];
		foreach(IDictionary itemFish in fishList)
		{
			int fishId = Convert.ToInt32 (itemFish["fish_id"].ToString ());
			float pointX = Single.Parse (itemFish ["point_x"].ToString());
			float pointY = Single.Parse (itemFish ["point_y"].ToString());
			float speed = Single.Parse (itemFish ["speed"].ToString());
			float scale = Single.Parse (itemFish ["scale"].ToString());
			int direction = Convert.ToInt32 (itemFish ["direction"].ToString ());
			float timeStart = Single.Parse (itemFish ["time_start"].ToString());
			double blood = Convert.ToDouble (itemFish ["blood"].ToString ());
			int fishType = Convert.ToInt32 (itemFish ["type"].ToString ());
            FishModel fish = new FishModel();
			fish.fishType = fishType;
			fish.timeStart = timeStart;
			fish.blood = blood;
			fish.direction = direction;
			fish.fishID = fishId;
			fish.speed = speed;
			fish.scale = scale;
			fish.serverTime = 0;
			// point_x and point_y are already the ×10 values, so they are passed through as they
			// are.
			fish.createFish2(pointX, pointY, fish.direction);
			// All fish are scheduled in the same frame, and each waits on its own timer.
			StartCoroutine(createFishWithTime(fish));
		}
	}


	void FixedUpdate ()
	{
        count += Time.fixedDeltaTime;
    }

	void OnGUI() {
		int w = (Screen.width), h = (Screen.height);
		GUIStyle style = new GUIStyle();
		
		Rect rect = new Rect(5, 0, w, h * 2 / 60);
		style.fontSize = h * 2 / 60;
		style.normal.textColor = Color.green;
		var text = string.Format(" time :{0}s (Fish: {1})", count.ToString("F1"), numbFish);
		GUI.Label(rect, text, style);
	}
	

}
