/*
 * Runs the client side of one arena fishing match. Start copies the pending new-game or join data
 * from GlobalData into the match and player list, binds the four seats, and starts periodic tasks.
 * Server messages enter through pasterDataResponse, which filters them by result code and
 * dispatches on the message id; most handlers are queued through UnityMainThreadDispatcher and run
 * as coroutines that update seats, guns, the fish map and the score table. listPlayer, listGunner
 * and listUIPlayer are shared state keyed by seat position 1–4, so seat lookups depend on InitGun
 * having filled them during Start. Taps, chat, quit and refresh only send requests; a gun fires
 * visibly when a fire message comes back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Overrides Start, Update, changeBackground, TouchOnScreen and pasterDataResponse of
/// BaseGameController; myPlayer, appConfig and sendDataToSever come from that base.
/// </summary>
public class ArenaGamePlayController : BaseGameController
{
    private int numbFishShot;
    /// <summary>
    /// Seat of the most recent shooter. UserFire sets it just before ShowBulletOfGun, which reads
    /// it to pick the bullet rotation flag (seats 1 and 3 give 0, the others give 1).
    /// </summary>
    protected int gunPosition;

    [SerializeField]
    private Text TxtMatchID;
    [SerializeField]
    private Text TxtMinBet;
    [SerializeField]
    private Dictionary<int, GameObject> listGunner = new Dictionary<int, GameObject>();
    [SerializeField]
    private Dictionary<int, GameObject> listUIPlayer = new Dictionary<int, GameObject>();
    [SerializeField]
    protected RandomFishMap fishMap;
    [SerializeField]
    private GameObject DialogRefresh;
    [SerializeField]
    private GameObject DialogChat;
    [SerializeField]
    private GameObject DialogQuit;
    [SerializeField]
    private GameObject ListPointUI;
    [SerializeField]
    private GameObject MatchDetailUI;
    [SerializeField]
    private GameObject PopupMatchStart;
    [SerializeField]
    private List<GameObject> MyPlace = new List<GameObject>();
    [SerializeField]
    private List<User> listPlayer = new List<User>();
    [SerializeField]
    private MatchManager match = new MatchManager();

    [SerializeField]
    public GameObject borderTop;
    [SerializeField]
    public GameObject borderBottom;
    [SerializeField]
    public GameObject borderLeft;
    [SerializeField]
    public GameObject borderRight;
    [SerializeField]
    private GameObject Loading;
    [SerializeField]
    private GameObject CoverScreen;
    [SerializeField]
    private GameObject notification;
    [SerializeField]
    private GameObject canvans;
    [SerializeField]
    private GameObject BigPoint;
    [SerializeField]
    private GameObject[] btnChangeGun;
    [SerializeField]
    private GameObject backGround;
    /// <summary>
    /// Last raw fish-shot payload, kept only so it can be logged when a big reward is shown.
    /// </summary>
    private string checkResopone = "";
    /// <summary>
    /// Elapsed match time in seconds; the server sends hundredths of a second, which are divided by
    /// 100.
    /// </summary>
    private float serverTime = 0;

    /// <summary>
    /// Counts background changes; its parity picks which of two background sprites loads next.
    /// </summary>
    private int _curBg = 0;
    private Animator mAniChat;

    /// <summary>
    /// Order matters here: the fish map component must exist before LoadDataUser, whose join path
    /// touches it, and LoadDataUser must run before InitGun, which places the users it adds to
    /// listPlayer. The change-gun button loop then relies on myPlayer.postion set by those two
    /// calls.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        if(MusicBg != null) MusicBg.SetActive(false);

        // With background sound off, the AudioSource is removed entirely, so later
        // GetComponent<AudioSource> calls on this object return null.
        if (appConfig.BackGroundSound == true)
        {
            gameObject.GetComponent<AudioSource>().volume = 0.3f;
        }else {
            Destroy(gameObject.GetComponent<AudioSource>());
        }

        // Fixes the main camera to 16:9 so the fish area and seat positions match on every screen
        // shape.
        Camera.main.aspect = 16f / 9f;
        fishMap = gameObject.AddComponent<RandomFishMap>();
        fishMap.SetGameController(this);
        LoadDataUser();
        InitGun();

        // Only the change-gun button whose pos equals the local player's seat survives; every
        // other one is destroyed.
        for (int i = 0; i < btnChangeGun.Length; i++)
        {
            GameObject btnGun = btnChangeGun[i];
            ChangeGunController changeGunController = btnGun.GetComponent<ChangeGunController>();
            if (changeGunController.pos != myPlayer.postion)
            {
                Destroy(btnGun);
            }
        }
        StartCoroutine(checkLostNetWork());
        // The match number is appended to the match id label only when it is positive.
        if (match.matchNum > 0)
        {
            TxtMatchID.text = "Mã bàn: " + match.matchID.ToString() + " - " + match.matchNum;
        }
        else
        {
            TxtMatchID.text = "Mã bàn: " + match.matchID.ToString();
        }
        TxtMinBet.text = MPHelper.FormatMoney(match.minBet);
        // Server responses are ignored until this short coroutine sets isStartReady, so nothing is
        // handled before the scene has finished Start.
        StartCoroutine(readyToStartGame());

        mAniChat = DialogChat.GetComponent<Animator>();
    }

    protected override void Update()
    {
        base.Update();
    }

    private bool isStartReady = false;
    /// <summary>
    /// Waits 0.05 s and then opens the gate checked at the top of pasterDataResponse.
    /// </summary>
    private IEnumerator readyToStartGame() {

        yield return new WaitForSeconds(0.05f);
        isStartReady = true;
    }

    /// <summary>
    /// Loads the next background asynchronously, fades the current one to half alpha, and hands
    /// over to fadeInBackground. If the sprite is missing, the background is left as is, but _curBg
    /// has still advanced.
    /// </summary>
    public IEnumerator fadeOutBackground()
    {
        // The suffix alternates between 2 and 3: _curBg 0 loads bg_play2, 1 loads bg_play3, 2
        // loads bg_play2 again.
        ResourceRequest request = Resources.LoadAsync<Sprite>("Image/Background/bg_play" + ((_curBg % 2) + 2));
        _curBg++;
        yield return request;

        if (request.asset != null)
        {
            // Lowers alpha by 0.1 every 0.1 s; from full alpha that is about five steps down to
            // 0.5.
            while (backGround.GetComponent<SpriteRenderer>().color.a > 0.5f)
            {
                backGround.GetComponent<SpriteRenderer>().color -= new Color(0, 0, 0, 0.1f);
                yield return new WaitForSeconds(0.1f);
            }

            StartCoroutine(fadeInBackground((Sprite)request.asset));
        }

        yield return true;
    }

    public override void changeBackground()
    {
        StartCoroutine(fadeOutBackground());
    }

    /// <summary>
    /// Swaps the sprite while it is half transparent, then raises alpha by 0.1 per 0.1 s until it
    /// reaches at least 1.
    /// </summary>
    private IEnumerator fadeInBackground(Sprite bg) {
        backGround.GetComponent<SpriteRenderer>().sprite = bg;

        while (backGround.GetComponent<SpriteRenderer>().color.a < 1)
        {
            backGround.GetComponent<SpriteRenderer>().color += new Color(0, 0, 0, 0.1f);
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Loops for the life of this component, re-registering this controller with the UDPConnection
    /// singleton about every 5.5 seconds.
    /// </summary>
    private IEnumerator checkLostNetWork()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            UDPConnection.getInstance().setGameController(this);
            yield return new WaitForSeconds(5f);
        }
    }

    /// <summary>
    /// Unity calls this on pause and resume. Pausing shows the loading overlay and flags the fish
    /// map to be rebuilt; resuming sends a ping to the server.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Loading.SetActive(true);
            fishMap.arenaResetMap = true;
        }
        else
        {
            sendDataToSever(RequestDataModel.PingToServer());
        }
    }

    /// <summary>
    /// Shows the progress overlay and asks the server to rejoin the current match; the resulting
    /// messages flow through pasterDataResponse.
    /// </summary>
    public void ResumeGame()
    {
        if (match != null)
        {
            showProgressLoading("ResumeGame");
            sendDataToSever(RequestDataModel.RejoinArenaMatch(match.matchID));
        }
    }

    private void loadCachedFish()
    {

    }

    /// <summary>
    /// For seats 1–4, finds the object tagged GUN_CONTAIN_i, registers it and its gun, and hides
    /// it, then shows it again for any user in listPlayer at that seat. Dictionary.Add throws on a
    /// repeated key, so this can run only once per instance. A missing tag makes
    /// FindGameObjectWithTag return null and the next line throw.
    /// </summary>
    private void InitGun()
    {
        string gunnerUI = string.Empty;
        for (int i = 1; i <= 4; i++)
        {
            gunnerUI = "GUN_CONTAIN_" + i;
            GameObject player = GameObject.FindGameObjectWithTag(gunnerUI);
            PlayerController playerCtrl = player.GetComponent<PlayerController>();
            GameObject gun = playerCtrl.Gun;

            listUIPlayer.Add(i, player);
            GunController gunCtrl = gun.GetComponent<GunController>();
            // Gives each gun its seat number before any user is attached.
            gunCtrl.Init(i);
            listGunner.Add(i, gun);
            player.SetActive(false);
            playerCtrl.setUser(null);
            //find player ui
            for (int j = 0; j < listPlayer.Count; j++)
            {
                User user = listPlayer[j];
                if (user.postion == i)
                {
                    playerCtrl.setUser(user);
                    // The gun sprite loads asynchronously, so the gun may briefly show its default
                    // sprite.
                    StartCoroutine(LoadSpriteGunFromTexture(user.gunID, gun));
                    gunCtrl.gunID = user.gunID;

                    player.SetActive(true);
                    gunCtrl.uidPlayer = user.userId;

                    // For the local user this records the seat and gun, lights MyPlace[seat - 1],
                    // shows the cover screen for 3.6 s, and spawns the PlayerBuble prefab at the
                    // gun.
                    if (user.userId == myPlayer.userId)
                    {
                        myPlayer.gunID = user.gunID;
                        myPlayer.postion = i;
                        GameObject bg = MyPlace[myPlayer.postion - 1];
                        bg.SetActive(true);
                        CoverScreen.SetActive(true);
                        StartCoroutine(hideCoverScreen());

                        GameObject playerBuble = Resources.Load("prefab/PlayerBuble") as GameObject;
                        Instantiate(playerBuble, gun.transform.position, Quaternion.identity);
                    }
                }
            }
        }
    }

    IEnumerator hideCoverScreen()
    {
        yield return new WaitForSeconds(3.6f);
        CoverScreen.SetActive(false);
    }

    public void HideMatchDetailUI()
    {
        MatchDetailUI.GetComponent<DialogManager>().showDialog(false);
    }

    /// <summary>
    /// Opens the quit confirmation dialog; nothing is sent until YesQuitDialogAction.
    /// </summary>
    public void QuitAction()
    {
        DialogQuit.SetActive(true);
        DialogQuit.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);
    }
    public void YesQuitDialogAction()
    {
        // Sends the cancel request and closes the dialog. The scene changes later, when message 89
        // arrives for the local user id and PaserDataMatchCancel loads ArenaRoomScene.
        UDPConnection.getInstance().sendRequest(RequestDataModel.cancelMatch());
        DialogQuit.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(false);
        DialogQuit.SetActive(false);
    }
    public void NoQuitDialogAction()
    {
        DialogQuit.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(false);
        DialogQuit.SetActive(false);
    }
    public void MoneyAction()
    {
        MoneyPopupAction();
    }
    public void ChatAction()
    {
        DialogChat.SetActive(true);
        DialogChat.GetComponent<DialogManager>().showDialog(true);
    }
    public void CloseChatAction()
    {
        DialogChat.GetComponent<DialogManager>().showDialog(false);
    }

    /// <summary>
    /// Sends the name of the currently selected UI object as the chat text, so quick-chat buttons
    /// must be named with the text they send.
    /// </summary>
    public void playerChat()
    {
        sendDataToSever(RequestDataModel.userChat(EventSystem.current.currentSelectedGameObject.name));
    }

    public void fishInfomationAction()
    {
    }


    /// <summary>
    /// Looks up the seat's gun, then the user through the gun's parent PlayerController. Nothing
    /// happens when the seat has no user, and a seat outside 1–4 throws KeyNotFoundException. The
    /// user's gunID is updated before the visual change.
    /// </summary>
    public void playerChangeGun(int gunID, int pos)
    {
        GameObject gunner = listGunner[pos];
        PlayerController player = gunner.transform.parent.GetComponent<PlayerController>();
        User user = player.getPlayer();
        if (user == null)
        {
            return;
        }
        user.gunID = gunID;
        ChangeGun(gunID, gunner);
    }

    /// <summary>
    /// Only sends the shot request with the match id; the gun animates and the bullet appears when
    /// the server echoes a fire message (message 1).
    /// </summary>
    public override void TouchOnScreen(Vector3 position)
    {
        sendDataToSever(RequestDataModel.UserShot(position, myPlayer, (int)match.matchID, 1));
    }

    /// <summary>
    /// Returns atan(y / x) in degrees, in the range −90 to 90, so opposite directions give the same
    /// angle: (1, 1) and (−1, −1) both give 45. With x = 0 and y &gt; 0, the division gives
    /// +Infinity and the result is 90.
    /// </summary>
    private float GetAngleByDir(float x, float y)
    {
        float angle = 0;
        float tangent = y / x;
        angle = Mathf.Atan(tangent);
        return angle * 180 / Mathf.PI;
    }

    /// <summary>
    /// Fires the seat's gun visually, draws its bullet, and sets the seat's money display to the
    /// amount in the fire message. `if (gunner)` uses Unity's destroyed-object check.
    /// </summary>
    private void UserFire(Vector3 dir, FireModel fire)
    {
        GameObject gunner = listGunner[fire.pos];
        gunPosition = fire.pos;
        if (gunner)
        {
            gunner.GetComponent<GunController>().GunShot(dir);
            ShowBulletOfGun(dir, gunner);

            PlayerController playerController = gunner.transform.parent.GetComponent<PlayerController>();
            playerController.SyncSeatMoney(fire.money);
        }
    }

    /// <summary>
    /// Spreads `bullets` bullets sideways from the gun, perpendicular to dir, spaced by gap. An odd
    /// count puts one bullet on the aim line with the others alternating to either side; an even
    /// count puts the bullets in symmetric pairs. With bullets = 1 only i = 0 runs: delta is 0, so
    /// pos1 is the gun position, pos2 is the gun position plus dir, and pos1 is then moved 15%
    /// toward pos2.
    /// </summary>
    public void ShowBulletOfGun(Vector3 dir, GameObject gunner)
    {
        int gunID = gunner.GetComponent<GunController>().gunID;
        int bullets = 1;
        Vector3 fromPosition = gunner.transform.position;
        float gap = 0.6f;
        int GunType = gunner.GetComponent<GunController>().GetGunComponent().GetId();
        // Gun type 5 spaces its bullets wider, 0.9 instead of 0.6.
        if (GunType == 5)
        {
            gap = 0.9f;
        }
        float delta = 0;
        GunController gunCtrl = gunner.GetComponent<GunController>();
        GameObject bulletGun = gunCtrl.Bullet;

        if (bullets % 2 != 0)
        {
            for (int i = 0; i < bullets; i++)
            {
                GameObject bullet = Instantiate(BulletInstance.GetBullet(gunID));
                BulletController _BulletController = bullet.GetComponent<BulletController>();
                bullet.name = "bullet";
                _BulletController.postionShotter = gunCtrl.position;
                _BulletController.uidPlayerShot = gunCtrl.uidPlayer;
                Vector3 pos1 = new Vector3(0, 0, 0);
                Vector3 pos2 = new Vector3(0, 0, 0);
                Vector3 targetPosition = fromPosition + dir;
                if (i % 2 == 0)
                {
                    // The offset has y = delta·|dx|/|dir| and x = −dy/dx times that, which makes
                    // it perpendicular to dir with length delta. With dir (3, 4) and delta 0.6: y
                    // = 0.6·3/5 = 0.36 and x = −4·0.36/3 = −0.48, and that vector has length 0.6.
                    delta = (i / 2) * gap;
                    if (dir.x != 0)
                    {
                        pos1.y = Mathf.Sqrt((delta * delta * dir.x * dir.x) / (dir.x * dir.x + dir.y * dir.y)) + fromPosition.y;
                        pos1.x = fromPosition.x - dir.y * (pos1.y - fromPosition.y) / dir.x;

                        pos2.y = Mathf.Sqrt((delta * delta * dir.x * dir.x) / (dir.x * dir.x + dir.y * dir.y)) + targetPosition.y;
                        pos2.x = targetPosition.x - dir.y * (pos2.y - targetPosition.y) / dir.x;
                    }
                    else
                    {
                        pos1.y = fromPosition.y;
                        pos1.x = delta + fromPosition.x;

                        pos2.y = targetPosition.y;
                        pos2.x = delta + targetPosition.x;
                    }
                    // Only the centre bullet starts 15% of the way along dir, so it appears ahead
                    // of the side bullets.
                    if (i == 0)
                    {
                        pos1 = pos1 + 0.15f * (pos2 - pos1);
                    }
                }
                else
                {
                    // Odd indices go to the other side with integer division: i = 1 gives delta =
                    // gap and i = 3 gives 2·gap, while even i = 2 gives gap, so the side bullets
                    // mirror each other.
                    delta = ((i / 2) + 1) * gap;
                    if (dir.x != 0)
                    {
                        pos1.y = fromPosition.y - Mathf.Sqrt((delta * delta * dir.x * dir.x) / (dir.x * dir.x + dir.y * dir.y));
                        pos1.x = fromPosition.x - dir.y * (pos1.y - fromPosition.y) / dir.x;

                        pos2.y = targetPosition.y - Mathf.Sqrt((delta * delta * dir.x * dir.x) / (dir.x * dir.x + dir.y * dir.y));
                        pos2.x = targetPosition.x - dir.y * (pos2.y - targetPosition.y) / dir.x;
                    }
                    else
                    {
                        pos1.y = fromPosition.y;
                        pos1.x = fromPosition.x - delta;

                        pos2.y = targetPosition.y;
                        pos2.x = targetPosition.x - delta;
                    }
                }
                bullet.transform.position = pos1;
                // Rotation flag handed to the bullet: 0 for seats 1 and 3, 1 for seats 2 and 4.
                int rotation = ((gunPosition == 1) || (gunPosition == 3)) ? 0 : 1;
                _BulletController.directionInit = pos2 - pos1;
                _BulletController.posInit = pos1;
                // posInit keeps the computed start point, but the visible bullet is placed at the
                // gun's Bullet object.
                bullet.transform.position = bulletGun.transform.position;
                _BulletController.SetDirection(_BulletController.directionInit, rotation);
            }
        }
        else
        {
            for (int i = 0; i < bullets; i++)
            {
                GameObject bullet = Instantiate(BulletInstance.GetBullet(gunID));
                BulletController _BulletController = bullet.GetComponent<BulletController>();
                bullet.name = "bullet";
                _BulletController.postionShotter = gunCtrl.position;
                _BulletController.uidPlayerShot = gunCtrl.uidPlayer;
                Vector3 pos1 = new Vector3(0, 0, 0);
                Vector3 pos2 = new Vector3(0, 0, 0);
                Vector3 targetPosition = fromPosition + dir;
                if (i % 2 == 0)
                {
                    // Even-count spacing: i = 0 and i = 1 both get gap/2, i = 2 and i = 3 get
                    // 1.5·gap, giving pairs centred on the aim line.
                    delta = ((i + 1) * gap) / 2.0f;

                    if (dir.x != 0)
                    {
                        pos1.y = Mathf.Sqrt((delta * delta * dir.x * dir.x) / (dir.x * dir.x + dir.y * dir.y)) + fromPosition.y;
                        pos1.x = fromPosition.x - dir.y * (pos1.y - fromPosition.y) / dir.x;

                        pos2.y = Mathf.Sqrt((delta * delta * dir.x * dir.x) / (dir.x * dir.x + dir.y * dir.y)) + targetPosition.y;
                        pos2.x = targetPosition.x - dir.y * (pos2.y - targetPosition.y) / dir.x;
                    }
                    else
                    {
                        pos1.y = fromPosition.y;
                        pos1.x = delta + fromPosition.x;

                        pos2.y = targetPosition.y;
                        pos2.x = delta + targetPosition.x;
                    }
                }
                else
                {
                    delta = (i * gap) / 2.0f;
                    if (dir.x != 0)
                    {
                        pos1.y = fromPosition.y - Mathf.Sqrt((delta * delta * dir.x * dir.x) / (dir.x * dir.x + dir.y * dir.y));
                        pos1.x = fromPosition.x - dir.y * (pos1.y - fromPosition.y) / dir.x;

                        pos2.y = targetPosition.y - Mathf.Sqrt((delta * delta * dir.x * dir.x) / (dir.x * dir.x + dir.y * dir.y));
                        pos2.x = targetPosition.x - dir.y * (pos2.y - targetPosition.y) / dir.x;
                    }
                    else
                    {
                        pos1.y = fromPosition.y;
                        pos1.x = fromPosition.x - delta;

                        pos2.y = targetPosition.y;
                        pos2.x = targetPosition.x - delta;
                    }
                }

                // In this branch the bullet stays at pos1 and is not moved to the gun's Bullet
                // object.
                bullet.transform.position = pos1;
                int rotation = ((gunPosition == 1) || (gunPosition == 3)) ? 0 : 1;
                _BulletController.directionInit = pos2 - pos1;
                _BulletController.posInit = pos1;
                _BulletController.SetDirection(_BulletController.directionInit, rotation);
            }
        }
    }

    /// <summary>
    /// Nothing is shown if the fish is no longer in fishMap.listFish. Types of 100 and above get 12
    /// coins in two rows (the second one unit lower) and a BigPoint label offset 3 units on each
    /// axis depending on the seat; other types get 4 coins. Each coin receives its index i.
    /// </summary>
    private void makeCoinAnimation(FishShotModel fishMoney, Vector3 tarGetPosition, GameObject fish)
    {
        if (!fishMap.listFish.ContainsKey(fishMoney.fish_id))
        {
            return;
        }
        FishModel fishData = fishMap.listFish[fishMoney.fish_id].GetComponent<FishController>().fishData;
        if(fishData.fishType >= 100)
        {
            for (int i = 0; i < 6; i++)
            {
                GameObject coin = Instantiate(BulletInstance.GetCoin(), fish.transform.position, Quaternion.identity);
                coin.GetComponent<CoinController>().Init(fish.transform.position, tarGetPosition, i);
            }

            for (int i = 0; i < 6; i++)
            {
                GameObject coin = Instantiate(BulletInstance.GetCoin(), fish.transform.position, Quaternion.identity);
                coin.GetComponent<CoinController>().Init(new Vector3(fish.transform.position.x, fish.transform.position.y - 1, fish.transform.position.z), tarGetPosition, i);
            }
            if (fishData.fishType >= 100)
            {
                Vector3 bigPointMoneyPos = tarGetPosition;
                // Seats 1 and 2 move the label down and seats 3 and 4 move it up; seats 1 and 3
                // move it right and seats 2 and 4 move it left.
                if (fishMoney.pos == 1 || fishMoney.pos == 2)
                {
                    bigPointMoneyPos.y = tarGetPosition.y - 3;
                }
                else
                {
                    bigPointMoneyPos.y = tarGetPosition.y + 3;
                }
                if (fishMoney.pos == 1 || fishMoney.pos == 3)
                {
                    bigPointMoneyPos.x = tarGetPosition.x + 3;
                }
                else
                {
                    bigPointMoneyPos.x = tarGetPosition.x - 3;
                }
                GameObject bigPointObject = Instantiate(BigPoint, bigPointMoneyPos, Quaternion.identity);
                string money = fishMoney.money.ToString();
                Debug.Log("------Money: " + money + " fish ID:" + fishMoney.fish_id + " fish type: " + fishData.fishType);
                Debug.Log("Respone: " + checkResopone);
                bigPointObject.GetComponent<BigPointController>().setMoney(money);

                // The screen shakes only for types 102, 121 and 140 and above, and only when
                // vibration is on in appConfig.
                if (fishData.fishType == 102 || fishData.fishType == 121 || fishData.fishType >= 140)
                {
                    if (appConfig.Vibrate)
                    {
                        StartCoroutine(Shake());
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < 4; i++)
            {
                GameObject coin = Instantiate(BulletInstance.GetCoin(), fish.transform.position, Quaternion.identity);
                coin.GetComponent<CoinController>().Init(fish.transform.position, tarGetPosition, i);
            }
        }
    }

    /// <summary>
    /// Flies coins to the catching seat's gun, shows the money text and the catch effect, then
    /// clears the fish's wave. Its caller removes the fish from listFish only after this returns,
    /// because makeCoinAnimation returns early for fish not in that map. An empty seat gives a null
    /// player and throws.
    /// </summary>
    private void TakeCoin(GameObject fish, int pos, FishShotModel fishMoney)
    {
        if (fish != null)
        {
            GameObject gunner = listGunner[pos]; // find position to make coin animation
            Vector3 tarGetPosition = gunner.transform.position;
            PlayerController playerController = gunner.transform.parent.GetComponent<PlayerController>();
            User player = playerController.getPlayer();
            if (player.userId == myPlayer.userId)
            {
            }
            makeCoinAnimation(fishMoney, tarGetPosition, fish);
            FishController fishCtrl = fish.GetComponent<FishController>();
            ShowMoney(fish, fishMoney.money);
            Instantiate(fishCtrl.fishCatched, fish.gameObject.transform.position, fish.transform.rotation);
            fish.GetComponent<FishController>().clearFishWave();
        }
    }

    private IEnumerator DestroyGameObject(GameObject obj, float lifeTime)
    {
        yield return new WaitForSeconds(lifeTime);
        Destroy(obj);
    }

    /// <summary>
    /// Loads the money_text prefab from Resources on every call and spawns it at the fish.
    /// </summary>
    public void ShowMoney(GameObject fish, int fishMoney)
    {
        GameObject money = Resources.Load("prefab/money_text") as GameObject;
        GameObject moneyText = Instantiate(money, fish.transform.position, Quaternion.identity);
        moneyText.name = "money_text";
        moneyText.GetComponent<MoneyController>().Init(fishMoney);
    }

    /// <summary>
    /// The change effect is destroyed after 2 s. gunID changes at once, but the sprite loads
    /// asynchronously, and a missing sprite keeps the old one.
    /// </summary>
    public void ChangeGun(int gunID, GameObject gunObject)
    {
        GameObject ani = Instantiate(gunObject.GetComponent<GunController>().ChangeAnimation, gunObject.transform.position, Quaternion.identity);
        Destroy(ani, 2);
        gunObject.GetComponent<GunController>().gunID = gunID;
        StartCoroutine(LoadSpriteGunFromTexture(gunID, gunObject));
    }

    private IEnumerator LoadSpriteGunFromTexture(int idGun, GameObject gunObject)
    {
        ResourceRequest request = Resources.LoadAsync<Sprite>("Image/Gun/gun" + idGun);
        yield return request;
        if (request.asset != null)
        {
            gunObject.GetComponent<SpriteRenderer>().sprite = (Sprite)request.asset;
        }
    }

    /// <summary>
    /// Consumes one of two hand-offs from GlobalData and sets it to null, so a later call does not
    /// apply it again. A new game puts the local player alone at seat 1 with gun 1; a join copies
    /// the match, the players and the elapsed time.
    /// </summary>
    public void LoadDataUser()
    {
        if (GlobalData.newGame != null)
        {
            myPlayer.gunID = 1;
            listPlayer.Add(myPlayer);
            myPlayer.postion = 1;
            gunPosition = myPlayer.postion;
            match.roomOwnerID = GlobalData.newGame.roomOwnerID;
            match.matchID = GlobalData.newGame.matchID;
            match.capacity = GlobalData.newGame.capacity;
            GlobalData.newGame = null;
        }
        else if (GlobalData.joinGameArena != null)
        {
            match.roomOwnerID = 0;
            match.matchID = GlobalData.joinGameArena.matchID;
            match.matchNum = GlobalData.joinGameArena.matchNum;
            // time_start is in hundredths of a second: 2500 becomes 25 s.
            serverTime = GlobalData.joinGameArena.time_start / 100f;
            match.matchStatus = GlobalData.joinGameArena.status;
            match.minBet = (float)GlobalData.joinGameArena.minbet;
            for (int i = 0; i < GlobalData.joinGameArena.listPlayer.Count; i++)
            {
                listPlayer.Add(GlobalData.joinGameArena.listPlayer[i]);
            }
            fishMap.arenaResetMap = true;
            //playing
            if (match.matchStatus == 3)
            {
                fishMap.updateMap(GlobalData.joinGameArena.next_map_id);
                fishMap.updateListFishDie(GlobalData.joinGameArena.fish_id_die);
                fishMap.loadMap(GlobalData.joinGameArena.map_id, serverTime);
                fishMap.arenaResetMap = false;

                ListPointUI.SetActive(true);
                ListPointUI.GetComponent<ArenaTablePointManager>().UpdateListUser(listPlayer);
                ListPointUI.GetComponent<ArenaTablePointManager>().StartCounterGameTime((int)(90 - serverTime));
                User user = getPlayerFromID(myPlayer.userId);
                if (user.watch)
                {
                    ShowNotification("Bàn đang chơi, vui lòng đợi ván sau.");
                }
            }
            //matching
            else if (match.matchStatus == 2)
            {
                fishMap.arenaResetMap = true;
                PopupMatchStart.SetActive(true);
                PopupMatchStart.GetComponent<DialogManager>().showDialog(true);
                PopupMatchStart.GetComponent<PopupStartArenaController>().CounterToGameStart(10 - (int)(GlobalData.joinGameArena.time_start / 100f));
                PopupMatchStart.GetComponent<PopupStartArenaController>().setMatchInfo(match);
                MatchDetailUI.GetComponent<ArenaMatchDetailController>().setMatchInfo(match);
            }
            //waiting
            else if (match.matchStatus == 0)
            {
                ShowNotification("Chờ người chơi khác vào bàn.");
            }
            GlobalData.joinGameArena = null;
        }
    }

    /// <summary>
    /// Clones the notification template under the canvas. SetParent keeps world scale by default,
    /// so the local scale is reset to 1 afterwards.
    /// </summary>
    public void ShowNotification(string content)
    {
        GameObject note = Instantiate(notification, notification.transform.position, Quaternion.identity);
        note.SetActive(true);
        note.transform.SetParent(canvans.transform);
        note.transform.localScale = new Vector3(1, 1, 1);
        note.GetComponent<NotificationController>().ChangeContent(content);
    }

    public void DestroyNotification()
    {
        if(notification != null)
        {
            Destroy(notification);
        }
    }

    /// <summary>
    /// Returns −1 when the id is not at the table; callers that index listGunner with it then throw
    /// KeyNotFoundException.
    /// </summary>
    private int getPlayerPosFromID(int uidPlayer)
    {
        for (int i = 0; i < listPlayer.Count; i++)
        {
            User user = listPlayer[i];
            if (user.userId == uidPlayer)
            {
                return user.postion;
            }
        }
        return -1;
    }

    private User getPlayerFromID(int uidPlayer)
    {
        for (int i = 0; i < listPlayer.Count; i++)
        {
            User user = listPlayer[i];
            if (user.userId == uidPlayer)
            {
                return user;
            }
        }
        return null;
    }

    private User getPlayerFromPos(int pos)
    {
        for (int i = 0; i < listPlayer.Count; i++)
        {
            User user = listPlayer[i];
            if (user.postion == pos)
            {
                return user;
            }
        }
        return null;
    }

    /// <summary>
    /// After a 0.01 s wait, a fire message from an unknown seat triggers a request for that seat's
    /// info (answered by message 10) and is not drawn. Otherwise the gun is switched first if the
    /// server reports a different gun, and the shot aims from the gun toward the server's point.
    /// </summary>
    private IEnumerator PlayerFire(FireModel fire)
    {
        yield return new WaitForSeconds(0.01f);
        
        int pos = fire.pos;
        User userFire = getPlayerFromPos(pos);
        if(userFire == null)
        {
            sendDataToSever(RequestDataModel.getPlayerInfoInPos(pos));
        }
        else if (listGunner.ContainsKey(pos))
        {
            GameObject gunner = listGunner[pos];
            User player = getPlayerFromPos(pos);
            if (player.gunID != fire.gunId)
            {
                playerChangeGun(fire.gunId, pos);
            }
            Vector3 position = new Vector3((float)fire.point_x, (float)fire.point_y, 0); ;
            Vector3 dir = (position - gunner.transform.position);
            UserFire(dir, fire);
        }
    }

    /// <summary>
    /// Updates that seat's point in the score table first, then resolves the fish only if it is
    /// still in fishMap.listFish, removing it after the coins are shown.
    /// </summary>
    private IEnumerator FishShot(FishShotModel fish)
    {
        yield return new WaitForSeconds(0.01f);
        ListPointUI.GetComponent<ArenaTablePointManager>().UpdatePoint(fish.point, fish.pos);
        int pos = fish.pos;
        GameObject fishShot;
        if(fishMap.listFish.TryGetValue(fish.fish_id, out fishShot))
        {
            fishShot = fishMap.listFish[fish.fish_id];
            if (fishShot != null)
            {
                lock(fishShot) {
                    MPHelper.DebugLog("fishShot: " + fish.fish_id);
                    TakeCoin(fishShot, pos, fish);
                    if (fishMap.listFish.ContainsKey(fish.fish_id))
                    {
                        fishMap.listFish.Remove(fish.fish_id);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Parses a fire message and queues PlayerFire on the main thread, the same path as case 1 in
    /// pasterDataResponse.
    /// </summary>
    private void PasterDataFire(IDictionary response)
    {
        FireModel fire = new FireModel();
        fire.PasterRespone(response);
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            StartCoroutine(PlayerFire(fire));
        });
    }

    /// <summary>
    /// Payload "a" is pos#fish_id#money#fishType#point; fewer than five fields are ignored. For
    /// example "2#15#300#101#40" gives seat 2, fish 15, money 300, type 101 and point 40. A
    /// non-numeric field or a value outside the short range makes Parse throw.
    /// </summary>
    private IEnumerator PasterDataFishShot(IDictionary response)
    {
        FishShotModel fishShot = new FishShotModel();
        string fishShotData = response["a"].ToString();
        checkResopone = fishShotData;
        string[] tokens = fishShotData.Split(new[] { "#" }, System.StringSplitOptions.None);
        if (tokens.Length >= 5)
        {
            fishShot.money = int.Parse(tokens[2]);
            fishShot.fish_id = short.Parse(tokens[1]);
            fishShot.pos = short.Parse(tokens[0]);
            fishShot.fishType = short.Parse(tokens[3]);
            fishShot.point = short.Parse(tokens[4]);
            numbFishShot++;
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                StartCoroutine(FishShot(fishShot));
            });
        }
        yield return null;
    }

    /// <summary>
    /// Field i sets seat i + 1. A positive number updates that seat's money text, an empty field
    /// removes the player at that seat, and zero, a negative number or an index past the seat count
    /// changes nothing. For "120.5##0#": seat 1 shows 120.5, seats 2 and 4 are vacated if occupied,
    /// and seat 3 is untouched.
    /// </summary>
    private void SyncMoneyPlayer(string moneyList)
    {
        string[] pointList = moneyList.Split(new[] { "#" }, System.StringSplitOptions.None);
        if (pointList.Length > 0)
        {
            for (int i = 0; i < pointList.Length; i++)
            {
                string item = pointList[i];

                // Parsing with InvariantCulture so a '.' decimal point is read the same on every
                // device locale.
                if (item.Length > 0 && float.Parse(item, System.Globalization.CultureInfo.InvariantCulture) > 0 && i < listUIPlayer.Count)
                {
                    GameObject gunContain = listUIPlayer[i + 1];
                    PlayerController playerController = gunContain.GetComponent<PlayerController>();
                    Text _Money = playerController.Money.GetComponent<Text>();
                    _Money.text = MPHelper.FormatMoney(float.Parse(item, System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                if (item.Length == 0)
                {
                    User user = getPlayerFromPos(i + 1);
                    if(user != null)
                    {
                        ShowNotification("Người chơi " + user.UserName + " thoát khỏi bàn chơi.");

                        GameObject gunContain = listUIPlayer[user.postion];
                        listPlayer.Remove(user);
                        gunContain.SetActive(false);
                        PlayerController playerController = gunContain.GetComponent<PlayerController>();
                        playerController.setUser(null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Does nothing if that seat already has a profile popup; otherwise requests the profile, and
    /// the reply (message 94) attaches the popup in PaserDataGetUserInfo. An empty seat gives a
    /// null user and throws.
    /// </summary>
    public void ClickPlayer(int pos)
    {
        GameObject gunner = listGunner[pos];
        if(gunner.transform.parent.GetComponent<PlayerController>().Profile != null)
        {
            return;
        }
        User user = getPlayerFromPos(pos);
        sendDataToSever(RequestDataModel.GetOtherProfile(user.userId));
    }

    /// <summary>
    /// Field "0" carries the message id; only an out-of-cash result on message 7 sends the player
    /// home and marks OutMoney.
    /// </summary>
    private IEnumerator OutOfCash(IDictionary response)
    {
        string mid = response["0"].ToString();
        if(int.Parse(mid) == 7)
        {
            goToScecen("home");
            myPlayer.OutMoney = true;
        }
        yield return null;
    }

    /// <summary>
    /// Message 87: a user id already at the table is ignored. setUser has to come before
    /// playerChangeGun, which returns early when the seat's PlayerController has no user.
    /// </summary>
    private IEnumerator PaserDataMatchJoined(IDictionary response)
    {
        User joinPlayer = new User();
        joinPlayer.userId = int.Parse(response["3"].ToString());
        if (getPlayerFromID(joinPlayer.userId) == null)
        {
            joinPlayer.Money = int.Parse(response["5"].ToString());
            joinPlayer.level = int.Parse(response["a"].ToString());
            joinPlayer.UserName = response["4"].ToString();
            joinPlayer.Avatar = response["b"].ToString();
            joinPlayer.postion = Convert.ToInt32(response["d"].ToString());
            joinPlayer.gunID = Convert.ToInt32(response["c"].ToString());
            listPlayer.Add(joinPlayer);
            GameObject gunner = listUIPlayer[joinPlayer.postion];
            PlayerController playerController = gunner.GetComponent<PlayerController>();
            playerController.setUser(joinPlayer);
            gunner.SetActive(true);
            playerChangeGun(joinPlayer.gunID, joinPlayer.postion);
            GunController gunController = playerController.Gun.GetComponent<GunController>();
            gunController.uidPlayer = joinPlayer.userId;
            ShowNotification("Người chơi " + joinPlayer.UserName + " tham gia bàn chơi.");
        }
        yield return null;
    }

    /// <summary>
    /// Message 16: recreates the fish map component if PasterDataMatchEnd has destroyed it, clears
    /// the old fish, loads the new map from time 0, closes the result and start popups, starts the
    /// 90 s counter, and resets every seat's money text to appConfig.gameConFig.ArenaFire.
    /// </summary>
    private IEnumerator PaserDataMatchStart(IDictionary response)
    {
        if (fishMap == null)
        {
            fishMap = gameObject.AddComponent<RandomFishMap>();
            fishMap.SetGameController(this);
        }
        if (fishMap.listFish != null)
        {
            fishMap.listFish.Clear();
        }
        string map_id = response["a"].ToString();
        serverTime = 0;
        fishMap.updateMap(map_id);
        fishMap.loadMap(map_id, serverTime);
        fishMap.arenaResetMap = false;

        if (MatchDetailUI.activeSelf)
        {
            MatchDetailUI.GetComponent<DialogManager>().showDialog(false);
        }
        if (PopupMatchStart.activeSelf)
        {
            PopupMatchStart.GetComponent<DialogManager>().showDialog(false);
        }
        // Field "c" is optional; the match number label is updated only when it is present.
        if (response["c"] != null)
        {
            match.matchNum = int.Parse(response["c"].ToString());
            if (match.matchNum > 0)
            {
                TxtMatchID.text = "Mã bàn: " + match.matchID.ToString() + " - " + match.matchNum;
            }
            else
            {
                TxtMatchID.text = "Mã bàn: " + match.matchID.ToString();
            }
        }
        ListPointUI.SetActive(true);
        ListPointUI.GetComponent<ArenaTablePointManager>().UpdateListUser(listPlayer);
        ListPointUI.GetComponent<ArenaTablePointManager>().StartCounterGameTime(90);
        foreach (int pos in listUIPlayer.Keys)
        {
            GameObject gunContain = listUIPlayer[pos];
            if (gunContain != null)
            {
                PlayerController playerController = gunContain.GetComponent<PlayerController>();
                Text _Money = playerController.Money.GetComponent<Text>();
                _Money.text = MPHelper.FormatMoney(appConfig.gameConFig.ArenaFire);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Message 3: payload "a" is pos#gunID; fewer than two fields are ignored.
    /// </summary>
    private IEnumerator PaserDataChangeGun(IDictionary response)
    {
        string gunChangeData = response["a"].ToString();
        string[] tokens = gunChangeData.Split(new[] { "#" }, System.StringSplitOptions.None);
        if (tokens.Length >= 2)
        {
            int pos = int.Parse(tokens[0]);
            int gunID = int.Parse(tokens[1]);
            playerChangeGun(gunID, pos);
        }
        yield return null;
    }

    /// <summary>
    /// Message 6: "a" in hundredths goes into a local serverTime, so the field keeps its earlier
    /// value. "a" = 3000 gives 30 s and a counter of 60. It also refreshes the map id, the seat
    /// money from "6" and the score list from "c".
    /// </summary>
    private IEnumerator PaserDataServerTime(IDictionary response)
    {
        float serverTime = Convert.ToInt32(response["a"].ToString()) * 1f / 100;
        fishMap.updateSeverTime(serverTime);
        string moneyUpdate = response["6"].ToString();
        string listPoint = response["c"].ToString();
        MPHelper.DebugLog("moneyupdate: " + moneyUpdate);
        string map_id = response["b"].ToString();
        fishMap.updateMap(map_id);
        SyncMoneyPlayer(moneyUpdate);
        ListPointUI.GetComponent<ArenaTablePointManager>().UpdateServerTime(90 - (int)serverTime);
        ListPointUI.GetComponent<ArenaTablePointManager>().UpdateListPoint(listPoint);
        yield return null;
    }

    /// <summary>
    /// Message 7: if the removed user is the local player, the scene goes back to ArenaRoomScene;
    /// otherwise that seat is vacated with a notice. Unknown ids are ignored.
    /// </summary>
    private IEnumerator PaserDataUserKickOut(IDictionary response)
    {
        int uid = Convert.ToInt32(response["3"].ToString());
        User quitPlayer = getPlayerFromID(uid);
        if (quitPlayer != null)
        {
            if(uid == myPlayer.userId)
            {
                goToScecen("ArenaRoomScene");
            }
            else
            {
                ShowNotification("Người chơi " + quitPlayer.UserName + " thoát khỏi bàn chơi.");

                GameObject gunContain = listUIPlayer[quitPlayer.postion];
                listPlayer.Remove(quitPlayer);
                gunContain.SetActive(false);
                PlayerController playerController = gunContain.GetComponent<PlayerController>();
                playerController.setUser(null);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Message 89: same as a kick-out, except that the local player's balance from field "6" is
    /// stored in myPlayer.diamon before leaving.
    /// </summary>
    private IEnumerator PaserDataMatchCancel(IDictionary response)
    {
        int uid = Convert.ToInt32(response["3"].ToString());
        User quitPlayer = getPlayerFromID(uid);
        if (quitPlayer != null)
        {
            if (uid == myPlayer.userId)
            {
                double diamon = double.Parse(response["6"].ToString());

                myPlayer.diamon = diamon;
                goToScecen("ArenaRoomScene");
            }
            else
            {
                ShowNotification("Người chơi " + quitPlayer.UserName + " thoát khỏi bàn chơi.");

                GameObject gunContain = listUIPlayer[quitPlayer.postion];
                gunContain.SetActive(false);
                listPlayer.Remove(quitPlayer);
                PlayerController playerController = gunContain.GetComponent<PlayerController>();
                playerController.setUser(null);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Message 94: stores the popup as the seat's PlayerController.Profile, which is what stops
    /// ClickPlayer from requesting it again. An id not at the table gives seat −1 and throws.
    /// </summary>
    private IEnumerator PaserDataGetUserInfo(IDictionary response)
    {
        int uid = Convert.ToInt32(response["3"].ToString());
        int pos = getPlayerPosFromID(uid);
        GameObject gunner = listGunner[pos];
        GameObject popupPlayer = Instantiate(BulletInstance.GetPopUpPlayer());
        popupPlayer.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);

        gunner.transform.parent.GetComponent<PlayerController>().Profile = popupPlayer;
        gunner.transform.parent.GetComponent<PlayerController>().Profile.GetComponent<OtherPlayerProfileController>().pasterDataResponse(response);
        yield return null;
    }

    private IEnumerator PaserDataLevelUp(IDictionary response)
    {
        showLevelUp(response["a"].ToString());
        yield return null;
    }

    /// <summary>
    /// Message 86: the body is queued again on the dispatcher, so it runs on a later main-thread
    /// pass. Text containing "emotion" spawns a bubble offset 3 units on each axis from the gun,
    /// using the top prefab for seat 1 and the bottom prefab for the others. Any other text shows
    /// on the seat. Either way the message is added to the chat dialog.
    /// </summary>
    private IEnumerator PaserDataChat(IDictionary response)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            ChatModel _chatModel = new ChatModel();
            int uid = Convert.ToInt32(response["3"].ToString());
            int pos = getPlayerPosFromID(uid);
            User user = getPlayerFromID(uid);
            _chatModel.uid = uid;
            _chatModel.userName = user.UserName;
            GameObject gunner = listGunner[pos];
            if (gunner != null)
            {
                string chat = response["2"].ToString();
                _chatModel.msg = chat;
                if (chat.Contains("emotion"))
                {
                    Vector3 start = gunner.transform.position;
                    Vector3 end = start;
                    if (pos == 1 || pos == 2)
                    {
                        end.y += -3;
                    }
                    else
                    {
                        end.y += 3;
                    }
                    if (pos == 1 || pos == 3)
                    {
                        end.x += 3;
                    }
                    else
                    {
                        end.x += -3;
                    }
                    if (pos < 2)
                    {
                        GameObject emotion = Instantiate(BulletInstance.GetChatTop(), end, Quaternion.identity);
                        emotion.GetComponent<ChatInGame>().setChatData(pos, chat);
                    }
                    else
                    {
                        GameObject emotionBottom = Instantiate(BulletInstance.GetChatBottom(), end, Quaternion.identity);
                        emotionBottom.GetComponent<ChatInGame>().setChatData(pos, chat);
                    }
                }
                else
                {
                    GameObject gunContain = listUIPlayer[pos];
                    gunContain.GetComponent<PlayerController>().UserchatMsg(_chatModel);
                }
                DialogChat.GetComponent<ChatController>().UpdateChat(_chatModel);
            }
        });
        
        yield return null;
    }

    /// <summary>
    /// Message 10 has already added the user to listPlayer; this does the seat UI, the gun, the
    /// notice and the score-table entry on the main thread.
    /// </summary>
    private IEnumerator PasterDataPlayerInfo(User joinPlayer)
    {
        GameObject gunner = listUIPlayer[joinPlayer.postion];
        PlayerController playerController = gunner.GetComponent<PlayerController>();
        playerController.setUser(joinPlayer);
        gunner.SetActive(true);
        playerChangeGun(joinPlayer.gunID, joinPlayer.postion);
        GunController gunController = playerController.Gun.GetComponent<GunController>();
        gunController.uidPlayer = joinPlayer.userId;
        ShowNotification("Người chơi " + joinPlayer.UserName + " tham gia bàn chơi.");
        ListPointUI.GetComponent<ArenaTablePointManager>().updatePlayerInPos(joinPlayer);
        yield return null;
    }

    /// <summary>
    /// Message 20: "a" is the countdown in seconds and "b" is the next map id; the start popup and
    /// the match detail get the current match.
    /// </summary>
    private IEnumerator PasterDataStartCounter(IDictionary response)
    {
        string map = response["b"].ToString();
        int time = Int16.Parse(response["a"].ToString());
        MatchDetailUI.GetComponent<ArenaMatchDetailController>().setMatchInfo(match);
        PopupMatchStart.SetActive(true);
        PopupMatchStart.GetComponent<DialogManager>().showDialog(true);
        PopupMatchStart.GetComponent<PopupStartArenaController>().CounterToGameStart(time);
        fishMap.updateMap(map);
        PopupMatchStart.GetComponent<PopupStartArenaController>().setMatchInfo(match);
        yield return null;
    }

    /// <summary>
    /// Message 22: "d" lists the final player records and "e" the countdown to the next match.
    /// Names come from seat lookup, so every listed seat must still hold a user. The local player's
    /// result becomes myPlayer.diamon. The fish map component is destroyed after 2 s and rebuilt by
    /// PaserDataMatchStart. After 1 s, unused assets are unloaded and a GC is forced.
    /// </summary>
    private IEnumerator PasterDataMatchEnd(IDictionary response)
    {
        IList listPlayers = (IList)response["d"];
        int time = Int16.Parse(response["e"].ToString());
        MatchDetailUI.SetActive(true);
        MatchDetailUI.GetComponent<DialogManager>().showDialog(true);
        MatchDetailUI.GetComponent<ArenaMatchDetailController>()._listEndPlayer.Clear();
        for (int i = 0; i < listPlayers.Count; i++)
        {
            IDictionary playerData = (IDictionary)listPlayers[i];
            MatchEndPlayerModel playerModel = new MatchEndPlayerModel();
            playerModel.PasterRespone(playerData);
            playerModel.Name = getPlayerFromPos(playerModel.Pos).UserName;
            MatchDetailUI.GetComponent<ArenaMatchDetailController>()._listEndPlayer.Add(playerModel);
            if (playerModel.Pos == myPlayer.postion)
            {
                myPlayer.diamon = playerModel.Money;
            }
        }
        MatchDetailUI.GetComponent<ArenaMatchDetailController>().setMatchInfo(match);
        MatchDetailUI.GetComponent<ArenaMatchDetailController>().ShowEndMatch();
        MatchDetailUI.GetComponent<ArenaMatchDetailController>().CounterToGameStart(time);
        fishMap.resetMapArena();
        Destroy(fishMap, 2f);
        ListPointUI.SetActive(false);
        for (int i = 0; i < listPlayer.Count; i++)
        {
            listPlayer[i].watch = false;
            listPlayer[i].point = 0;
        }

        ListPointUI.GetComponent<ArenaTablePointManager>().resetNextMap();
        yield return new WaitForSeconds(1f);
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    /// <summary>
    /// Drops everything until isStartReady is set and lets the base handle the response first. A
    /// response without field "1" or with result 0 stops here, and result 2 goes to OutOfCash.
    /// Other responses dispatch on the id in field "0". Handlers that touch scene objects are
    /// queued through UnityMainThreadDispatcher; cases 5 and 10 do their work on the calling
    /// thread.
    /// </summary>
    public override void pasterDataResponse(IDictionary response)
    {
        if (!isStartReady)
        {
            return;
        }

        base.pasterDataResponse(response);

        if (response["1"] == null)
            return;
        string mid = response["0"].ToString();
        int res = Convert.ToInt16(response["1"].ToString());
        if (res == 0)
        {
            return;
        }
        else if (res == 2)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(() =>
            {
                StartCoroutine(OutOfCash(response));
            });
            return;
        }
        // short.Parse throws if the id is not numeric or is outside −32768..32767.
        short Mid = short.Parse(mid);
        switch (Mid)
        {
            case 1:
                {
                    FireModel fire = new FireModel();
                    fire.PasterRespone(response);
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        StartCoroutine(PlayerFire(fire));
                    });
                    break;
                }
            case 2:
                {
                    {
                        UnityMainThreadDispatcher.Instance().Enqueue(() =>
                        {
                            StartCoroutine(PasterDataFishShot(response));
                        });
                    }
                    break;
                }
            case 87:
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        StartCoroutine(PaserDataMatchJoined(response));
                    });
                    break;
                }
            case 16:
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        StartCoroutine(PaserDataMatchStart(response));
                    });
                    break;
                }
            case 3:
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        StartCoroutine(PaserDataChangeGun(response));
                    });
                    break;
                }
            case 5:
                {
                    string map_id = response["a"].ToString();
                    fishMap.updateMap(map_id);
                    break;
                }
            case 6:
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        StartCoroutine(PaserDataServerTime(response));
                    });
                    break;
                }
            case 7:
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        StartCoroutine(PaserDataUserKickOut(response));
                    });
                    break;
                }
            case 89:
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        StartCoroutine(PaserDataMatchCancel(response));
                    });
                    break;
                }
            case 94:
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        StartCoroutine(PaserDataGetUserInfo(response));
                    });
                    break;
                }
            case 8:
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        StartCoroutine(PaserDataLevelUp(response));
                    });
                    break;
                }

            case 86:
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        StartCoroutine(PaserDataChat(response));
                    });
                    break;
                }
            case 10:
                {
                    // The new user is built and added to listPlayer here, before the queued UI
                    // step runs; a user id already present is ignored.
                    User joinPlayer = new User();
                    joinPlayer.userId = Convert.ToInt32(response["3"].ToString());
                    if (getPlayerFromID(joinPlayer.userId) != null)
                    {
                        break;
                    }
                    joinPlayer.level = Convert.ToInt16(response["a"].ToString());
                    joinPlayer.Avatar = response["b"].ToString();
                    joinPlayer.UserName = response["4"].ToString();
                    joinPlayer.postion = Convert.ToInt16(response["c"].ToString());
                    joinPlayer.gunID = Convert.ToInt16(response["d"].ToString());
                    joinPlayer.Money = Double.Parse(response["6"].ToString());
                    joinPlayer.watch = false;
                    listPlayer.Add(joinPlayer);
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        StartCoroutine(PasterDataPlayerInfo(joinPlayer));
                    });
                    break;
                }
            case 20:
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        StartCoroutine(PasterDataStartCounter(response));
                    });
                    break;
                }
            case 22:
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        StartCoroutine(PasterDataMatchEnd(response));
                    });
                    break;
                }
            case 23: //ket thuc chuc may man
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        StartCoroutine(HideMatchDetail());
                    });
                    break;
                }
            default:
                break;
        }
    }

    /// <summary>
    /// Message 23: after 3 s closes any open start popup and match detail and shows the waiting
    /// notice.
    /// </summary>
    private IEnumerator HideMatchDetail()
    {
        yield return new WaitForSeconds(3f);
        if (PopupMatchStart.activeSelf)
        {
            PopupMatchStart.GetComponent<DialogManager>().showDialog(false);
        }
        if (MatchDetailUI.activeSelf)
        {
            MatchDetailUI.GetComponent<DialogManager>().showDialog(false);
        }
        ShowNotification("Chờ người chơi khác vào bàn.");
    }

    public void RefreshDialog()
    {
        DialogRefresh.SetActive(true);
        DialogRefresh.GetComponent<DialogManager>().showDialog(true);
    }
    /// <summary>
    /// A true argument sends the rejoin request for the current match; either way the refresh
    /// dialog closes.
    /// </summary>
    public void RefresAction(bool refresh)
    {
        if (refresh)
        {
            sendDataToSever(RequestDataModel.RejoinArenaMatch(match.matchID));
        }
        DialogRefresh.GetComponent<DialogManager>().showDialog(false);
    }

    public void ChatMsgAction(Text txtChat)
    {
        if (txtChat.text.Length > 0)
        {
            sendDataToSever(RequestDataModel.userChat(txtChat.text));
        }
    }

    /// <summary>
    /// Accepts 1–100 characters; longer text only shows a notice and is kept in the field. Accepted
    /// text triggers the chat panel's Toggle animation, is sent, and the field is cleared.
    /// </summary>
    public void SendChatText(InputField txtChat)
    {
        if (txtChat.text.Length > 0)
        {
            if (txtChat.text.Length > 100)
            {
                showNotificationmsg("Text chat quá dài, text chat phải dưới 100 ký tự");
            }
            else
            {
                if (DialogChat != null && DialogChat.GetComponent<Animator>() != null)
                {
                    DialogChat.GetComponent<Animator>().SetTrigger("Toggle");
                }
                    sendDataToSever(RequestDataModel.userChat(txtChat.text));
                    txtChat.text = string.Empty;
            }
        }
    }
}
