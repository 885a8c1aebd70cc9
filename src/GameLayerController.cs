/*
 * Runs one multiplayer fish-shooting match scene. Start picks the SMS charge with the largest
 * money, builds the fish map and loads the match from GlobalData, then coroutines set up the four
 * gun seats and one bullet pool per occupied seat. Server messages enter through
 * pasterDataResponse, which queues them until InitGun sets isFinishLoadScene and then dispatches
 * on the message id. Parsing and listPlayer searches often run in Task.Run, with Unity calls sent
 * back through UnityMainThreadDispatcher. Shots draw pooled bullets keyed "p" plus seat, fish
 * kills pay coins and leave fishMap.listFish, and joins, quits and gun changes update listPlayer,
 * both seat dictionaries and the pools.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using Telledex.ObjectPooling;
using BeardedManStudios.Threading;

public class GameLayerController : BaseGameController
{

	/// <summary>
	/// Indexed by myPlayer.postion - 1 in InitGun, so slot 0 belongs to seat 1; only the local
	/// player's slot is activated.
	/// </summary>
	[SerializeField] public List<GameObject> MyPlace = new List<GameObject> ();
	[SerializeField] public List<FishModel> listFish = new List<FishModel> ();
	/// <summary>
	/// Seat number (1 to 4) to that seat's gun object, filled once by InitGun. A seat outside 1 to
	/// 4 throws KeyNotFoundException wherever it is looked up.
	/// </summary>
	private Dictionary<int, GameObject> listGunner = new Dictionary<int, GameObject> ();
	/// <summary>
	/// Seat number (1 to 4) to the seat container that carries the PlayerController; the gun in
	/// listGunner is that container's PlayerController.Gun.
	/// </summary>
	private Dictionary<int, GameObject> listUIPlayer = new Dictionary<int, GameObject> ();
	/// <summary>
	/// Read from Task.Run work as well as the main thread; the lookup helpers and every add and
	/// remove below lock on this list.
	/// </summary>
	[SerializeField] public List<User> listPlayer = new List<User> ();
	[SerializeField] public MatchManager match = new MatchManager ();
	/// <summary>
	/// Seat of the last gun that fired (set in UserFire), or the local seat at a new game;
	/// ShowBulletOfGun reads it to choose moveRight.
	/// </summary>
	protected int gunPosition;
	[SerializeField] protected RandomFishMap fishMap;
	[SerializeField] private GameObject DialogChat;
	[SerializeField] private GameObject DialogQuit;
	[SerializeField] private GameObject DialogMoney;
	[SerializeField] public GameObject borderTop;
	[SerializeField] public GameObject borderBottom;
	[SerializeField] public GameObject borderLeft;
	[SerializeField] public GameObject borderRight;
	[SerializeField] public GameObject Loading;
	[SerializeField] public GameObject CoverScreen;
	[SerializeField] public GameObject notification;
	[SerializeField] public GameObject canvans;
	[SerializeField] public GameObject BigPoint;
	/// <summary>
	/// Set in Start to the SMSCharge entry with the largest money; it stays null when SMSCharge is
	/// empty.
	/// </summary>
	private MoneyModel _SMSMoney;
	[SerializeField] public GameObject[] btnChangeGun;
	[SerializeField] public GameObject backGround;
	/// <summary>
	/// Last raw fish-shot payload, kept only so makeCoinAnimation can log it.
	/// </summary>
	string checkResopone;
	/// <summary>
	/// While true, TouchOnScreen sends no shot.
	/// </summary>
	public bool lockAction = false;
	/// <summary>
	/// False until InitGun finishes; until then pasterDataResponse queues every response in
	/// listRespone instead of handling it.
	/// </summary>
	private bool isFinishLoadScene = false;
	private int numbFishShot = 0;
	List<System.Collections.IDictionary> listRespone = new List<System.Collections.IDictionary>();
	/// <summary>
	/// Match start time in seconds, passed to loadMap; a join's time_start of 1250 gives 12.5, and
	/// a new-map message resets it to 0.
	/// </summary>
	float serverTime = 0;
	/// <summary>
	/// Chooses the next background: values 0, 1, 2, 3 load bg_play1, bg_play2, bg_play3, bg_play1.
	/// </summary>
	private int _curBg = 0;
	private Animator mAniChat;
	/// <summary>
	/// Set the first time a fish-type mismatch triggers a rejoin, so later mismatches in this scene
	/// do not rejoin again.
	/// </summary>
	private bool isReloadScene;

	protected override void Start ()
	{
		base.Start ();
		if (MusicBg != null)
			MusicBg.SetActive (false);
		// Keeps the entry with the largest money; with 5000, 10000 and 2000 it keeps 10000, and on
		// a tie the first entry stays because the comparison is strict.
		for (int i = 0; i < SMSCharge.Count; i++) {
			if (_SMSMoney == null) {
				_SMSMoney = SMSCharge [i];
			}
			if (SMSCharge [i].money > _SMSMoney.money) {
				_SMSMoney = SMSCharge [i];
			}
		}
		gameObject.GetComponent<GameLayerController> ().name = "GameLayerController";
		// With background sound off the AudioSource is removed, not just muted.
		if (appConfig.BackGroundSound) {
			gameObject.GetComponent<AudioSource> ().volume = 0.3f;
		} else {
			Destroy (gameObject.GetComponent<AudioSource> ());
		}
		Camera.main.aspect = 16.0f / 9.0f;
		// fishMap must exist before LoadDataUser, because the join path calls updateMap,
		// updateListFishDie and loadMap on it.
		fishMap = gameObject.AddComponent<RandomFishMap> ();
		fishMap.SetGameController (this);
		// listPlayer must be filled here first: InitGun and InitBullet both walk it, and
		// StartCoroutine runs each of them up to its first yield straight away.
		LoadDataUser ();
		StartCoroutine (InitGun ());
		StartCoroutine (InitBullet ());

		// Gives pingServer a next-map request as its dataSend payload.
		pingServer.dataSend = RequestDataModel.GetNextMap ();
		StartCoroutine (checkLostNetWork ());
		mAniChat = DialogChat.GetComponent<Animator> ();
	}

	public void OnDestroy ()
	{
		// Removes every object pool, the "p" bullet pools among them, when this controller is
		// destroyed.
		ObjectPoolingManager.Instance.objectPools.RemoveAllPools (true);

	}

	public IEnumerator fadeOutBackground ()
	{
		// _curBg is advanced before the load is awaited, so two calls close together ask for
		// different images.
		ResourceRequest request = Resources.LoadAsync<Sprite> ("Image/Background/bg_play" + ((_curBg % 3) + 1));
		this._curBg++;
		yield return request;
		if (request.asset != null) {
			// Fades out by 0.1 alpha every 0.1 s, about five steps from full alpha.
			// fadeInBackground then swaps the sprite and fades back up.
			while (backGround.GetComponent<SpriteRenderer>().color.a>0.5f) {
				backGround.GetComponent<SpriteRenderer> ().color -= new Color (0.0f, 0.0F, 0.0f, 0.1F);
				yield return new WaitForSeconds (0.1f);
			}
			// Only a sprite that loaded is faded in; either way the coroutine then waits 1 s and
			// unloads assets that nothing references.
			StartCoroutine (fadeInBackground ((Sprite)request.asset));
		}
		yield return new WaitForSeconds (1f);
		Resources.UnloadUnusedAssets ();
	}

	protected override void Update () {
		base.Update ();
	}

	public override void changeBackground(){
		StartCoroutine (fadeOutBackground());

	}
	/// <summary>
	/// Swaps the sprite while it is half faded, then raises alpha by 0.1 every 0.1 s until it
	/// reaches at least 1.
	/// </summary>
	private IEnumerator fadeInBackground(Sprite bg)
	{
		backGround.GetComponent<SpriteRenderer> ().sprite = bg;
		while (backGround.GetComponent<SpriteRenderer>().color.a<1f) {
			backGround.GetComponent<SpriteRenderer> ().color += new Color (0.0f, 0.0F, 0.0f, 0.1F);
			yield return new WaitForSeconds (0.1f);
		}
	}

	/// <summary>
	/// Makes one template bullet per listed player from that player's gun, parks it off screen at
	/// (-4, -7, 0) and registers it as pool "p" plus seat. The 0.05 s wait spreads the work over
	/// several frames.
	/// </summary>
	IEnumerator InitBullet ()
	{
		for (int i = 0; i < listPlayer.Count; i++) {

			User player = listPlayer [i];
			GameObject bulletObject = GameObject.Instantiate (this.BulletInstance.GetBullet (player.gunID));
			bulletObject.name = "bullet";
			bulletObject.transform.position = new Vector3 (-4, -7, 0);
			ObjectPoolingManager.Instance.objectPools.CreateOrGetPool ("p" + (player.postion), bulletObject, 5, 6, true);
			yield return new WaitForSeconds (0.05f);
		}
	}

	/// <summary>
	/// Replaces a seat's pool with bullets for gun id; the pool is removed first so bullets of the
	/// old gun cannot be reused. PlayerFire and PasterChangeGun call it on a gun change.
	/// </summary>
	public IEnumerator ResetBulletPool (int postion, int id)
	{	
		RemoveBulletPool (postion);
		GameObject bulletObject = GameObject.Instantiate (this.BulletInstance.GetBullet (id));
		bulletObject.name = "bullet";
		bulletObject.transform.position = new Vector3 (-4, -7, 0);
		ObjectPoolingManager.Instance.objectPools.CreateOrGetPool ("p" + postion, bulletObject, 5, 6, true);
		yield return new WaitForSeconds (0.1f);
	}

	public void RemoveBulletPool (int postion)
	{
		ObjectPoolingManager.Instance.objectPools.RemovePool ("p" + postion, true, false);
	}

	/// <summary>
	/// Same steps as ResetBulletPool; used when a player joins, so a pool left from an earlier
	/// occupant of the seat is dropped.
	/// </summary>
	public IEnumerator CreateBulletPool (int postion, int id)
	{	
		RemoveBulletPool (postion);
		GameObject bulletObject = GameObject.Instantiate (this.BulletInstance.GetBullet (id));
		bulletObject.name = "bullet";
		bulletObject.transform.position = new Vector3 (-4, -7, 0);
		ObjectPoolingManager.Instance.objectPools.CreateOrGetPool ("p" + postion, bulletObject, 5, 6, true);
		yield return new WaitForSeconds (0.1f);
	}

	/// <summary>
	/// Takes a bullet from the seat's pool and activates it. When the pool hands back null, a fresh
	/// bullet is made from the gun id and does not belong to any pool.
	/// </summary>
	private GameObject GetBullet (int postion, int id)
	{	
		GameObject bullet = ObjectPoolingManager.Instance.objectPools.@GetObject ("p" + postion);
		if (bullet == null) {
			bullet = GameObject.Instantiate(this.BulletInstance.GetBullet (id)) ;
		} else {
			ObjectPoolingManager.Instance.objectPools.GetPool ("p" + postion).@ActivateObject (bullet, true);
		}
		return bullet;
	}

	/// <summary>
	/// Runs for the controller's whole life, registering it again with UDPConnection about every
	/// 5.5 s.
	/// </summary>
	IEnumerator checkLostNetWork ()
	{	
		while (true) {
			yield return new WaitForSeconds (0.5f);
			UDPConnection.getInstance ().setGameController (this);
			yield return new WaitForSeconds (5f);
		}
	}

	void OnApplicationPause (bool pauseStatus)
	{
		// Only pausing is handled: the fish map is flagged for reset and the loading overlay is
		// shown. Resuming goes through ResumeGame.
		if (pauseStatus == true) {
			fishMap.arenaResetMap = true;
			Loading.SetActive (true);
		}
	}

	public void ResumeGame ()
	{
		// match is created with the field, so a rejoin is sent for the current matchID unless
		// match was replaced with null.
		if (match != null) {
			showProgressLoading ("ResumeGame");
			sendDataToSever (RequestDataModel.RejoinMatch (match.matchID));
		}
	}

	public void ChatAction ()
	{	
		this.DialogChat.SetActive (true);
		this.DialogChat.GetComponent<DialogManager> ().showDialog (true);
	}

	public void CloseChatAction ()
	{
		DialogChat.GetComponent<DialogManager> ().showDialog (false);
	}

	public void playerChat ()
	{
		// The name of the clicked UI object is sent as the chat text, so each preset chat button
		// must be named with the message it sends.
		sendDataToSever (RequestDataModel.userChat (EventSystem.current.currentSelectedGameObject.name));
	}

	public void QuitAction ()
	{
		DialogQuit.SetActive (true);
		DialogQuit.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().showDialog (true);
	}

	public void YesQuitDialogAction ()
	{	
		// The cancel request is sent at once; the dialog stays open until the server's cancel
		// reply (id 89) sends the local player home.
		UDPConnection.getInstance ().sendRequest (RequestDataModel.cancelMatch ());
	}
    
	public void NoQuitDialogAction ()
	{
		DialogQuit.SetActive (false);
	}

	public void YesMoneyDialogAction ()
	{
		// Sends the SMS number and syntax1 of the largest charge option chosen in Start.
		SMSModel _model = _SMSMoney.smsModel;
		SYSAZAClientUtil.SendSMS (_model.number, _model.syntax1);
	}

	public void NoMoneyDialogAction ()
	{
		DialogMoney.GetComponent<DialogManager> ().showDialog (false);
	}

	/// <summary>
	/// For seats 1 to 4, finds the container tagged "GUN_CONTAIN_" plus seat, registers it and its
	/// gun, then hides and clears it. A seat is shown again only if a listPlayer entry sits there.
	/// Running this twice would throw on the duplicate dictionary keys.
	/// </summary>
	IEnumerator InitGun ()
	{	

		string objectTagName = string.Empty;
		string gunContainTag = string.Empty;
		for (int i = 1; i <= 4; i++) {
			objectTagName = "GUN_" + i;
			gunContainTag = "GUN_CONTAIN_" + i;
			GameObject gunContain = GameObject.FindGameObjectWithTag (gunContainTag);
			PlayerController playerController = gunContain.GetComponent<PlayerController> ();
			GameObject gunner = playerController.Gun;
			listUIPlayer.Add (i, gunContain);
			GunController gunController = gunner.GetComponent<GunController> ();
			gunController.Init (i);
			listGunner.Add (i, gunner);
			gunContain.SetActive (false);
			playerController.setUser (null);

			for (int j = 0; j < listPlayer.Count; j++) {
				User player = listPlayer [j];
				if (player.postion == i) {
					playerController.setUser (player);
					// Gun ids are 1-based: gunID 1 reads listGuns[0], so gunID 0 or a value above
					// the list size throws.
					GunComponent gunModel = GameConfig.GetInstance ().dataConfig.listGuns [player.gunID - 1];
					StartCoroutine (LoadSpriteGunFromTexture (player.gunID, gunner));
					gunController.gunID = player.gunID;
					gunContain.SetActive (true);
					gunController.uidPlayer = player.userId;
					// For the local player this records the seat and gun, shows the matching
					// MyPlace slot, covers the screen for 3.6 s and spawns the bubble effect at
					// the gun.
					if (player.userId == myPlayer.userId) {
						myPlayer.gunID = player.gunID;
						myPlayer.postion = i;
						GameObject posMyGun = MyPlace [myPlayer.postion - 1];
						posMyGun.SetActive (true);
						CoverScreen.SetActive (true);
						StartCoroutine(hideCoverScreen());

						GameObject ballEffectPref = Resources.Load ("prefab/PlayerBuble") as GameObject;
						Instantiate (ballEffectPref, gunner.transform.position, Quaternion.identity);
					}
				}
			}
		}

		// Only the change-gun button whose pos equals the local seat is kept; with local seat 2,
		// the button with pos 2 stays and the others are destroyed.
		for (int i = 0; i < btnChangeGun.Length; i++) {
			GameObject btn = btnChangeGun [i];
			ChangeGunController changeGun = btn.GetComponent<ChangeGunController> ();
			if (changeGun.pos != myPlayer.postion) {
				Destroy (btn);
			}
		}
		yield return new WaitForSeconds (0.1f);
		// The flag is set before the queued responses are replayed, so pasterDataResponse handles
		// them instead of queueing them again; they are replayed in arrival order.
		isFinishLoadScene = true;
		// check load object
		if (listRespone.Count > 0) {
			Debug.Log(("listRespone: " + listRespone.Count));
			for(int i=0; i<listRespone.Count;i++){
				pasterDataResponse (listRespone[i]);
			}
			listRespone.Clear();
		}
	}

	IEnumerator hideCoverScreen(){
		yield return new WaitForSeconds (3.6f);
		CoverScreen.SetActive (false);
	}

	public void MoneyAction ()
	{
		MoneyPopupAction ();
	}

	public void fishInfomationAction ()
	{
	}

	public void  playerChangeGun (int gunID, int pos)
	{	
		// Finds the seat's player through the gun's parent PlayerController; an empty seat returns
		// without any change. The shared User's gunID is updated so later fire messages compare
		// against the new gun.
		GunComponent gunModel = GameConfig.GetInstance ().dataConfig.listGuns [gunID - 1];
		GameObject gunObject = listGunner [pos];
		PlayerController playerController = gunObject.transform.parent.GetComponent<PlayerController> ();
		User player = playerController.getPlayer ();
		if (player == null)
			return;

		player.gunID = gunID;
		ChangeGun (gunID, gunObject);

	}

	/// <summary>
	/// Touch inside the screen from the user and send a message to server
	/// </summary>
	/// <param name="position">Position.</param>
	public override void TouchOnScreen (Vector3 position)
	{	
		if (lockAction) {
			return;
		}
		// Only the shot request is sent here; bullets appear when a fire message (id 1) reaches
		// PlayerFire.
		sendDataToSever (RequestDataModel.UserShot (position, myPlayer, (int)match.matchID, 1));

	}

	float GetAngleByDir (float x, float y)
	{	
		// Gives atan(y / x) in degrees, from -90 to 90, so opposite directions share an angle; x =
		// 1, y = 1 gives 45.
		float angle = 0;
		float tangent = y / x;
		angle = Mathf.Atan (tangent);
		return angle * 180 / Mathf.PI;
	}

	private void UserFire (Vector3 dir, FireModel fire)
	{
		// The seat is stored in gunPosition before ShowBulletOfGun, which reads it. The gun then
		// animates, bullets spawn and the seat's money is synced from the fire message.
		GameObject gunner = listGunner [fire.pos];
		gunPosition = fire.pos;
		if (gunner) {
			gunner.GetComponent<GunController> ().GunShot (dir);
			ShowBulletOfGun (dir, gunner);
			PlayerController playerController = gunner.transform.parent.GetComponent<PlayerController> ();
			playerController.SyncMoney (fire.money);
		}
	}

	public void ShowBulletOfGun (Vector3 dir, GameObject gunner)
	{	
		// so_nong bullets are spread across the shot direction with spacing d (0.9 when the gun
		// component id is 5, else 0.6). With so_nong set to 1, only the odd branch runs, with i =
		// 0.
		int gunId = gunner.GetComponent<GunController> ().gunID;
		int so_nong = 1;
		Vector3 start = gunner.transform.position;
		float d = 0.6f;
		int bulletID = gunner.GetComponent<GunController> ().GetGunComponent ().GetId ();
		if (bulletID == 5) {
			d = 0.9f;
		}
		float length = 0;
		GunController currGunner = gunner.GetComponent<GunController> ();
		GameObject spawnPos = currGunner.Bullet;
		// Odd count: i = 0 is centred, then odd and even i go to alternate sides at d, 2d and so
		// on; three bullets with d 0.6 sit at offsets 0, -0.6 and +0.6.
		if (so_nong % 2 != 0) {
			for (int i = 0; i < so_nong; i++) {
				GameObject newBullet = GetBullet (currGunner.position, gunId);
				newBullet.name = "bullet";

				BulletController mBulllet = newBullet.GetComponent<BulletController> ();
				mBulllet.postionShotter = currGunner.position;
				mBulllet.uidPlayerShot = currGunner.uidPlayer;
				Vector3 dirBullet = new Vector3 (0, 0, 0);
				Vector3 endDir = new Vector3 (0, 0, 0);
				Vector3 dirGun = start + dir;

				if (i % 2 == 0) {
					length = (i / 2) * d;
					if (dir.x != 0) {
						// Moves the point length units perpendicular to dir: the y shift is length
						// * |dir.x| / |dir|, and x follows so the offset is at right angles to
						// dir. When dir.x is 0 the shot is vertical and the offset is along x.
						dirBullet.y = Mathf.Sqrt (length * length * dir.x * dir.x / (dir.x * dir.x + dir.y * dir.y)) + start.y;
						dirBullet.x = start.x - dir.y * (dirBullet.y - start.y) / dir.x;
						endDir.y = Mathf.Sqrt (length * length * dir.x * dir.x / (dir.x * dir.x + dir.y * dir.y)) + dirGun.y;
						endDir.x = dirGun.x - dir.y * (endDir.y - dirGun.y) / dir.x;
					} else {
						dirBullet.y = start.y;
						dirBullet.x = length + start.x;
						endDir.y = dirGun.y;
						endDir.x = length + dirGun.x;
					}
					if (i == 0) {
						// The centre bullet's start is moved 15% toward its end point; with dir
						// (2, 4) the start is start + (0.3, 0.6) and directionInit is (1.7, 3.4).
						dirBullet += 0.15f * (endDir - dirBullet);
					}

				} else {
					length = (i / 2 + 1) * d;
					if (dir.x != 0) {
						dirBullet.y = start.y - Mathf.Sqrt (length * length * dir.x * dir.x / (dir.x * dir.x + dir.y * dir.y));
						dirBullet.x = start.x - dir.y * (dirBullet.y - start.y) / dir.x;
						endDir.y = dirGun.y - Mathf.Sqrt (length * length * dir.x * dir.x / (dir.x * dir.x + dir.y * dir.y));
						endDir.x = dirGun.x - dir.y * (endDir.y - dirGun.y) / dir.x;

					} else {
						dirBullet.y = start.y;
						dirBullet.x = start.x - length;
						endDir.y = dirGun.y;
						endDir.x = dirGun.x - length;
					}
				}
				newBullet.transform.position = dirBullet;
				// Seats 1 and 3 get moveRight 0, seats 2 and 4 get 1.
				int moveRight = gunPosition == 1 || gunPosition == 3 ? 0 : 1;
				mBulllet.directionInit = endDir - dirBullet;
				mBulllet.posInit = dirBullet;
				// In this branch the bullet is placed at the gun's Bullet spawn point, while
				// posInit keeps the computed offset point.
				newBullet.transform.position = spawnPos.transform.position;
				mBulllet.SetDirection (mBulllet.directionInit, moveRight);
			}
		} else {
			// Even count: bullets pair off at half spacing on each side; two bullets with d 0.6
			// sit at +0.3 (i = 0) and -0.3 (i = 1). These bullets stay at their computed points.
			for (int i = 0; i < so_nong; i++) {

				GameObject newBullet = GetBullet (currGunner.position, gunId);
				BulletController mBulllet = newBullet.GetComponent<BulletController> ();
				newBullet.name = "bullet";
				mBulllet.postionShotter = currGunner.position;
				mBulllet.uidPlayerShot = currGunner.uidPlayer;
				Vector3 dirBullet = new Vector3 (0, 0, 0);
				Vector3 endDir = new Vector3 (0, 0, 0);
				Vector3 dirGun = start + dir;
				if (i % 2 == 0) {
					length = (i + 1) * d / 2;
					if (dir.x != 0) {
						dirBullet.y = Mathf.Sqrt (length * length * dir.x * dir.x / (dir.x * dir.x + dir.y * dir.y)) + start.y;
						dirBullet.x = start.x - dir.y * (dirBullet.y - start.y) / dir.x;
						endDir.y = Mathf.Sqrt (length * length * dir.x * dir.x / (dir.x * dir.x + dir.y * dir.y)) + dirGun.y;
						endDir.x = dirGun.x - dir.y * (endDir.y - dirGun.y) / dir.x;
					} else {
						dirBullet.y = start.y;
						dirBullet.x = length + start.x;
						endDir.y = dirGun.y;
						endDir.x = length + dirGun.x;
					}
					
				} else {
					length = i * d / 2;
					if (dir.x != 0) {
						dirBullet.y = start.y - Mathf.Sqrt (length * length * dir.x * dir.x / (dir.x * dir.x + dir.y * dir.y));
						dirBullet.x = start.x - dir.y * (dirBullet.y - start.y) / dir.x;
						endDir.y = dirGun.y - Mathf.Sqrt (length * length * dir.x * dir.x / (dir.x * dir.x + dir.y * dir.y));
						endDir.x = dirGun.x - dir.y * (endDir.y - dirGun.y) / dir.x;
					} else {
						dirBullet.y = start.y;
						dirBullet.x = start.x - length;
						endDir.y = dirGun.y;
						endDir.x = dirGun.x - length;
					}
				}
				newBullet.transform.position = dirBullet;
				int moveRight = gunPosition == 1 || gunPosition == 3 ? 0 : 1;
				mBulllet.directionInit = endDir - dirBullet;
				mBulllet.posInit = dirBullet;
				mBulllet.SetDirection (mBulllet.directionInit, moveRight);
			}
		}
	}

	void makeCoinAnimation(FishShotModel fishMoney,Vector3 tarGetPosition,GameObject fish){

		// Works only while the fish is still in fishMap.listFish; FishShot calls TakeCoin before
		// it removes the fish, so the entry is there.
		if (fishMap.listFish.ContainsKey (fishMoney.fish_id)) {
			FishModel fishData = fishMap.listFish [fishMoney.fish_id].GetComponent<FishController> ().fishData;
			// Types of 100 and up count as big fish: twelve coins in two rows, the second row one
			// unit below the fish, plus a big money label. Smaller fish give four coins.
			if (fishData.fishType >= 100) {
				for (int i = 0; i < 6; i++) {				
					GameObject coin = Instantiate (BulletInstance.GetCoin (), fish.transform.position, Quaternion.identity);
					coin.GetComponent<CoinController> ().Init (fish.transform.position, tarGetPosition, i);
					
				}
				
				for (int i = 0; i < 6; i++) {				
					GameObject coin = Instantiate (BulletInstance.GetCoin (), fish.transform.position, Quaternion.identity);
					coin.GetComponent<CoinController> ().Init (new Vector3 (fish.transform.position.x, fish.transform.position.y - 1f, fish.transform.position.z), tarGetPosition, i);
				}
				
				if (fishData.fishType >= 100) {
					Vector3 bigPointMoneyPos = tarGetPosition;
					// The label sits 3 units from the gun in each axis, toward the centre: seats 1
					// and 2 go down, 3 and 4 up; seats 1 and 3 go right, 2 and 4 left. A seat-1
					// gun at (-5, 4) puts it at (-2, 1).
					if (fishMoney.pos == 1 || fishMoney.pos == 2) {
						bigPointMoneyPos.y = tarGetPosition.y - 3;
					} else 
						bigPointMoneyPos.y = tarGetPosition.y + 3;
					
					if (fishMoney.pos ==1 || fishMoney.pos ==3) {
						bigPointMoneyPos.x = tarGetPosition.x + 3;
					} else
						bigPointMoneyPos.x = tarGetPosition.x - 3;
					GameObject bigPointMoney = Instantiate (BigPoint, bigPointMoneyPos, Quaternion.identity);
					string moneyText = fishMoney.money.ToString ();
					
					Debug.Log (("------Money: " + moneyText + " fish ID:" + fishMoney.fish_id + " fish type: " + fishData.fishType));
					Debug.Log ("Respone: " + checkResopone);
					// When the server's fish type differs from the local fish, the match is
					// rejoined once. The return comes after the coins and label are created, so
					// that label never gets its money text.
					if(fishMoney.fishType != fishData.fishType && !isReloadScene){
						isReloadScene = true;
						showProgressLoading ("ResumeGame");
						sendDataToSever (RequestDataModel.RejoinMatch (match.matchID));
						return;
					}
					bigPointMoney.GetComponent<BigPointController> ().setMoney (moneyText);
					// Types 102, 121 and 140 or more also shake the screen when vibration is
					// enabled.
					if (fishData.fishType == 102 ||fishData.fishType == 121 ||fishData.fishType >= 140 ) {
						if(appConfig.Vibrate)
							StartCoroutine (Shake ());
					}
				}                                                                                                    
			} else
			for (int i = 0; i < 4; i++) {				
				GameObject coin = Instantiate (BulletInstance.GetCoin (), fish.transform.position, Quaternion.identity);
				coin.GetComponent<CoinController> ().Init (fish.transform.position, tarGetPosition, i);
			}
		}
	}

	/// <summary>
	/// shot and tranform to money of player .
	/// </summary>
	/// <param name="fish">Fish game object</param>
	/// <param name="pos">Postion of player</param>
	/// <param name="fishMoney">Fish money.</param>
	private void TakeCoin (GameObject fish, int pos, FishShotModel fishMoney)
	{
		// A null fish does nothing. Otherwise the seat's player is credited, coins fly to the gun
		// and the money text and catch effect appear, using the fish's position and rotation.
		if (fish != null) {
			GameObject gunner = listGunner [pos];
			Vector3 tarGetPosition = gunner.transform.position;
			PlayerController playerController = gunner.transform.parent.GetComponent<PlayerController> ();
			User player = playerController.getPlayer ();
			if (player.userId == myPlayer.userId) {
			}
            
			playerController.updateMoney (fishMoney.money);
			makeCoinAnimation (fishMoney, tarGetPosition, fish);
			
			FishController mFishController = fish.GetComponent<FishController> ();
			ShowMoney (fish, fishMoney.money);
			Instantiate (mFishController.fishCatched, fish.gameObject.transform.position, fish.transform.rotation);
			fish.GetComponent<FishController> ().clearFishWave ();
			

		}
	}

	/// <summary>
	/// Destroys obj after lifeTime seconds.
	/// </summary>
	IEnumerator DestroyGameObject (GameObject obj, float lifeTime)
	{
		yield return new WaitForSeconds (lifeTime);
		Destroy (obj);
	}

	public void ShowMoney (GameObject fish, int fishMoney)
	{
		// The money_text prefab is loaded from Resources on every call.
		GameObject moneyText = Resources.Load ("prefab/money_text") as GameObject;	
		GameObject newObject = Instantiate (moneyText, fish.transform.position, Quaternion.identity);
		newObject.name = "money_text";
		newObject.GetComponent<MoneyController> ().Init (fishMoney);
	}

	public void ChangeGun (int gunID, GameObject gunObject)
	{
		// The change effect is destroyed after 2 s. gunID changes at once, but the sprite changes
		// only once the async load ends, and a missing sprite leaves the old one.
		GameObject explosion = Instantiate (gunObject.GetComponent<GunController> ().ChangeAnimation, gunObject.transform.position, Quaternion.identity);
		Destroy (explosion, 2);
		gunObject.GetComponent<GunController> ().gunID = gunID;
		StartCoroutine (LoadSpriteGunFromTexture (gunID, gunObject));
	}

	IEnumerator LoadSpriteGunFromTexture (int idGun, GameObject gunObject)
	{
		ResourceRequest request = Resources.LoadAsync<Sprite> ("Image/Gun/gun" + idGun);
		yield return request;
		if (request.asset != null) {
			gunObject.GetComponent<SpriteRenderer> ().sprite = (Sprite)request.asset;
		}
	}
	/// <summary>
	/// Loads the data user.
	/// </summary>
	public void LoadDataUser ()
	{	
		// newGame is checked first. A new game seats the local player alone at seat 1 with gun 1;
		// a join copies the listed players and loads the map at time_start / 100. Each global is
		// cleared after use so it is not applied twice. With neither set, listPlayer stays empty
		// and InitGun shows no seat.
		if (GlobalData.newGame != null) {
			myPlayer.gunID = 1;
			listPlayer.Add (myPlayer);
			// init player gunner 
			myPlayer.postion = 1;
			gunPosition = myPlayer.postion;
			match.roomOwnerID = GlobalData.newGame.roomOwnerID;
			match.matchID = GlobalData.newGame.matchID;
			match.capacity = GlobalData.newGame.capacity;
			GlobalData.newGame = null;
		} else if (GlobalData.joinGame != null) {
			match.roomOwnerID = 0;
			match.matchID = GlobalData.joinGame.matchID;
			match.matchNum = GlobalData.joinGame.matchNum;
			serverTime = GlobalData.joinGame.time_start / 100.0f;
			for (int i = 0; i < GlobalData.joinGame.listPlayer.Count; i++) {
				listPlayer.Add (GlobalData.joinGame.listPlayer [i]);
			}
            
			// init map and map id 
			fishMap.updateMap (GlobalData.joinGame.next_map_id);
			fishMap.updateListFishDie(GlobalData.joinGame.fish_id_die);
			fishMap.loadMap (GlobalData.joinGame.map_id, serverTime);
			GlobalData.joinGame = null;
		}
	}
    
	public void ShowNotification (string content)
	{
		// Clones the hidden template. SetParent keeps world scale by default, so localScale is set
		// back to 1 after parenting.
		GameObject note = GameObject.Instantiate (notification, notification.transform.position, Quaternion.identity);
		note.SetActive (true);
		note.transform.SetParent (canvans.transform);
		note.transform.localScale = new Vector3 (1, 1, 1);
		note.GetComponent<NotificationController> ().ChangeContent (content);
	}

	public void DestroyNotification ()
	{		
		// This destroys the template itself, so ShowNotification has nothing to clone afterwards.
		if (notification != null) {
			Destroy (notification);
		}
	}

	private int getPlayerPosFromID (int uidPlayer)
	{	
		// C# locks are re-entrant, so the caller at the case 87 and 10 branches can hold this lock
		// while these helpers take it again. Returns -1 when no player has the id.
		lock (listPlayer) {
			for (int i = 0; i < listPlayer.Count; i++) {
				User player = listPlayer [i];
				if (player.userId == uidPlayer) {
					return player.postion;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the first player with the id, or null.
	/// </summary>
	private User getPlayerFromID (int uidPlayer)
	{	
		lock (listPlayer) {
			for (int i = 0; i < listPlayer.Count; i++) {
				User player = listPlayer [i];
				if (player.userId == uidPlayer) {
					return player;
				
				}
			}
		}
		return null;
		
	}

	/// <summary>
	/// Returns the first player at the seat, or null when the seat is empty.
	/// </summary>
	private User getPlayerFromPos (int pos)
	{	
		lock (listPlayer) {
			for (int i = 0; i < listPlayer.Count; i++) {
				User player = listPlayer [i];
				if (player.postion == pos) {
					return player;
				
				}
			}
		}
		return null;
		
	}

	IEnumerator PlayerFire (FireModel fire)
	{
		yield return new WaitForSeconds (0.01f);

		// The seat lookup runs off the main thread. For an empty seat the shot is dropped and the
		// server is asked who sits there.
		Task.Run (() => {
			int pos = fire.pos;
			User player = getPlayerFromPos (pos);
			if (player == null) {
				sendDataToSever (RequestDataModel.getPlayerInfoInPos (pos));
				return;
			}
			if (listGunner.ContainsKey (pos)) {
				GameObject gunner = listGunner [pos];
				User currPlayer = getPlayerFromPos (pos);
				UnityMainThreadDispatcher.Instance ().Enqueue (() => {
					// If the message carries a different gun, the pool and gun are switched before
					// firing so the bullets match. The direction is the target point minus the
					// gun's position.
					if (currPlayer.gunID != fire.gunId) {
						StartCoroutine (ResetBulletPool (pos, fire.gunId));
						playerChangeGun (fire.gunId, pos);
					}
					Vector3 firePos = new Vector3 ((float)fire.point_x, (float)fire.point_y, 0);
					Vector3 dirFire = firePos - gunner.transform.position;
					UserFire (dirFire, fire);
				});
			}
		});

	}
	

    
    
	IEnumerator FishShot (FishShotModel fish)
	{	

		yield return new WaitForSeconds (0.01f);

		UnityMainThreadDispatcher.Instance ().Enqueue (() => {
			GameObject fishShot;
			int pos = fish.pos;
			// After TakeCoin the fish id is removed, so a second kill message for the same fish
			// does nothing.
			if (fishMap.listFish.TryGetValue (fish.fish_id, out fishShot)) {
				fishShot = fishMap.listFish [fish.fish_id];
				if (fishShot != null) {
					lock (fishShot) {
						MPHelper.DebugLog ("fishShot: " + fish.fish_id);
						if (fishMap.listFish.ContainsKey (fish.fish_id)) {
							TakeCoin (fishShot, pos, fish);
							fishMap.listFish.Remove (fish.fish_id);
						}
					}
	    			
				}
			}
		});


	}

	/// <summary>
	/// Parses on the calling thread and then queues PlayerFire on the main thread; case 1 of
	/// pasterDataResponse does the same parsing inside Task.Run.
	/// </summary>
	void PasterDataFire (System.Collections.IDictionary response)
	{
		FireModel fire = new FireModel ();
		fire.PasterRespone (response);
		UnityMainThreadDispatcher.Instance ().Enqueue (() => {

			StartCoroutine (PlayerFire (fire));


		});

	}

	void PasterDataFishShot (System.Collections.IDictionary response)
	{
		FishShotModel fishShot = new FishShotModel ();
		// The payload is "pos#fish_id#money#type"; "2#57#300#105" means seat 2, fish 57, money
		// 300, type 105. Fewer than four fields are ignored, and a field that is not a number
		// makes int.Parse throw.
		string tokens = response ["a"].ToString ();
		checkResopone = tokens;
		string[] fields = tokens.Split (new string[]{ "#" }, StringSplitOptions.None);
		if (fields.Length >= 4) {
			
			
			fishShot.money = int.Parse (fields [2]);
			fishShot.fish_id = int.Parse (fields [1]);
			fishShot.pos = int.Parse (fields [0]);
			fishShot.fishType = int.Parse (fields [3]);
			numbFishShot ++;
			UnityMainThreadDispatcher.Instance ().Enqueue (() => {
				StartCoroutine (FishShot (fishShot));
			});
		}
	}

	private void SyncMoneyPlayer (string moneyList)	
	{
		// Token i belongs to seat i + 1. A positive amount syncs that seat's money, an empty token
		// frees the seat, and "0" or a negative amount is ignored. "1500##0#" sets seat 1 to 1500,
		// frees seats 2 and 4 if occupied, and leaves seat 3 alone.
		string[] mArray = moneyList.Split (new string[]{ "#" }, StringSplitOptions.None);
		if (mArray.Length > 0) {
			for (int i = 0; i < mArray.Length; i++) {
				string money = mArray [i];

				if (money.Length > 0 && (float.Parse (money, System.Globalization.CultureInfo.InvariantCulture)) > 0 && i < listUIPlayer.Count) {

					GameObject gunContain = listUIPlayer [i + 1];
					PlayerController player = gunContain.GetComponent<PlayerController> ();
					player.SyncMoney ((float.Parse (money, System.Globalization.CultureInfo.InvariantCulture)));
				} else if (money.Length == 0) {
					User playerQuit = getPlayerFromPos (i + 1);
					if (playerQuit != null) {
						ShowNotification ("Người chơi " + playerQuit.UserName + " thoát khỏi bàn chơi.");
						GameObject gunContain = listUIPlayer [playerQuit.postion];
						lock (listPlayer) {
							listPlayer.Remove (playerQuit);
						}
						gunContain.SetActive (false);
						PlayerController player = gunContain.GetComponent<PlayerController> ();
						player.setUser (null);
					}

				}
			}
		}
	}

	public void ClickPlayer (int pos)
	{
		// An already open profile blocks a new request; the reply (id 94) opens it. pos must be an
		// occupied seat, because the player found there is dereferenced.
		GameObject gunner = listGunner [pos];
		if (gunner.transform.parent.GetComponent<PlayerController> ().Profile != null) {
			return;	
		}
		User player = getPlayerFromPos (pos);
		sendDataToSever (RequestDataModel.GetOtherProfile (player.userId));
	}

	IEnumerator OutOfCash ()
	{
		MoneyPopupAction ();
		ShowNotification ("Bạn không đủ tiền để bắn.");
		yield return null;
	}

	/// <summary>
	/// The seat's pool is built before the seat is shown; playerChangeGun then sets the gun id and
	/// sprite from the joining player's gunID.
	/// </summary>
	IEnumerator PasterMatchJoined (User joinPlayer)
	{	
		StartCoroutine (CreateBulletPool (joinPlayer.postion, joinPlayer.gunID));
		GameObject gunner = listUIPlayer [joinPlayer.postion];
		PlayerController playerController = gunner.GetComponent<PlayerController> ();
		playerController.setUser (joinPlayer);
		gunner.SetActive (true);
		playerChangeGun (joinPlayer.gunID, joinPlayer.postion);
		GunController gunController = playerController.Gun.GetComponent<GunController> ();
		gunController.uidPlayer = joinPlayer.userId;
		ShowNotification ("Người chơi " + joinPlayer.UserName + " tham gia bàn chơi.");
		yield return null;
	}

	IEnumerator PasterChangeGun (System.Collections.IDictionary response)
	{

		// The payload is "pos#gunID". The pool rebuild is awaited before the gun changes, and a
		// payload with fewer than two fields changes nothing.
		string gunChangeData = response ["a"].ToString ();
		string[] tokens = gunChangeData.Split (new string[]{ "#" }, StringSplitOptions.None);
		if (tokens.Length >= 2) {
			int pos = int.Parse (tokens [0]);
			int gunID = int.Parse (tokens [1]);

			yield return StartCoroutine (ResetBulletPool (pos, gunID));
		}
		Task.Run (() => {

			if (tokens.Length >= 2) {
				int pos = int.Parse (tokens [0]);
				int gunID = int.Parse (tokens [1]);
				UnityMainThreadDispatcher.Instance ().Enqueue (() => {

					playerChangeGun (gunID, pos);
				});
			}
		});
		yield return null;
	}

	IEnumerator PasterDataServerTime (System.Collections.IDictionary response)
	{	
		UnityMainThreadDispatcher.Instance ().Enqueue (() => {
			// "a" is in hundredths of a second, so 4520 gives 45.2. The non-generic IDictionary
			// indexer returns null for a missing key, so money is synced only when "6" is present.
			float serverTime = System.Convert.ToInt32 (response ["a"].ToString ()) / 100.0f;
			fishMap.updateSeverTime (serverTime);
			string map = response ["b"].ToString ();
			fishMap.updateMap (map);
			// sync money player
			if (response ["6"] != null) {
				string moneyUpdate = response ["6"].ToString ();
				
				SyncMoneyPlayer (moneyUpdate);
			}
		});
		yield return null;
	}

	IEnumerator PasterDataKickOut (System.Collections.IDictionary response)
	{	
		Task.Run (() => {
			// Field "3" is the user id. The local player goes home; anyone else is removed from
			// the seat. Unlike PasterDataMatchCancel, this leaves the seat's bullet pool in place.
			int uid = System.Convert.ToInt32 (response ["3"].ToString ());
			User quitPlayer = getPlayerFromID (uid);
			UnityMainThreadDispatcher.Instance ().Enqueue (() => {
				
				if (quitPlayer != null) {
					if (uid == myPlayer.userId) {
						goToScecen ("home");
					} else {
						ShowNotification ("Người chơi " + quitPlayer.UserName + " thoát khỏi bàn chơi.");
						GameObject gunContain = listUIPlayer [quitPlayer.postion];
						lock (listPlayer) {
							listPlayer.Remove (quitPlayer);
						}
						gunContain.SetActive (false);
						PlayerController player = gunContain.GetComponent<PlayerController> ();
						player.setUser (null);
					}
				}
            
			});
		});
		yield return null;
	}

	IEnumerator PasterDataMatchCancel (System.Collections.IDictionary response)
	{	
		Task.Run (() => {
			int uid = System.Convert.ToInt32 (response ["3"].ToString ());
			User quitPlayer = getPlayerFromID (uid);
			UnityMainThreadDispatcher.Instance ().Enqueue (() => {
				
				if (quitPlayer != null) {
					if (uid == myPlayer.userId) {
						// For the local player, the money in field "6" is stored before going
						// home.
						double money = double.Parse (response ["6"].ToString ());
						myPlayer.Money = money;
						goToScecen ("home");
					} else {
						ShowNotification ("Người chơi " + quitPlayer.UserName + " thoát khỏi bàn chơi.");
						GameObject gunContain = listUIPlayer [quitPlayer.postion];
						gunContain.SetActive (false);
						lock (listPlayer) {
							listPlayer.Remove (quitPlayer);
						}
						PlayerController player = gunContain.GetComponent<PlayerController> ();
						player.setUser (null);
						RemoveBulletPool (quitPlayer.postion);
					}
				}
            
			});
		});
		yield return null;
	}

	IEnumerator PasterDataGetUserInfo (System.Collections.IDictionary response)
	{	
		Task.Run (() => {
			// The user must be seated, since the seat found for the id is used as a listGunner
			// key. The opened profile is stored on PlayerController.Profile, which stops
			// ClickPlayer from asking again.
			int uid = System.Convert.ToInt32 (response ["3"].ToString ());
			int pos = getPlayerPosFromID (uid);
			GameObject gunner = listGunner [pos];
			UnityMainThreadDispatcher.Instance ().Enqueue (() => {
				GameObject DialogPrePlayer = GameObject.Instantiate (this.BulletInstance.GetPopUpPlayer ());
				DialogPrePlayer.GetComponent<CanvasManager> ().Dialog.GetComponent<DialogManager> ().showDialog (true);
				gunner.transform.parent.GetComponent<PlayerController> ().Profile = DialogPrePlayer;
				gunner.transform.parent.GetComponent<PlayerController> ().Profile.GetComponent<OtherPlayerProfileController> ().pasterDataResponse (response);
			});
		});
		yield return null;
	}

	IEnumerator PasterDataLevelUp (System.Collections.IDictionary response)
	{	
		string levelUp = response ["a"].ToString ();
		showLevelUp (levelUp);
		yield return null;
	}

	IEnumerator PasterDataChat (System.Collections.IDictionary response)
	{	
		Task.Run (() => {
			ChatModel _chatModel = new ChatModel ();

			// Field "3" is the sender id and "2" the message. Messages containing "emotion" show a
			// bubble 3 units toward the centre, using the top prefab only for seat 1. Other text
			// goes to the seat's own UI, and both kinds are added to the chat dialog.
			int uid = System.Convert.ToInt32 (response ["3"].ToString ());
			int pos = getPlayerPosFromID (uid);
			User player = getPlayerFromID (uid);
			_chatModel.uid = uid;
			_chatModel.userName = player.UserName;
			GameObject gunner = listGunner [pos];
			UnityMainThreadDispatcher.Instance ().Enqueue (() => {
				if (gunner != null) {
					string msg = response ["2"].ToString ();
					_chatModel.msg = msg;
					if (msg.Contains ("emotion")) {
						Vector3 start = gunner.transform.position;
						Vector3 end = start;

						if (pos == 1 || pos == 2) {
							end.y += -3;
						} else {
							end.y += 3;
						}
						if (pos == 1 || pos == 3) {
							end.x += 3;
						} else {
							end.x += -3;
						}
						if(pos < 2){

							GameObject emotionObject = Instantiate(BulletInstance.GetChatTop() , end, Quaternion.identity);
							emotionObject.GetComponent<ChatInGame>().setChatData(pos, msg);
						} else {
							GameObject emotionObject = Instantiate(BulletInstance.GetChatBottom() , end, Quaternion.identity);
							emotionObject.GetComponent<ChatInGame>().setChatData(pos, msg);
							
						}
					} else {
						GameObject gunContain = listUIPlayer [pos];
						gunContain.GetComponent<PlayerController> ().UserchatMsg (_chatModel);
					}
					DialogChat.GetComponent<ChatController> ().UpdateChat (_chatModel);
				}
			});
			
		});
		yield return null;
	}

	/// <summary>
	/// Same steps as PasterMatchJoined except that no bullet pool is built; firing then uses
	/// whatever pool the seat has, or GetBullet's unpooled fallback.
	/// </summary>
	IEnumerator PasterDataPlayerInfoPos (User joinPlayer)
	{	
		GameObject gunner = listUIPlayer [joinPlayer.postion];
		PlayerController playerController = gunner.GetComponent<PlayerController> ();
		playerController.setUser (joinPlayer);
		gunner.SetActive (true);
		playerChangeGun (joinPlayer.gunID, joinPlayer.postion);
		GunController gunController = playerController.Gun.GetComponent<GunController> ();
		gunController.uidPlayer = joinPlayer.userId;
		ShowNotification ("Người chơi " + joinPlayer.UserName + " tham gia bàn chơi.");
		yield return null;
	}

	public override void pasterDataResponse (System.Collections.IDictionary response)
	{	
		// Responses that arrive before InitGun ends are queued and replayed there.
		if (!isFinishLoadScene) {
			listRespone.Add (response);
			return;
		}
		base.pasterDataResponse (response);
		// Field "0" is the message id and "1" the status. A missing status or status 0 is ignored,
		// and status 2 opens the out-of-money flow. Other statuses dispatch on the id; unknown ids
		// do nothing, and an id that is not a number makes int.Parse throw.
		if (response ["1"] == null) {
			return;
		}
		
		string mid = response ["0"].ToString ();
		// status data 
		int status = System.Convert.ToInt32 (response ["1"].ToString ());
		if (status == 0) {
			return;
		}
		if (status == 2) {
			UnityMainThreadDispatcher.Instance ().Enqueue (() => {
				StartCoroutine (OutOfCash ());
			});
			return;
		}
		switch (int.Parse (mid)) {
		case 1:
			Task.Run (() => {
				FireModel fire = new FireModel ();
				fire.PasterRespone (response);
				UnityMainThreadDispatcher.Instance ().Enqueue (() => {
					StartCoroutine (PlayerFire (fire));
				});
			});

			break;
		case 2:
			
			Task.Run (() => {
					
				FishShotModel fishShot = new FishShotModel ();
				string tokens1 = response ["a"].ToString ();
				checkResopone = tokens1;
				fishShot.pasterRespone (tokens1);
				UnityMainThreadDispatcher.Instance ().Enqueue (() => {
					StartCoroutine (FishShot (fishShot));
				});
			});
			break;
		case 87:
			
			Task.Run (() => {
				User joinPlayer = new User ();
				joinPlayer.userId = int.Parse (response ["3"].ToString ());
				joinPlayer.Money = int.Parse (response ["5"].ToString ());
				joinPlayer.level = int.Parse (response ["a"].ToString ());
				joinPlayer.UserName = response ["4"].ToString ();
				joinPlayer.Avatar = response ["b"].ToString ();
				// In message 87 the seat is field "d" and the gun "c"; message 10 swaps them.
				joinPlayer.postion = System.Convert.ToInt32 (response ["d"].ToString ());
				joinPlayer.gunID = System.Convert.ToInt32 (response ["c"].ToString ());
				// A player whose id is already listed is ignored, so a repeated join message
				// cannot fill a second seat.
				lock (listPlayer) {
					if (getPlayerFromID (joinPlayer.userId) != null) {
						return;	
					}
					listPlayer.Add (joinPlayer);
				}
				UnityMainThreadDispatcher.Instance ().Enqueue (() => {
					StartCoroutine (PasterMatchJoined (joinPlayer));
				});
			});
			break;
		case 16:

			UnityMainThreadDispatcher.Instance ().Enqueue (() => {
				if (fishMap.listFish != null) {
					// A new map clears the known fish and loads it from time 0.
					fishMap.listFish.Clear ();
				}
				string newMap = response ["a"].ToString ();
				serverTime = 0;
				fishMap.loadMap (newMap, serverTime);
			});
				
				
			break;
		case 3:
			UnityMainThreadDispatcher.Instance ().Enqueue (() => {
				StartCoroutine (PasterChangeGun (response));
			});
			
			break;
		case 5:
			string map = response ["a"].ToString ();
			// Unlike the other cases, this updates the map on whatever thread called
			// pasterDataResponse.
			fishMap.updateMap (map);
			break;
		case 6:
			UnityMainThreadDispatcher.Instance ().Enqueue (() => {
				StartCoroutine (PasterDataServerTime (response));
			});
			break;
		case 7:
			UnityMainThreadDispatcher.Instance ().Enqueue (() => {
				StartCoroutine (PasterDataKickOut (response));
			});
			
			break;
		case 89:
			UnityMainThreadDispatcher.Instance ().Enqueue (() => {
				StartCoroutine (PasterDataMatchCancel (response));
			});
			break;
		case 94:
			UnityMainThreadDispatcher.Instance ().Enqueue (() => {
				StartCoroutine (PasterDataGetUserInfo (response));
			});
			break;
		case 8:
			UnityMainThreadDispatcher.Instance ().Enqueue (() => {
				StartCoroutine (PasterDataLevelUp (response));
			});
			break;
		case 86:
			UnityMainThreadDispatcher.Instance ().Enqueue (() => {
				StartCoroutine (PasterDataChat (response));
			});
			
			break;

		case 10:
			Task.Run (() => {
				
				User joinPlayer = new User ();
				joinPlayer.userId = System.Convert.ToInt32 (response ["3"].ToString ());
				joinPlayer.level = System.Convert.ToInt32 (response ["a"].ToString ());
				joinPlayer.Avatar = response ["b"].ToString ();
				joinPlayer.UserName = response ["4"].ToString ();
				joinPlayer.postion = System.Convert.ToInt32 (response ["c"].ToString ());
				joinPlayer.gunID = System.Convert.ToInt32 (response ["d"].ToString ());
				joinPlayer.Money = double.Parse (response ["6"].ToString ());
				lock (listPlayer) {
					if (getPlayerFromID (joinPlayer.userId) != null) {
						return;
					}
					listPlayer.Add (joinPlayer);
				}
				UnityMainThreadDispatcher.Instance ().Enqueue (() => {
					StartCoroutine (PasterDataPlayerInfoPos (joinPlayer));
				});
			});
                
			break;
		}
	}
    
	public void showRunOutOfMoney ()
	{	
		SMSModel _model = _SMSMoney.smsModel;
		// The prompt uses the virtual money and price of the largest charge option picked in
		// Start.
		string noti = "Bạn đã hết Xu bạn có muốn nạp " + _SMSMoney.virualMoney + "Xu bằng tin nhắn " + _SMSMoney.money + "đ không ?";
		DialogMoney.SetActive (true);
		DialogMoney.GetComponent<DialogManager> ().setNotificationText (noti);
		DialogMoney.GetComponent<DialogManager> ().showDialog (true);
	}

	public void ChatMsgAction (Text txtChat)
	{	
		// Empty text is ignored; unlike SendChatText there is no length limit.
		if (txtChat.text.Length == 0)
			return;
		sendDataToSever (RequestDataModel.userChat (txtChat.text));
	}
    
	public void SendChatText (InputField txtChat)
	{	
		if (txtChat.text.Length == 0) {
			return;
		}
		
		// Accepts 1 to 100 characters; 101 or more only shows a notice. The chat animator is
		// toggled before sending, and the field is cleared after.
		if (txtChat.text.Length > (100)) {
			showNotificationmsg ("Text chat quá dài, text chat phải dưới 100 ký tự");
			return;
			
		}
		if (DialogChat != null && DialogChat.GetComponent<Animator> () != null) {
			DialogChat.GetComponent<Animator> ().SetTrigger ("Toggle");
		}
		sendDataToSever (RequestDataModel.userChat (txtChat.text));
		txtChat.text = string.Empty;
	}

	public void SendChatText2 (InputField txtChat)
	{	
	}
}
