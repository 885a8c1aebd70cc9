/*
 * Runs the offline fish-shooting match scene: it seats the local player at position 4, loads a
 * random map into fishMap, turns screen touches into paid shots, and credits the player when a
 * fish-shot event arrives. Start prepares match data, players and guns, and InitGun only opens
 * pasterDataResponse once the seats are built, replaying any responses buffered before that.
 * Responses are dispatched by action code; several handlers parse on a worker through Task.Run and
 * queue Unity work back through UnityMainThreadDispatcher, usually into a coroutine. Money, item
 * counts and match totals live on myPlayer and _matchOfflineManager and are saved through
 * appConfig every 30 seconds, on pause, on exit and after item or gift changes.
 */
using System;
using System.Collections;

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using BeardedManStudios.Threading;

/// <summary>
/// Extends BaseGameController with offline rules: shot costs and fish rewards change myPlayer.Money
/// locally in this class.
/// </summary>
public class PlayOffline : BaseGameController{


	/// <summary>
	/// Seat number of the gun that fired last; UserFire sets it and ShowBulletOfGun reads it to
	/// choose the bullet axis, so it must be set before bullets are spawned. LoadDataUser seeds it
	/// with the local seat, 4.
	/// </summary>
	protected int gunPosition = 0;

	/// <summary>
	/// Holds the live fish dictionary (listFish, keyed by fish id) and map loading; this controller
	/// clears and reloads it and removes fish once they are paid out.
	/// </summary>
	[SerializeField]public OfflineMap fishMap;

	[SerializeField]
	private GameObject DialogChat;

	[SerializeField]
	private GameObject DialogQuit;
	[SerializeField]
	private GameObject DialogMoney;

	/// <summary>
	/// Per-seat marker objects indexed by seat minus one; InitGun activates MyPlace[3] for the
	/// local player at seat 4.
	/// </summary>
	[SerializeField]
	public List<GameObject> MyPlace = new List<GameObject>();
	[SerializeField]
	public GameObject borderTop;
	[SerializeField]
	public GameObject borderBottom;
	[SerializeField]
	public GameObject borderLeft;
	[SerializeField]
	public GameObject borderRight;

	[SerializeField]
	public GameObject Loading;

	[SerializeField]
	public GameObject CoverScreen;

	// create fish
	[SerializeField]
	public List<FishModel>listFish = new List<FishModel>();

	/// <summary>
	/// Gun objects keyed by seat 1 to 4, filled once by InitGun; Dictionary.Add would throw if a
	/// seat were added twice.
	/// </summary>
	private Dictionary<int,GameObject>listGunner = new Dictionary<int,GameObject>();
	/// <summary>
	/// Seat containers holding a PlayerController, keyed by the same seat numbers; SyncMoneyPlayer
	/// maps list index i to key i + 1.
	/// </summary>
	private Dictionary<int,GameObject>listUIPlayer = new Dictionary<int,GameObject>();

	/// <summary>
	/// Everyone at the table, each with their seat in postion; LoadDataUser adds the local player
	/// and actions 87 and 10 add others.
	/// </summary>
	[SerializeField]
	public List<User>listPlayer = new List<User>();


	/// <summary>
	/// Responses that arrive before isFinishLoadScene is set are parked here and replayed in order
	/// at the end of InitGun.
	/// </summary>
	private List<IDictionary> listRespone = new List<IDictionary>();

	[SerializeField]
	public GameObject notification;
	[SerializeField]
	public GameObject canvans;
	[SerializeField]
	public GameObject BigPoint;

	/// <summary>
	/// Highest-priced SMS package from SMSCharge, picked in Start; null when SMSCharge is empty,
	/// which makes OutOfCash show the shop popup instead of the SMS dialog.
	/// </summary>
	private MoneyModel _SMSMoney;

	/// <summary>
	/// Match totals (start, last, fired and won money, boss count) loaded from appConfig in Start
	/// and saved back on each autosave.
	/// </summary>
	public MatchManager _matchOfflineManager;

	/// <summary>
	/// Text field whose value multiplies every fish reward in FishShot; Start sets it to 2.0 and
	/// float.Parse reads it on each shot.
	/// </summary>
	[SerializeField]
	private InputField _txtRateFish;

	[SerializeField]
	protected GameObject ItemLight;

	[SerializeField]
	protected GameObject ItemBomd;

	[SerializeField]
	protected GameObject ItemFood;

	/// <summary>
	/// Set by LightningAction to block a second lightning use while it is true.
	/// </summary>
	[HideInInspector]
	public bool usedLightPower = false;

	[HideInInspector]
	public bool usedFoodPower = false;

	/// <summary>
	/// Seconds since the last autosave; Update resets it to 0 once it reaches 30.
	/// </summary>
	float _timePlay;

	/// <summary>
	/// Change-gun buttons, one per seat; InitGun destroys all but the one whose pos matches the
	/// local seat.
	/// </summary>
	[SerializeField]
	public GameObject[] btnChangeGun;

	[SerializeField]
	public GameObject backGround;

	[SerializeField] private GameObject popupShop;

	[SerializeField] private GameObject giftShop;

	/// <summary>
	/// Raw "#"-separated payload of the most recent fish-shot response.
	/// </summary>
	private string checkResopone;

	public bool lockAction;

	/// <summary>
	/// Count of fish-shot payloads parsed by PasterDataFishShot.
	/// </summary>
	private int numbFishShot;

	/// <summary>
	/// Map time passed to fishMap.loadMap; it is reset to 0 before each map load.
	/// </summary>
	private float serverTime;

	protected override void Start(){
		// Runs the base controller setup before any of the inherited members below are read.
		base.Start ();
		_playOffline = true;
		_matchOfflineManager = new MatchManager ();
		// The new MatchManager is replaced at once by the saved offline match data.
		_matchOfflineManager = appConfig.getMatchOfflineData ();
		// When StartMoney is negative, the player's current balance is recorded as the start
		// value.
		if (_matchOfflineManager.StartMoney < 0) {
			_matchOfflineManager.StartMoney = myPlayer.Money;
		}
		// Reward multiplier: with 2.0 a fish worth 15 pays 30 in FishShot.
		_txtRateFish.text = "2.0";
		// Keeps the entry with the highest money; on a tie the earlier one stays because the
		// comparison is strict. Example: prices 10000, 20000, 20000 keep the second entry.
		for (var i = 0; i < SMSCharge.Count; i++){
			if(_SMSMoney == null){
				_SMSMoney = SMSCharge [i];
			}
			if (SMSCharge [i].money > _SMSMoney.money) {
				_SMSMoney = SMSCharge [i];
			}
		}
		MatchOfflineManager.getInstance ();
		gameObject.GetComponent<PlayOffline> ().name = "PlayOffline";
		// With background sound off the AudioSource component is removed rather than muted.
		if (appConfig.BackGroundSound) {
			gameObject.GetComponent<AudioSource> ().volume = 0.3f;
		} else {
			Destroy (gameObject.GetComponent<AudioSource> ());
		}

		// The map needs its controller set before loadMap is called at the end of Start.
		fishMap.SetGameController (this);


		LoadDataUser();
		// LoadDataUser must run first, since InitGun seats players from listPlayer and needs the
		// local player at seat 4. StartCoroutine runs InitGun up to its first yield at once, so
		// the seats and guns exist before the item widgets and map below are set up.
		StartCoroutine (InitGun ());

		// mapOffline is what loadMap uses at the end of Start; updateMap is given a separate
		// GetRanDomMapOffline result.
		var mapOffline = MatchOfflineManager.getInstance ().GetRanDomMapOffline ();
		Debug.Log ("mapOffline " + mapOffline);
		// the order played once these 51 waves are done
		fishMap.updateMap (MatchOfflineManager.getInstance ().GetRanDomMapOffline ());

		// Static back-reference used by fish objects; Exit clears it.
		FishController.playOffline = this;


		// Item widgets show the saved counts of lightning, bomb and food.
		ItemLight.GetComponent<LightningItemComponent> ().setNumbetLight (myPlayer.numbLightning);
		ItemBomd.GetComponent<BomdItemComponent> ().setNumbetBomd (myPlayer.numbBomd);
		ItemFood.GetComponent<FoodItemComponent> ().setNumbetFood (myPlayer.numbMoiCau);

		loadMap (mapOffline);

	}


	/// <summary>
	/// Waits a fixed 20 seconds, re-enables fishMap, then loads the map through loadMap with
	/// serverTime reset to 0.
	/// </summary>
	public IEnumerator updateMap(float delay,string map_id){
		yield return new WaitForSeconds (20);
		fishMap.enabled = true;
		loadMap (map_id);
	}

	/// <summary>
	/// Empties the fish dictionary before loading so fish from the previous map are no longer found
	/// by FishShot or RemoveFish.
	/// </summary>
	public void loadMap(string map_id){

		if (fishMap.listFish != null) {
			fishMap.listFish.Clear ();
		}
		serverTime = 0;
		fishMap.loadMap (map_id,serverTime);
	}

	/// <summary>
	/// Counts background changes; fadeOutBackground uses it modulo 3 to pick bg_play1 to bg_play3.
	/// </summary>
	private int _curBg = 0;

	/// <summary>
	/// Loads the next background asynchronously, lowers the current alpha by 0.1 every 0.1 seconds
	/// until it is 0.5 or lower, then hands the sprite to fadeInBackground. Example: _curBg 0 loads
	/// bg_play1, 1 loads bg_play2, 3 wraps back to bg_play1. If the asset is missing nothing fades,
	/// but the counter has still advanced.
	/// </summary>
	public IEnumerator fadeOutBackground(){

		ResourceRequest request = Resources.LoadAsync<Sprite> ("Image/Background/bg_play"+(_curBg % 3 +1));
		_curBg++;
		yield return request;
		if (request.asset != null) {

			while (backGround.GetComponent<SpriteRenderer> ().color.a > 0.5f) {
				backGround.GetComponent<SpriteRenderer> ().color -= new Color (0, 0, 0, 0.1f);
				yield return new WaitForSeconds (0.1f);
			}

			StartCoroutine (fadeInBackground ((Sprite)request.asset));
		}

		yield return true;
	}


	/// <summary>
	/// Autosaves every 30 seconds of play: copies the live balance into LastMoney, then saves match
	/// and player data.
	/// </summary>
	protected override void Update(){
		base.Update ();
		_timePlay += Time.deltaTime;
		if (_timePlay >= 30) {
			_timePlay = 0;
			_matchOfflineManager.LastMoney = myPlayer.Money;
			appConfig.SaveMatchOfflineData (_matchOfflineManager);
			appConfig.SavePlayerOfflineData (myPlayer);
			
		}
	}

	/// <summary>
	/// Clears the static fish back-reference, saves balance and data the same way the autosave
	/// does, then loads the Home scene; the save has to happen before the scene changes.
	/// </summary>
	public void Exit(){
		FishController.playOffline = null;
		_matchOfflineManager.LastMoney = myPlayer.Money;
		appConfig.SaveMatchOfflineData (_matchOfflineManager);
		appConfig.SavePlayerOfflineData (myPlayer);
		goToScecen ("Home");

	}

	/// <summary>
	/// Starts the fade-out; the fade-in is started from inside it once the new sprite has loaded.
	/// </summary>
	public override void changeBackground(){
		StartCoroutine (fadeOutBackground ());
	}


	/// <summary>
	/// Swaps the sprite while the renderer is half faded, then raises alpha by 0.1 every 0.1
	/// seconds until it reaches 1.
	/// </summary>
	IEnumerator fadeInBackground(Sprite bg){
		backGround.GetComponent<SpriteRenderer> ().sprite = bg;
		while (backGround.GetComponent<SpriteRenderer> ().color.a < 1) {
			backGround.GetComponent<SpriteRenderer> ().color += new Color (0, 0, 0, 0.1f);
			yield return new WaitForSeconds (0.1f);
		}
	}

	//==========================================UDPConection =======================================================
	IEnumerator checkLostNetWork(){
		// Loops for as long as the coroutine runs, re-registering this controller with
		// UDPConnection every 5.5 seconds (0.5 plus 5).
		while (true) {
			yield return new WaitForSeconds (0.5f);
			UDPConnection.getInstance().setGameController(this);
			yield return new WaitForSeconds (5); 
		}
	}

	/// <summary>
	/// Saves balance and data when the app goes to the background; resuming does nothing here.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus) {
			_matchOfflineManager.LastMoney = myPlayer.Money;
			appConfig.SaveMatchOfflineData (_matchOfflineManager);
			appConfig.SavePlayerOfflineData (myPlayer);
		} else {

		}
	}

	public void ResumeGame(){
	}
	//==========================================UDPConection =======================================================

	/* Dialog Action */


	public void ChatAction(){
		// Activates the chat dialog before showDialog so the DialogManager on it is active when
		// called.
		DialogChat.SetActive (true);
		DialogChat.GetComponent<DialogManager> ().showDialog (true);
	}

	public void CloseChatAction(){
		DialogChat.GetComponent<DialogManager> ().showDialog (false);
	}

	/// <summary>
	/// Sends the name of the clicked UI object as the chat message, so each chat button's object
	/// name is the text that gets sent.
	/// </summary>
	public void playerChat(){
		sendDataToSever(RequestDataModel.userChat(EventSystem.current.currentSelectedGameObject.name));
		DialogChat.GetComponent<DialogManager> ().showDialog (false);
	}

	public void QuitAction(){
		DialogQuit.SetActive (true);
		DialogQuit.GetComponent<DialogManager> ().showDialog (true);
	}

	public void YesQuitDialogAction(){
		// Only sends the cancel request; this method neither closes the dialog nor changes scene.
		UDPConnection.getInstance().sendRequest(RequestDataModel.cancelMatch());
	}

	public void NoQuitDialogAction(){
		DialogQuit.GetComponent<DialogManager> ().showDialog (false);
	}

	public void YesMoneyDialogAction(){
		// Uses the package chosen in Start; _SMSMoney must not be null here.
		SMSModel smsData = _SMSMoney.smsModel;
		SYSAZAClientUtil.SendSMS (smsData.number,smsData.syntax1);
	}

	public void NoMoneyDialogAction(){
		DialogMoney.GetComponent<DialogManager> ().showDialog (false);
	}
	/* Dialog Action */

	IEnumerator InitGun(){
		String objectTagName = String.Empty;
		String gunContainTag = String.Empty;
		// Seat number i is the key for both dictionaries and is matched against each player's
		// postion.
		for (int i = 1; i <= 4; i++) {
			objectTagName = "GUN_" + i;
			gunContainTag = "GUN_CONTAIN_" + i;
			var gunContain = GameObject.FindGameObjectWithTag (gunContainTag);
			if (gunContain == null) {
				continue;
			}
			var playerController = gunContain.GetComponent<PlayerController> ();

			if (playerController == null) {
				
				continue;
			}

			var gunner = playerController.Gun;

			listUIPlayer.Add (i, gunContain);

			var gunController = gunner.GetComponent<GunController> ();

			gunController.Init (i);

			listGunner.Add (i, gunner);

			// Every seat starts hidden and empty; only seats that match a player in listPlayer are
			// shown again below.
			gunContain.SetActive (false);
			playerController.setUser (null);

			//=======Init player gun==================
			for (int j = 0; j < listPlayer.Count; j++) {
				var player = listPlayer [j];

				if (player.postion == i) {
					// show player info
				
					playerController.setUser (player);

					GunComponent gunModel = GameConfig.GetInstance ().dataConfig.listGuns [player.gunID - 1];
					// gunID is 1-based: gun 1 loads Image/Gun/gun1 and reads listGuns[0].
					StartCoroutine (LoadSpriteGunFromTexture (player.gunID, gunner));

					gunController.gunID = player.gunID;


					gunContain.SetActive (true);
					gunController.uidPlayer = player.userId;
					// Only for the local player: records the seat, shows its MyPlace marker,
					// covers the screen for 3.6 seconds and spawns the PlayerBuble effect at the
					// gun.
					if (player.userId == myPlayer.userId) {
						myPlayer.gunID = player.gunID;
						myPlayer.postion = i;
						GameObject posMyGun = MyPlace [myPlayer.postion - 1];
						posMyGun.SetActive (true);
						CoverScreen.SetActive(true);
						StartCoroutine (hideCoverScreen ());
						var ballEffectPref = Resources.Load ("prefab/PlayerBuble") as GameObject;

						Instantiate (ballEffectPref, gunner.transform.position
							, Quaternion.identity);
					}
				}
			}
		}

		// Keeps only the change-gun button for the local seat and gives it this controller; the
		// others are destroyed.
		for (int k = 0; k < btnChangeGun.Length; k ++){
			var btn = btnChangeGun [k];
			var changeGun = btn.GetComponent<ChangeGunOffline>();
			if (changeGun.pos != myPlayer.postion) {
				Destroy (btn);
			} else {
				changeGun.playoffline = this;
			}
		}

		// After a 0.1-second wait the scene is marked loaded, then buffered responses are replayed
		// through pasterDataResponse, which now handles them instead of buffering them again; the
		// list is cleared only after all are replayed.
		yield return new WaitForSeconds (0.1f);
		isFinishLoadScene = true;
		if (listRespone.Count > 0) {
			Debug.Log ("listRespone: " + listRespone.Count);
			for (int i = 0; i < listRespone.Count; i++) {
				pasterDataResponse (listRespone [i]);
			}
			listRespone.Clear ();
		}


	}


	/// <summary>
	/// Hides the cover shown for the local player after 3.6 seconds.
	/// </summary>
	IEnumerator hideCoverScreen(){
		yield return new WaitForSeconds (3.6f);
		CoverScreen.SetActive (false);
	}



	public void MoneyAction(){
		MoneyPopupAction ();
	}

	public void fishInfomationAction(){

	}

	/// <summary>
	/// Switches the gun at seat pos: reads the seat's user through the gun's parent
	/// PlayerController and stops if the seat is empty, so callers must call setUser first. Both
	/// that user and myPlayer receive the new gunID before ChangeGun plays the animation and swaps
	/// the sprite. listGuns[gunID - 1] and listGunner[pos] throw for an id below 1 or a seat
	/// InitGun did not build.
	/// </summary>
	public void playerChangeGun(int gunID,int pos){
		GunComponent gunModel = GameConfig.GetInstance ().dataConfig.listGuns [gunID - 1];
		GameObject gunner = listGunner [pos];

		PlayerController controller = gunner.transform.parent.GetComponent<PlayerController>();

		User user = controller.getPlayer ();
		if (user == null) {
			return;
		}
		user.gunID = gunID;
		myPlayer.gunID = gunID;

	
		ChangeGun (gunID, gunner);
	}

	/// <summary>
	/// Turns a touch into a paid shot from the local seat. The price is GunValue[gunID - 1]; if the
	/// balance is below it a notification is shown and nothing fires. Example: balance 40 with a
	/// gun priced 50 is refused; with price 10 the balance drops to 30 and FireMoney rises by 10
	/// before UserFire runs.
	/// </summary>
	public override void TouchOnScreen (Vector3 position)
	{
		if (myPlayer.Money < MatchOfflineManager.getInstance ().GunValue [myPlayer.gunID - 1]) {
			showNotificationmsg ("Bạn đã hết tiền để bắn");
			return; 
		}

		FireModel fireModel = new FireModel ();

		fireModel.point_x = position.x;
		fireModel.point_y = position.y;
		fireModel.uid = myPlayer.userId;
		fireModel.pos = myPlayer.postion;
		fireModel.gunId = myPlayer.gunID;

		fireModel.money = MatchOfflineManager.getInstance ().GunValue [myPlayer.gunID - 1];
		myPlayer.Money -= fireModel.money;
		_matchOfflineManager.FireMoney += fireModel.money;

		

		GameObject shotter = listGunner [myPlayer.postion];
		// dir is the vector from the gun to the touch point, not normalised.
		Vector3 dir = position - shotter.transform.position;

		UserFire (dir, fireModel);

	}

	/// <summary>
	/// Returns the angle of (x, y) in degrees from atan(y / x), so results lie between -90 and 90
	/// and opposite directions match: (1, 1) and (-1, -1) both give 45.
	/// </summary>
	private float GetAngleByDir(float x, float y){
		float result = 0;

		float tanx = y / x;

		result = Mathf.Atan (tanx);

		return result * 180 / Mathf.PI;
	} 

	/// <summary>
	/// Fires from the seat in fire.pos: records it in gunPosition for ShowBulletOfGun, refreshes
	/// that seat's money display with the local balance, plays the gun's shot toward dir and spawns
	/// bullets. Nothing happens when the stored gun object has been destroyed, because Unity's bool
	/// test on a destroyed object is false.
	/// </summary>
	private void UserFire(Vector3 dir,FireModel fire){
		GameObject shotter = listGunner[fire.pos];
		gunPosition = fire.pos;

		if (shotter) {
			PlayerController playerController = shotter.transform.parent.GetComponent<PlayerController>();
			playerController.SyncMoney (myPlayer.Money);
			shotter.GetComponent<GunController> ().GunShot (dir);

			ShowBulletOfGun (dir, shotter);

		}

	}


	/// <summary>
	/// Spawns numbBullet bullets spread sideways across dir, each with a start point and a
	/// direction. For a side offset f the code picks a point at distance f from the gun and
	/// perpendicular to dir: dy = f·|dir.x|/|dir| and dx = -dir.y·dy/dir.x. The same offset applied
	/// at gunnerPos + dir gives move_before, so move_before - move equals dir.
	/// </summary>
	public void ShowBulletOfGun(Vector3 dir,GameObject gunner){

		int gunId = gunner.GetComponent<GunController> ().gunID;

		// With one bullet only the odd-count branch runs, with i = 0 and f = 0.
		int numbBullet = 1;
		Vector3 gunnerPos = gunner.transform.position;
		// Side spacing between bullets: 0.9 for bullet type 5, otherwise 0.6.
		float delta = 0.6f;

		int bulletType = gunner.GetComponent<GunController> ().GetGunComponent ().GetId();

		if (bulletType == 5) {
			delta = 0.9f;
		}

		float f = 0.0f;
		var gunController = gunner.GetComponent<GunController> ();
		var bulletBase = gunController.Bullet;

		// Odd counts put bullet 0 on the line of fire, even indexes at (i/2)·delta on one side and
		// odd indexes at (i/2 + 1)·delta on the other. Example with delta 0.6 and three bullets: 0
		// for i = 0, 0.6 on the negative side for i = 1, 0.6 on the positive side for i = 2.
		if (numbBullet % 2 != 0) {
			for (int i = 0; i < numbBullet; i++) {
				var bullet = Instantiate(BulletInstance.GetBullet(gunId));

				var bulletController = bullet.GetComponent<BulletController> ();
				bullet.name = "bullet";
				bulletController.postionShotter = gunController.position;
				bulletController.uidPlayerShot = gunController.uidPlayer;
				// Damage is the price of the local player's current gun, also for bullets fired
				// from other seats.
				bulletController.gunDamage = MatchOfflineManager.getInstance().GunValue [myPlayer.gunID - 1];
				Vector3 move = new Vector3 (0, 0, 0);
				Vector3 move_before = new Vector3 (0, 0, 0);
				Vector3 m_p = gunnerPos + dir;
				if (i % 2 == 0) {
					f = i / 2 * delta;
					// When dir.x is 0 the shot is vertical, the perpendicular is plain x, and the
					// offset is added to x instead.
					if (dir.x != 0) {
						move.y = Mathf.Sqrt (f * f * dir.x * dir.x / (dir.x * dir.x + dir.y * dir.y)) + gunnerPos.y;
						move.x = gunnerPos.x - dir.y * (move.y - gunnerPos.y) / dir.x;
						move_before.y = Mathf.Sqrt (f * f * dir.x * dir.x / (dir.x * dir.x + dir.y * dir.y)) + m_p.y;
						move_before.x = m_p.x - dir.y * (move_before.y - m_p.y) / dir.x;
					} else {
						move.y = gunnerPos.y;
						move.x = f + gunnerPos.x;
						move_before.y = m_p.y;
						move_before.x = f + m_p.x;
					}

					// The centre bullet starts 15% of the way along dir. Example: dir (2, 4) moves
					// the start to gun + (0.3, 0.6) and leaves a direction of (1.7, 3.4).
					if (i == 0) {
						move = move + 0.15f * (move_before - move);
					}
				} else {
					f = (i / 2 + 1) * delta;
					if (dir.x != 0) {
						move.y = gunnerPos.y - Mathf.Sqrt (f * f * dir.x * dir.x / (dir.x * dir.x + dir.y * dir.y));
						move.x = gunnerPos.x - dir.y * (move.y - gunnerPos.y) / dir.x;
						move_before.y = m_p.y - Mathf.Sqrt (f * f * dir.x * dir.x / (dir.x * dir.x + dir.y * dir.y));
						move_before.x = m_p.x - dir.y * (move_before.y - m_p.y) / dir.x;
					} else {
						move.y = gunnerPos.y;
						move.x = gunnerPos.x - f;
						move_before.y = m_p.y;
						move_before.x = m_p.x - f;
					}
				}
				bullet.transform.position = move;
				int paxis = 0;
				// Seats 1 and 3 pass axis 0 to SetDirection; seats 2 and 4 pass 1.
				if (gunPosition == 1 || gunPosition == 3) {
					paxis = 0;
				} else {
					paxis = 1;
				}
				bulletController.directionInit = move_before - move;
				bulletController.posInit = move;
				// The visible spawn point is moved to the gun's bullet anchor, while posInit keeps
				// the computed start.
				bullet.transform.position = bulletBase.transform.position;
				bulletController.SetDirection (bulletController.directionInit, paxis);

			}
		} else {
			// Even counts have no centre bullet: both sides are offset by multiples of delta/2.
			// Example with delta 0.6 and two bullets: i = 0 at +0.3 and i = 1 at -0.3.
			for (int i = 0; i < numbBullet; i++) {
				var bullet =Instantiate( BulletInstance.GetBullet(gunId));

				var bulletController = bullet.GetComponent<BulletController> ();
				bullet.name = "bullet";
				bulletController.postionShotter = gunController.position;
				bulletController.uidPlayerShot = gunController.uidPlayer;
				bulletController.gunDamage = MatchOfflineManager.getInstance().GunValue [myPlayer.gunID - 1];
				Vector3 move = new Vector3 (0, 0, 0);
				Vector3 move_before = new Vector3 (0, 0, 0);
				Vector3 m_p = gunnerPos + dir;
				if (i % 2 == 0) {
					f = (i + 1) * delta / 2;
					if (dir.x != 0) {
						move.y = Mathf.Sqrt (f * f * dir.x * dir.x / (dir.x * dir.x + dir.y * dir.y)) + gunnerPos.y;
						move.x = gunnerPos.x - dir.y * (move.y - gunnerPos.y) / dir.x;
						move_before.y = Mathf.Sqrt (f * f * dir.x * dir.x / (dir.x * dir.x + dir.y * dir.y)) + m_p.y;
						move_before.x = m_p.x - dir.y * (move_before.y - m_p.y) / dir.x;
					} else {
						move.y = gunnerPos.y;
						move.x = f + gunnerPos.x;
						move_before.y = m_p.y;
						move_before.x = f + m_p.x;
					}
				} else {
					f = i * delta / 2;
					if (dir.x != 0) {
						move.y = gunnerPos.y - Mathf.Sqrt (f * f * dir.x * dir.x / (dir.x * dir.x + dir.y * dir.y));
						move.x = gunnerPos.x - dir.y * (move.y - gunnerPos.y) / dir.x;
						move_before.y = m_p.y - Mathf.Sqrt (f * f * dir.x * dir.x / (dir.x * dir.x + dir.y * dir.y));
						move_before.x = m_p.x - dir.y * (move_before.y - m_p.y) / dir.x;
					} else {
						move.y = gunnerPos.y;
						move.x = gunnerPos.x - f;
						move_before.y = m_p.y;
						move_before.x = m_p.x - f;
					}
				}
				// In this branch the bullet keeps the computed start as its position.
				bullet.transform.position = move;

				int paxis = 0;
				if (gunPosition == 1 || gunPosition == 3) {
					paxis = 0;
				} else {
					paxis = 1;
				}
				bulletController.directionInit = move_before - move;
				bulletController.posInit = move;
				bulletController.SetDirection (bulletController.directionInit, paxis);

			}
		}
	}

	/// <summary>
	/// Plays the reward effect only while the fish id is still in fishMap.listFish, so it must run
	/// before FishShot removes the fish. Types 100 and above get twelve coins, six from the fish
	/// and six from one unit lower, plus a BigPoint label with the reward; lower types get four
	/// coins. Every coin flies to tarGetPosition.
	/// </summary>
	private void makeCoinAnimation(FishShotModel fishMoney, Vector3 tarGetPosition, GameObject fish){
		if (fishMap.listFish.ContainsKey (fishMoney.fish_id)) {
			FishModel fishData = fishMap.listFish [fishMoney.fish_id].GetComponent<FishController> ().fishData;
			if (fishData.fishType >= 100) {
				for (int i = 0; i < 6; i++) {
					GameObject coin = Instantiate (BulletInstance.GetCoin(), fish.transform.position, Quaternion.identity);
					coin.GetComponent<CoinController> ().Init (fish.transform.position, tarGetPosition, i);
				}

				for (int i = 0; i < 6; i++) {
					GameObject coin = Instantiate (BulletInstance.GetCoin(), fish.transform.position, Quaternion.identity);
					coin.GetComponent<CoinController> ().Init (new Vector3 (fish.transform.position.x, fish.transform.position.y - 1, fish.transform.position.z), tarGetPosition, i);
				}

				if (fishData.fishType >= 100) {
					Vector3 tmp = tarGetPosition;
					// Seats 1 and 2 put the label 3 units below the gun, other seats 3 units
					// above.
					if (fishMoney.pos == 1 || fishMoney.pos == 2) {
						tmp.y = tarGetPosition.y - 3;
					} else {
						tmp.y = tarGetPosition.y + 3;
					}

					GameObject bigPointController = Instantiate (BigPoint, tmp, Quaternion.identity);
					String moneyVal = fishMoney.money.ToString ();
					if (fishMoney.fishType != fishData.fishType) {
						
					}
					bigPointController.GetComponent<BigPointController> ().setMoney (moneyVal);

					// Types 102, 121 and 140 upward also shake the screen when vibration is on.
					if (fishData.fishType == 102 || fishData.fishType == 121 || fishData.fishType >= 140) {
						if (appConfig.Vibrate) {
							StartCoroutine (Shake ());
						}
					}
				}
			}
			else{
				for (int i = 0; i < 4; i++) {
					GameObject coin = Instantiate (BulletInstance.GetCoin(), fish.transform.position, Quaternion.identity);
					coin.GetComponent<CoinController> ().Init (fish.transform.position, tarGetPosition, i);
				}
			}
		}

	}

	/// <summary>
	/// Pays out a shot fish: credits fishMoney.money to myPlayer whatever the seat, updates that
	/// seat's display, plays coins and the money text, spawns the fishCatched effect and clears the
	/// fish's wave. Match totals add the reward, and TotalBoss counts when the fishType carried in
	/// fishMoney is 100 or more. A null fish pays nothing.
	/// </summary>
	private void TakeCoin(GameObject fish, int pos, FishShotModel fishMoney){
		if (fish != null) {
			GameObject shotter = listGunner [pos];
			Vector3 tarGetPosition = shotter.transform.position;
			PlayerController playerController = shotter.transform.parent.GetComponent<PlayerController>();
			User user = playerController.getPlayer ();
			myPlayer.Money += fishMoney.money;
			playerController.SyncMoney (myPlayer.Money);
			makeCoinAnimation(fishMoney,tarGetPosition,fish);

			FishController fishController = fish.GetComponent<FishController>();
			ShowMoney (fish, fishMoney.money);
			GameObject fishCatched = Instantiate (fishController.fishCatched, fish.gameObject.transform.position, fish.transform.rotation);
			fish.GetComponent<FishController> ().clearFishWave ();

			_matchOfflineManager.TotalMoney += fishMoney.money;

			if (fishMoney.fishType >= 100) {
				_matchOfflineManager.TotalBoss++;
			}
		}

	}
		


	/// <summary>
	/// Destroys obj after lifeTime seconds.
	/// </summary>
	IEnumerator DestroyGameObject(GameObject obj,float lifeTime){
		yield return new WaitForSeconds (lifeTime);
		Destroy(obj);
	}


	/// <summary>
	/// Loads the money_text prefab from Resources on each call and spawns it at the given object's
	/// position with the amount.
	/// </summary>
	public void ShowMoney(GameObject fish,int fishMoney){
		var moneyPref = Resources.Load ("prefab/money_text") as GameObject;
		GameObject MoneyText = Instantiate(moneyPref, fish.transform.position, Quaternion.identity);
		MoneyText.name = "money_text";
		MoneyText.GetComponent<MoneyController> ().Init (fishMoney);
	}


	/// <summary>
	/// Plays the gun's change animation for 2 seconds, records the new id on the GunController and
	/// swaps the sprite once it has loaded.
	/// </summary>
	public void ChangeGun(int gunID,GameObject gunObject){

		GameObject changeAnimation = Instantiate(gunObject.GetComponent<GunController>().ChangeAnimation, gunObject.transform.position, Quaternion.identity);
		Destroy (changeAnimation, 2.0f);
		gunObject.GetComponent<GunController> ().gunID = gunID;
		StartCoroutine (LoadSpriteGunFromTexture (gunID, gunObject));
	}

	/// <summary>
	/// Loads Image/Gun/gun{id} asynchronously; if the asset is missing the current sprite stays.
	/// </summary>
	private IEnumerator LoadSpriteGunFromTexture(int idGun, GameObject gunObject){

		ResourceRequest request =  Resources.LoadAsync<Sprite> ("Image/Gun/gun"+idGun);
		yield return request;
		if (request.asset != null) {
			gunObject.GetComponent<SpriteRenderer> ().sprite = (Sprite)request.asset;
		}
	}


	/// <summary>
	/// Adds the local player to listPlayer with gun 1 at seat 4 and mirrors the seat in
	/// gunPosition; Start calls it before InitGun.
	/// </summary>
	public void LoadDataUser(){
		myPlayer.gunID = 1;
		listPlayer.Add(myPlayer);
	
		myPlayer.postion = 4;
		gunPosition = myPlayer.postion;
	}

	/// <summary>
	/// Clones the notification template at its own position under the canvas and sets the text; the
	/// template itself stays as it is.
	/// </summary>
	public void ShowNotification(string content){
		GameObject notif = Instantiate(notification, notification.transform.position, Quaternion.identity);
		notif.SetActive(true);
		notif.transform.SetParent(canvans.transform);
		notif.GetComponent<NotificationController> ().ChangeContent (content);
	}

	/// <summary>
	/// Destroys the template object that ShowNotification clones, when it is still set.
	/// </summary>
	public void DestroyNotification(){
		if (notification != null) {
			Destroy (notification);
		}
	}

	/// <summary>
	/// Returns the first matching player's seat, or -1 when the uid is not at the table; -1 matches
	/// no key in listGunner.
	/// </summary>
	int getPlayerPosFromID(int uidPlayer){
		for (int i = 0; i < listPlayer.Count; i++) {
			User p = listPlayer [i];
			if (p.userId == uidPlayer) {
				return p.postion;
			}
		}
		return -1;
	}

	User getPlayerFromID(int uidPlayer){
		for (int i = 0; i < listPlayer.Count; i++) {
			User p = listPlayer [i];
			if (p.userId == uidPlayer) {
				return p;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first player seated at pos, or null for an empty seat.
	/// </summary>
	User getPlayerFromPos(int pos){
		for (int i = 0; i < listPlayer.Count; i++) {
			User p = listPlayer [i];
			if (p.postion == pos) {
				return p;
			}
		}
		return null;
	}



	/// <summary>
	/// Replays another player's shot from a FireModel. After a short wait the seat lookup runs
	/// through Task.Run; an empty seat sends a request for that seat's player info and the shot is
	/// dropped. Otherwise the main thread first switches the gun when the shot used a different gun
	/// id, then fires from the gun toward the shot point.
	/// </summary>
	IEnumerator PlayerFire(FireModel fire){
		
		yield return new WaitForSeconds (0.01f);
		Task.Run (() => {
			int pos = fire.pos;
			User user = getPlayerFromPos(pos);
			if(user == null){
				sendDataToSever(RequestDataModel.getPlayerInfoInPos(pos));
			}else{
				if(listGunner.ContainsKey(pos)){
					var gunner = listGunner[pos];
					User player = getPlayerFromPos(pos);

					UnityMainThreadDispatcher.Instance().Enqueue(() =>
						{
							if(player.gunID != fire.gunId){
								playerChangeGun(fire.gunId,pos);
							}
							Vector3 m_p = new Vector3((float)fire.point_x,(float)fire.point_y,0);
							//vector3 shotter position
							Vector3 dir = m_p - gunner.transform.position;
							UserFire(dir,fire);
						}
					);
				}
			}
		}, 0);
		
	}

	/// <summary>
	/// On the main thread, scales the reward by the rate text and pays out the fish if its id is
	/// still in fishMap.listFish. Math.Round rounds halves to even: 5 × 2.5 = 12.5 becomes 12, and
	/// 7 × 2.5 = 17.5 becomes 18. TakeCoin runs before removal because makeCoinAnimation needs the
	/// fish still in the dictionary.
	/// </summary>
	public IEnumerator FishShot(FishShotModel fish){
		yield return new WaitForSeconds (0.01f);
		UnityMainThreadDispatcher.Instance().Enqueue(() => {
			int pos = fish.pos;
			GameObject fishShot;
			fish.money = (int)Math.Round(fish.money * float.Parse(_txtRateFish.text) );
			if(fishMap.listFish.TryGetValue (fish.fish_id, out fishShot)){
				fishShot = fishMap.listFish[fish.fish_id];
				if (fishShot != null) {
					lock (fishShot) {
					
						MPHelper.DebugLog("fishShot: "+fish.fish_id);
						TakeCoin (fishShot, pos, fish);
						// Removing after payout means a repeated event for the same id finds
						// nothing and pays nothing.
						if(fishMap.listFish.ContainsKey( fish.fish_id)){
							fishMap.listFish.Remove(fish.fish_id);
						}
					}
				}
			}

		});
	}

	/// <summary>
	/// Parses a fire response into a FireModel and starts PlayerFire on the main thread.
	/// </summary>
	private void PasterDataFire (IDictionary response)
	{
		FireModel fire = new FireModel ();
		fire.PasterRespone (response);

		UnityMainThreadDispatcher.Instance().Enqueue(() =>
			{
				StartCoroutine(PlayerFire(fire));
			}
		);
	}



	private void PasterDataFishShot (IDictionary response)
	{

		// Reads payload "a" as pos#fish_id#money#fishType; payloads with fewer than four parts are
		// ignored. Example: "4#17#30#101" gives seat 4, fish 17, reward 30, type 101; int.Parse
		// throws on a non-numeric part.
		FishShotModel fishShot = new FishShotModel();
		String pasterResponseFish = response ["a"].ToString ();
		this.checkResopone = pasterResponseFish;
		string[] fishData = pasterResponseFish.Split(new string[] { "#" }, StringSplitOptions.None);
		if (fishData.Length >= 4) {	
			fishShot.money = int.Parse(fishData[2]);
			fishShot.fish_id = int.Parse(fishData[1]) ;
			fishShot.pos = int.Parse(fishData[0]) ;
			fishShot.fishType = int.Parse (fishData [3]);

			numbFishShot ++;

			UnityMainThreadDispatcher.Instance().Enqueue(() =>
				{
					StartCoroutine(FishShot(fishShot));

				}
			);
		}
	}


	/// <summary>
	/// Applies a "#"-separated balance list where index i belongs to seat i + 1. A positive number
	/// updates that seat's display, an empty entry removes the seated player, hides the seat and
	/// clears its user, and zero or negative values change nothing. Example "100##250": seat 1
	/// shows 100, seat 2 is emptied, seat 3 shows 250 if at least three seats were built.
	/// </summary>
	void SyncMoneyPlayer(string moneyList){
		string[] playerMoney = moneyList.Split (new string[] { "#" }, StringSplitOptions.None);
		if (playerMoney.Length > 0) {
			for (int i = 0; i < playerMoney.Length; i++) {
				string data = playerMoney [i];
				if (data.Length > 0 && float.Parse(data) > 0 && i < listUIPlayer.Count) {
					GameObject guner = listUIPlayer [i + 1];

					PlayerController controller = guner.GetComponent<PlayerController> ();
					controller.SyncMoney (float.Parse(data));

				} else if (data.Length == 0) {
					//						kickout player
					User quitPlayer = getPlayerFromPos(i+1);

					if (quitPlayer != null) {

						ShowNotification ("Người chơi " + quitPlayer.UserName + " thoát khỏi bàn chơi.");


						GameObject quitObjPlayer = listUIPlayer [quitPlayer.postion];
						listPlayer.Remove (quitPlayer);
						quitObjPlayer.SetActive (false);

						PlayerController playerController = quitObjPlayer.GetComponent<PlayerController> ();
						playerController.setUser (null);
					}
				}
			}
		}
	}

	public void ClickPlayer(int pos){
	}


	/// <summary>
	/// With no SMS package, shows a notification and the money popup; otherwise offers the SMS
	/// package through showRunOutOfMoney.
	/// </summary>
	IEnumerator OutOfCash(){
		if (_SMSMoney == null) {
			ShowNotification ("Bạn không đủ tiền để bắn.");
			MoneyPopupAction ();
		} else {
			showRunOutOfMoney();
		}
		yield return null;
	}

	/// <summary>
	/// Shows a joining player at their seat. setUser must come before playerChangeGun, which
	/// returns early for a seat with no user; the gun then gets the player's uid.
	/// </summary>
	IEnumerator PasterMatchJoined(User joinPlayer){
		GameObject gunner = listUIPlayer[joinPlayer.postion];

		PlayerController playerController = gunner.GetComponent<PlayerController>();
		playerController.setUser(joinPlayer);
		gunner.SetActive(true);

		playerChangeGun (joinPlayer.gunID, joinPlayer.postion);
		GameObject gunshot = playerController.Gun;
		var gunContrl = gunshot.GetComponent<GunController> ();

		gunContrl.uidPlayer = joinPlayer.userId;

		ShowNotification ("Người chơi " + joinPlayer.UserName + " tham gia bàn chơi.");

		yield return null;
	}

	/// <summary>
	/// Payload "a" is pos#gunID; parsing runs through Task.Run and the switch is queued back to the
	/// main thread. A payload with fewer than two parts is ignored.
	/// </summary>
	IEnumerator PasterChangeGun(IDictionary response){
		Task.Run (() => {
			String pasterResponseFish = response ["a"].ToString ();
			string[] changeGunData = pasterResponseFish.Split (new string[] { "#" }, StringSplitOptions.None);
			if (changeGunData.Length >= 2) {
				int pos = int.Parse (changeGunData [0]);
				int gunID = int.Parse (changeGunData [1]);
				UnityMainThreadDispatcher.Instance ().Enqueue (() => {
					playerChangeGun (gunID, pos);
				});
			}
		}, 0);


		yield return null;
	}

	/// <summary>
	/// Key "a" holds time in hundredths of a second: "1234" becomes 12.34. Key "b" is the map id,
	/// and the optional key "6" is a balance list for SyncMoneyPlayer, applied on the main thread.
	/// </summary>
	IEnumerator PasterDataServerTime(IDictionary response){
		Task.Run (() => {
			float serverTime = Convert.ToInt32 (response ["a"].ToString ()) / 100f;
			fishMap.updateSeverTime (serverTime);

			string map_id = response ["b"].ToString ();
			fishMap.updateMap (map_id);

			// sync money player

			if (response ["6"] != null) {
				string moneyUpdate = response ["6"].ToString ();

				UnityMainThreadDispatcher.Instance ().Enqueue (() => {
					SyncMoneyPlayer (moneyUpdate);
				});
			}
		}, 0);

		yield return null;
	}

	/// <summary>
	/// Key "3" is the uid that left. If it is the local player the scene changes to home; otherwise
	/// the player is announced, removed from listPlayer and their seat hidden and cleared. Unknown
	/// uids are ignored.
	/// </summary>
	IEnumerator PasterDataKickOut(IDictionary response){
		Task.Run (() => {
			int uid = Convert.ToInt32 (response ["3"].ToString ());

			User quitPlayer = getPlayerFromID (uid);
			UnityMainThreadDispatcher.Instance ().Enqueue (() => {
				if (quitPlayer != null) {
					if (uid == myPlayer.userId) {
						goToScecen ("home");
					} else {
						ShowNotification ("Người chơi " + quitPlayer.UserName + " thoát khỏi bàn chơi.");
						GameObject quitObjPlayer = listUIPlayer [quitPlayer.postion];

						listPlayer.Remove (quitPlayer);
						quitObjPlayer.SetActive (false);

						PlayerController playerController = quitObjPlayer.GetComponent<PlayerController> ();
						playerController.setUser (null);
					}
				}
			});

		}, 0);
		yield return null;
	}

	/// <summary>
	/// Same steps as the kick-out handler, except that when the local player is named their balance
	/// is first set from key "6".
	/// </summary>
	IEnumerator PasterDataMatchCancel(IDictionary response){
		Task.Run (() => {
			int uid = Convert.ToInt32 (response ["3"].ToString ());
			User quitPlayer = getPlayerFromID (uid);
			UnityMainThreadDispatcher.Instance ().Enqueue (() => {
				if (quitPlayer != null) {
					if (uid == myPlayer.userId) {
						double newMoney = double.Parse (response ["6"].ToString ());
						myPlayer.Money = newMoney;
						goToScecen ("home");
					} else {
						ShowNotification ("Người chơi " + quitPlayer.UserName + " thoát khỏi bàn chơi.");
						GameObject quitObjPlayer = listUIPlayer [quitPlayer.postion];
						quitObjPlayer.SetActive (false);
						listPlayer.Remove (quitPlayer);

						PlayerController playerController = quitObjPlayer.GetComponent<PlayerController> ();
						playerController.setUser (null);
					}
				}
			});

		}, 0);
		yield return null;
	}

	/// <summary>
	/// Finds the seat of uid "3" and forwards the whole response to that seat's
	/// OtherPlayerProfileController on the main thread; an unknown uid gives seat -1, which fails
	/// TryGetValue and ends the task.
	/// </summary>
	IEnumerator PasterDataGetUserInfo(IDictionary response){
		Task.Run (() => {
			int uid = Convert.ToInt32 (response ["3"].ToString ());
			int pos = getPlayerPosFromID (uid);
			OtherPlayerProfileController profile;
			GameObject gunner;
			if (!listGunner.TryGetValue (pos, out gunner)) {
				return;
			}
			UnityMainThreadDispatcher.Instance().Enqueue(() =>
				{
					profile = gunner.transform.parent.GetComponent<PlayerController>().Profile.GetComponent<OtherPlayerProfileController>();
					profile.pasterDataResponse(response);
				}
			);
		}, 0);
		yield return null;
	}

	/// <summary>
	/// Passes key "a" to showLevelUp and, when present, key "2" as a notification.
	/// </summary>
	IEnumerator PasterDataLevelUp(IDictionary response){

		showLevelUp (response ["a"].ToString ());
		if (response ["2"] != null) {
			showNotificationmsg (response ["2"].ToString ());
		}
		yield return null;
	}

	/// <summary>
	/// Places chat text "2" by the speaker's gun: 2 units below for seats 1 and 2, 3 units above
	/// for the rest. Seat 1 uses the top bubble and every other seat the bottom one. An unknown uid
	/// finds no gun and shows nothing.
	/// </summary>
	IEnumerator PasterDataChat(IDictionary response){
		Task.Run (() => {
			int uid = Convert.ToInt32 (response ["3"].ToString ());
			int pos = getPlayerPosFromID (uid);
			GameObject gunner;
			listGunner.TryGetValue (pos, out gunner);
			UnityMainThreadDispatcher.Instance().Enqueue(() =>
				{
					if(gunner!=null){
						string chatData = response["2"].ToString ();

						Vector3 chatPosition = gunner.transform.position;
						if(pos == 1 || pos == 2){
							chatPosition.y = chatPosition.y - 2;
						}else{
							chatPosition.y = chatPosition.y + 3;
						}

						if (pos < 2) {
							GameObject topChat = Instantiate (BulletInstance.GetChatTop (), chatPosition, Quaternion.identity);
							topChat.GetComponent<ChatInGame> ().setChatData (pos, chatData);

						} else {
							GameObject bottomChat =Instantiate (BulletInstance.GetChatBottom (), chatPosition, Quaternion.identity);
							bottomChat.GetComponent<ChatInGame> ().setChatData (pos, chatData);
						}
					}
				}
			);
		}, 0);
		yield return null;
	}

	/// <summary>
	/// Same steps as PasterMatchJoined, for a player reported at a seat.
	/// </summary>
	IEnumerator PasterDataPlayerInfoPos(User joinPlayer){
		GameObject gunner = listUIPlayer[joinPlayer.postion];

		PlayerController playerController = gunner.GetComponent<PlayerController>();
		playerController.setUser(joinPlayer);
		gunner.SetActive(true);

		playerChangeGun (joinPlayer.gunID, joinPlayer.postion);
		GameObject gunshot = playerController.Gun;
		var gunContrl = gunshot.GetComponent<GunController> ();

		gunContrl.uidPlayer = joinPlayer.userId;
		ShowNotification ("Người chơi " + joinPlayer.UserName + " tham gia bàn chơi.");
		yield return null;
	}


	/// <summary>
	/// False until InitGun finishes; while false, pasterDataResponse only buffers.
	/// </summary>
	private bool isFinishLoadScene = false;

	/// <summary>
	/// Entry point for every response. Before the scene is loaded it buffers and returns;
	/// afterwards the base class handles the response first and then this switch acts on it. Key
	/// "0" is the action code and key "1" the type: type 0 does nothing here, type 2 starts
	/// OutOfCash, and any other type runs the action. A response without key "1" reaches only the
	/// base class.
	/// </summary>
	public override void pasterDataResponse(IDictionary response)
	{
		if (!isFinishLoadScene) {
			listRespone.Add (response);
			return;
		} else {
			base.pasterDataResponse (response);
		}
		if (response ["1"] != null) {
			string responeAction = response ["0"].ToString ();
			int responeType = Convert.ToInt32 (response ["1"].ToString ());
			if (responeType != 0 && responeType != 2) {
				switch (int.Parse(responeAction)) {

				// Action 1: another player's shot to replay.
				case 1:
					{
						Task.Run (() => {
							FireModel fire = new FireModel ();
							fire.PasterRespone (response);

							UnityMainThreadDispatcher.Instance().Enqueue(() =>
								{
									StartCoroutine(PlayerFire(fire));
								}
							);
						}, 0);
						break;
					}

				// Action 2: a fish was shot; the raw payload is kept in checkResopone.
				case 2:
					{
						Task.Run (() => {
							FishShotModel fishShot = new FishShotModel ();

							String pasterResponseFish = response ["a"].ToString ();
							this.checkResopone = pasterResponseFish;
							fishShot.pasterRespone (pasterResponseFish);
							UnityMainThreadDispatcher.Instance().Enqueue(() =>
								{
									StartCoroutine(FishShot(fishShot));
								}
							);
						}, 0);
					}
					break;

				// Action 87: a player joined. A uid already at the table is ignored; otherwise the
				// seat comes from "d" and the gun from "c", the player is added to listPlayer and
				// then shown.
				case 87:
					{
						Task.Run (() => {
							User joinPlayer = new User ();
							joinPlayer.userId = int.Parse (response ["3"].ToString ());

							if (getPlayerFromID (joinPlayer.userId) != null) {
								return;
							}

							joinPlayer.Money = int.Parse (response ["5"].ToString ());
							joinPlayer.level = int.Parse (response ["a"].ToString ());
							joinPlayer.UserName = response ["4"].ToString ();
							joinPlayer.Avatar = response ["b"].ToString ();
							joinPlayer.postion = Convert.ToInt32 (response ["d"].ToString ());
							joinPlayer.gunID = Convert.ToInt32 (response ["c"].ToString ());
							listPlayer.Add (joinPlayer);

							UnityMainThreadDispatcher.Instance ().Enqueue (() => {
								StartCoroutine (PasterMatchJoined (joinPlayer));
							});
						}, 0);

						break;
					}

				// Action 16: clears the fish dictionary and loads map "a" from time 0, the same
				// steps as loadMap.
				case 16:
					{
						UnityMainThreadDispatcher.Instance ().Enqueue (() => {
							if (fishMap.listFish != null) {
								fishMap.listFish.Clear ();
							}
							string map_id = response ["a"].ToString ();
							serverTime = 0;
							fishMap.loadMap (map_id, serverTime);
						});
						break;
					}

				// Action 3: a seat changed gun.
				case 3:
					{
						UnityMainThreadDispatcher.Instance ().Enqueue (() => {
							StartCoroutine (PasterChangeGun (response));
						});

						break;

					}

				// Action 5: passes map "a" to fishMap.updateMap directly, on the calling thread.
				case 5:
					{
						string map_id = response ["a"].ToString ();
						fishMap.updateMap (map_id);
						break;
					}

				// Action 6: server time, map and balance sync.
				case 6:
					{
						UnityMainThreadDispatcher.Instance ().Enqueue (() => {
							StartCoroutine (PasterDataServerTime (response));
						});
						break;
					}

				// Action 7: a player was kicked out.
				case 7:
					{
						// this player and other out player
						UnityMainThreadDispatcher.Instance ().Enqueue (() => {
							StartCoroutine (PasterDataKickOut (response));
						});

						break;
					} 

				// Action 89: a player cancelled the match.
				case 89:
					{
						UnityMainThreadDispatcher.Instance ().Enqueue (() => {
							StartCoroutine (PasterDataMatchCancel (response));
						});
						break;
					}


				// Action 94: profile data for a seated player.
				case 94:
					{
						UnityMainThreadDispatcher.Instance().Enqueue(() =>
							{
								StartCoroutine(PasterDataGetUserInfo(response));
							}
						);
						break;
					} 

				// Action 8: level up.
				case 8:{
						UnityMainThreadDispatcher.Instance().Enqueue(() =>
							{
								StartCoroutine(PasterDataLevelUp(response));
							}
						);
						break;
					}

				// Action 86: chat message.
				case 86:
					{
						UnityMainThreadDispatcher.Instance().Enqueue(() =>
							{
								StartCoroutine(PasterDataChat(response));
							}
						);
						break;
					}

				// Action 10: a player at a seat; unlike action 87, the seat is read from "c" and
				// the gun from "d", and the balance is parsed as a double.
				case 10:{
						Task.Run(() =>
							{
								User joinPlayer = new User();
								joinPlayer.userId =Convert.ToInt32(response["3"].ToString());
								joinPlayer.level = Convert.ToInt32(response["a"].ToString());
								joinPlayer.Avatar = response["b"].ToString();
								joinPlayer.UserName = response["4"].ToString();
								joinPlayer.postion = Convert.ToInt32(response["c"].ToString());
								joinPlayer.gunID = Convert.ToInt32(response["d"].ToString());
								joinPlayer.Money = Double.Parse(response["6"].ToString());
								listPlayer.Add(joinPlayer);
								UnityMainThreadDispatcher.Instance().Enqueue(() =>
									{
										StartCoroutine(PasterDataPlayerInfoPos(joinPlayer));
									}
								);
							},0);
						break;
					}
				}
			} else if (responeType == 2) {
				// Type 2 skips the action switch and opens the top-up flow through OutOfCash.
				UnityMainThreadDispatcher.Instance().Enqueue(() =>
					{
						StartCoroutine(OutOfCash());
					}
				);
			}

		}
	}



	/// <summary>
	/// Builds the top-up prompt from the SMS package's virtual coins and price and opens the money
	/// dialog; _SMSMoney must be set.
	/// </summary>
	public void showRunOutOfMoney(){
		var smsData = this._SMSMoney.smsModel;
		string content = "Bạn đã hết Xu bạn có muốn nạp "+this._SMSMoney.virualMoney+"Xu bằng tin nhắn "+this._SMSMoney.money+ "đ không ?";
		DialogMoney.SetActive (true);
		DialogMoney.GetComponent<DialogManager> ().setNotificationText (content);
		DialogMoney.GetComponent<DialogManager> ().showDialog (true);
	}

	public void LightingFishMap(FishController fish){
		fishMap.LightingFishMap (fish);
	}

	/// <summary>
	/// Removes the fish by its fishID; an id not in the dictionary is ignored.
	/// </summary>
	public void RemoveFish(FishController fish){
		if (fishMap.listFish.ContainsKey (fish.fishData.fishID)) {
			fishMap.listFish.Remove (fish.fishData.fishID);
		}
	}

	/// <summary>
	/// Uses one lightning charge: refused while one is in use or when the widget shows none left.
	/// The count drops on myPlayer, then UpdateItemCount refreshes the widgets and saves.
	/// </summary>
	public void LightningAction(){
		if (this.usedLightPower 
			|| ItemLight.GetComponent<LightningItemComponent>().numbLight <= 0) 
			return;

		this.usedLightPower = true;
		myPlayer.numbLightning--;
		ItemLight.GetComponent<LightningItemComponent> ().StartLight ();
		UpdateItemCount ();
	}

	/// <summary>
	/// Opens the shop dialog and loads its items.
	/// </summary>
	public void ShopAction(){
		popupShop.SetActive (true);
		popupShop.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().showDialog (true);

		popupShop.GetComponent<ShopOfflineController> ().LoadItemDetail ();
	}


	public void userFoodPower(){
		
	}

	/// <summary>
	/// Pushes the three item counts from myPlayer to their widgets, then saves player and match
	/// data.
	/// </summary>
	public void UpdateItemCount(){
		ItemLight.GetComponent<LightningItemComponent> ().setNumbetLight (myPlayer.numbLightning);
		ItemBomd.GetComponent<BomdItemComponent> ().setNumbetBomd (myPlayer.numbBomd);
		ItemFood.GetComponent<FoodItemComponent> ().setNumbetFood (myPlayer.numbMoiCau);

		appConfig.SavePlayerOfflineData (myPlayer);
		appConfig.SaveMatchOfflineData (_matchOfflineManager);


	}

	/// <summary>
	/// Credits a free-coin gift: adds money to the balance and to TotalMoney, updates the local
	/// seat's display, shows the amount at the gift button and flies six coins from it to the local
	/// gun, then saves.
	/// </summary>
	public void GetFreecointimeOnline(int money){
		Debug.Log ("GetFreecointimeOnline"+money);
		Debug.Log ("pos: " + giftShop.transform.position.ToString());

		myPlayer.Money += money;
		_matchOfflineManager.TotalMoney += money;
		GameObject gunner = listGunner[myPlayer.postion];
		PlayerController playerController = gunner.transform.parent.GetComponent<PlayerController>();
		playerController.SyncMoney (myPlayer.Money);

		Vector3 tarGetPosition = gunner.transform.position;
		ShowMoney (giftShop, money);
		for (int i = 0; i < 6; i++) {
			GameObject coin = Instantiate (BulletInstance.GetCoin(), giftShop.transform.position, Quaternion.identity);
			coin.GetComponent<CoinController> ().Init (giftShop.transform.position, tarGetPosition, i);
		}

		appConfig.SavePlayerOfflineData (myPlayer);
		appConfig.SaveMatchOfflineData (_matchOfflineManager);
	}




}
