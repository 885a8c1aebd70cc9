/*
 * A base Unity controller that scene controllers extend to share one server connection, the
 * player, the app config and common popups. Start hooks the UDP singleton to this controller,
 * creates the static shared state once per run, and may request the shop list over HTTP. Replies
 * from the HTTP path and any other producer are queued in GlobalData.ListRespone. Update drains
 * that queue each frame into pasterDataResponse on topController, which switches on the command
 * code in key "0". Unity work inside handlers goes through UnityMainThreadDispatcher, sometimes
 * after parsing on a background task. The static fields outlive scenes, so the newest controller's
 * Start takes over topController.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AssemblyCSharp;
using BeardedManStudios.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Subclasses override Start, Update, pasterDataResponse and the empty virtual hooks, and should
/// call the base versions to keep the socket binding and the response dispatch.
/// </summary>
public class BaseGameController : MonoBehaviour {

    /// <summary>
    /// Start sets this, and Update sends every queued response to it, not to the instance running
    /// Update, so the last controller started receives all replies.
    /// </summary>
    [SerializeField]
    public static BaseGameController topController;

    /// <summary>
    /// Holds the shared UDP singleton; every instance gets the same connection.
    /// </summary>
    protected UDPConnection gameSocket;

    [SerializeField]
    public static User myPlayer;

    [SerializeField]
    public static AppConfig appConfig;
    /// <summary>
    /// When true, sendDataToSever drops requests and the shop list is never fetched.
    /// </summary>
    public static bool _playOffline = false;

    [SerializeField]
    public static MissionManager missionManager;

    /// <summary>
    /// Added in Start when not assigned; pasterDataResponse sets its timeRemaining back to 15 on
    /// every response, whatever the command.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    protected SysazaTimer pingServer;

    /// <summary>
    /// Built once by MoneyPopupAction and kept across scene loads; replies 97 and 96 refresh it
    /// only while it is active.
    /// </summary>
    [SerializeField]
    public static GameObject popUpMoney;

    [SerializeField]
    public GameObject AssetBundle;

    /// <summary>
    /// Filled by reply 97; an empty IAPCharge is the test Start and MoneyPopupAction use to decide
    /// that the shop list still has to be fetched.
    /// </summary>
    [SerializeField]
    public static List<MoneyModel> SMSCharge = new List<MoneyModel>();
    [SerializeField]
    public static List<MoneyModel> CARDCharge = new List<MoneyModel>();
    [SerializeField]
    public static List<MoneyModel> IAPCharge = new List<MoneyModel>();

    /// <summary>
    /// One error popup reused by every failed HTTP request instead of stacking new ones.
    /// </summary>
    private GameObject NotificationMsgErr;
    /// <summary>
    /// At most one loading popup exists; showProgressLoading reuses it, and hideProgressLoading,
    /// hidePopupLoading, showErrorRespone and the 15-second timeout close it.
    /// </summary>
    private GameObject popupLoading;
    /// <summary>
    /// The pending 15-second auto-hide coroutine, kept so a new showProgressLoading can restart it.
    /// </summary>
    private Coroutine autoHideLoading;


    /// <summary>
    /// When another part of the game sets this to a held-back load, replies 90, 88 and 9 finish it
    /// by allowing activation instead of loading GamePlay again.
    /// </summary>
    public AsyncOperation _loadSceneAsync;

    public static GameObject MusicBg;

    // the prefabs, also as a member: GameLayerController calls this.BulletInstance.GetBullet
    protected BulletInstance BulletInstance { get { return BulletInstance.Instance; } }

    /// <summary>
    /// Shown only when the config's cashOut flag is set.
    /// </summary>
    [SerializeField]
    private GameObject miniGame;


    /// <summary>
    /// Order matters: the socket is bound and topController set first, and appConfig must exist
    /// before its devicetoken and welcomeText are read further down.
    /// </summary>
    protected virtual void Start() {
        Application.runInBackground = true;
        gameSocket = UDPConnection.getInstance();
        gameSocket.setGameController(this);
        topController = this;

        // Prepares the prefab holder that the notification and money popups are instantiated from.
        BulletInstance.InitInstance();

        gameObject.AddComponent<PingToServer>();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        missionManager = MissionManager.GetInstance();

        MPHelper.getGameScale();

        // Static, so the config is created and loaded only by the first controller; later scenes
        // reuse it.
        if (appConfig == null) {
            appConfig = new AppConfig();
            appConfig.GetAppConfig();
        }

        if (myPlayer == null) {
            myPlayer = new User();
        }

        if (pingServer == null) {
            pingServer = gameObject.AddComponent<SysazaTimer>();
        }

        // dang ky token IOS hien thi notifiCation tren
        // IOS
        if (appConfig.devicetoken.Length == 0 && Application.platform == RuntimePlatform.IPhonePlayer) {
            gameObject.AddComponent<NotificationIOS>();
        }

        // welcomeText is set by login reply 99; clearing it after showing keeps the next scene's
        // Start from showing it again.
        if (appConfig.welcomeText.Length > 0) {
            showNotificationmsg(appConfig.welcomeText);
            appConfig.welcomeText = string.Empty;
        }
        // Response handlers enqueue work on the dispatcher, so one is added to this object when
        // none is attached.
        var instance = gameObject.GetComponent<UnityMainThreadDispatcher>();
        if (instance == null) {
            gameObject.AddComponent<UnityMainThreadDispatcher>();
        }
        // Fetched only online, for a logged-in user (userId above 0), and while IAPCharge is
        // empty; the reply comes back through the queue as command 97.
        if (!_playOffline && myPlayer != null && myPlayer.userId > 0 && IAPCharge.Count == 0) {
            StartCoroutine(WaitForHttpRequest(RequestDataModel.GetShopList()));
        }

        if (miniGame != null) {
            miniGame.SetActive(appConfig.gameConFig.cashOut);
        }
        MatchOfflineManager.getInstance();
        Resources.UnloadUnusedAssets();
    }



    protected virtual void Update() {
        // The unlocked Count check is only a cheap skip; the real read happens under the lock.
        if (GlobalData.ListRespone.Count > 0) {


            List<IDictionary> clone;
            // The queue is copied and cleared under the lock, and handlers run on the copy after
            // the lock is released, so producers are never held up by handler work.
            lock (GlobalData.ListRespone) {
                clone = GlobalData.ListRespone.ToList();
                GlobalData.ListRespone.Clear();
            }

            // Responses are handled in arrival order, all on the main thread during Update.
            for (var i = 0; i < clone.Count; i++) {
                topController.pasterDataResponse(clone[i]);
            }
        }
    }

    public void OpenLinkJSPlugin(string link) {
    }

    // Use this for initialization
    private void Awake() {

        Application.targetFrameRate = 60;

        // Binds the socket in Awake, before Start, so the controller is registered as early as
        // possible; Start binds it again.
        UDPConnection.getInstance().setGameController(this);
        System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
    }


    /// <summary>
    /// The popup outlives the scene that created it, so each open re-points its PurchaserIAP at the
    /// current controller. If the shop list is still empty, a loading popup is shown;
    /// WaitForHttpRequest closes it when the request ends.
    /// </summary>
    public void MoneyPopupAction() {
        BulletInstance.InitInstance();
        if (popUpMoney == null) {
            popUpMoney = Instantiate(BulletInstance.GetPopUpMoney());
            popUpMoney.GetComponent<CanvasManager>().Dialog.GetComponent<MoneyLayerController>().ReloadData();
            // The SETTING tag marks the popup for code that looks it up by tag.
            popUpMoney.tag = "SETTING";
            DontDestroyOnLoad(popUpMoney);
        }
        popUpMoney.SetActive(true);
        popUpMoney.GetComponent<CanvasManager>().Dialog.GetComponent<PurchaserIAP>()._gameController = this;
        popUpMoney.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);
        if (!_playOffline && myPlayer != null && myPlayer.userId > 0 && IAPCharge.Count == 0) {
            showProgressLoading("Đang tải dữ liệu...");
            StartCoroutine(WaitForHttpRequest(RequestDataModel.GetShopList()));
        }
    }
    // CHUYEN SCENECEN



    public void goToScecen(string scene) {
        // Synchronous load; the new scene replaces the current one on the next frame.
        SceneManager.LoadScene(scene);
    }

    /// <summary>
    /// The notification is marked DontDestroyOnLoad after LoadScene is called; since LoadScene
    /// completes on the next frame, the popup survives into the Login scene.
    /// </summary>
    IEnumerator showErrorDisconnect(string msg) {
        GameObject notification = Instantiate(BulletInstance.GetNotificationOutGame());
        notification.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().setNotificationText(msg);
        goToScecen("Login");
        DontDestroyOnLoad(notification);
        yield return null;
    }

    /// <summary>
    /// Handles replies whose status in key "1" is 0: closes any loading popup and shows the server
    /// message in key "2" when there is one.
    /// </summary>
    IEnumerator showErrorRespone(IDictionary response) {
        // hien thi thong bao loi tu server tra ve
        if (popupLoading) {
            var diaLog = popupLoading.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>();
            diaLog.showDialog(false);
            // Destroy is delayed half a second, presumably so the hide started by
            // showDialog(false) can play out first; the field is cleared at once so a new loading
            // popup can be made.
            Destroy(popupLoading, 0.5f);
            popupLoading = null;
        }
        // A missing key reads as null through the non-generic IDictionary indexer, so this check
        // covers both an absent and a null message.
        if (response["2"] != null) {
            showNotificationmsg(response["2"].ToString());
        }
        yield return null;
    }

    IEnumerator hidePopupLoading() {
        if (popupLoading) {
            var diaLog = popupLoading.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>();
            diaLog.showDialog(false);
            Destroy(popupLoading, 0.5f);
            popupLoading = null;
        }
        yield return null;
    }

    /// <summary>
    /// Key "c" is the server day and key "d" the Facebook flag, where any value above 0 means
    /// synced. If the day differs from appConfig.serverDay, mission save data is reset and the new
    /// day stored. For example, saved day 5 and reply day 6 reset and save 6, while a reply of 5
    /// only saves the player model. A missing "c" or "d" throws before any state changes.
    /// </summary>
    IEnumerator PasterDataLogin(IDictionary response) {
        int loginDay = System.Int32.Parse(response["c"].ToString());
        Debug.Log("loginDay: " + loginDay + "save day: " + appConfig.serverDay);

        // fb
        var factFB = System.Int32.Parse(response["d"].ToString());
        if (factFB > 0) {
            MissionManager.GetInstance().playerData.SyncFb = true;
        } else {
            MissionManager.GetInstance().playerData.SyncFb = false;
        }
        



        if (loginDay != appConfig.serverDay) {
            MissionManager.GetInstance().resetPlayerSaveData();
            appConfig.serverDay = loginDay;
            appConfig.SaveAppConfig();
        }
        MissionManager.GetInstance().savePlayerSaveModel();
        yield return null;
    }

    public IEnumerator LoadSceneGame(string scene) {
        SceneManager.LoadScene(scene);
        yield return null;
    }

    /// <summary>
    /// Key "6" sets money and key "5" sets diamonds, but only the money label on the Player-tagged
    /// object is refreshed. The message in "2" is read without a null check.
    /// </summary>
    IEnumerator UpdatePlayerMoney(IDictionary response) {

        // hien thi notifigaction
        showNotificationmsg(response["2"].ToString());

        if (response["6"] != null) {
            var money = double.Parse(response["6"].ToString());
            myPlayer.Money = money;
        }

        if (response["5"] != null) {
            var diamon = double.Parse(response["5"].ToString());
            myPlayer.diamon = diamon;
        }

        var user = GameObject.FindGameObjectWithTag("Player");

        if (user != null) {
            var homePlayer = user.GetComponent<HomePlayerController>();
            homePlayer.Money.GetComponent<Text>().text = MPHelper.FormatMoney(myPlayer.Money);
        }

        yield return null;
    }

    /// <summary>
    /// Steps run in a fixed order: restart the ping timer, handle disconnect code 100 before the
    /// status check, stop on status 0, hide the loading popup, then switch on the code. Keys "0"
    /// and "1" must hold numbers, or int.Parse and Convert throw before any handler runs.
    /// </summary>
    public virtual void pasterDataResponse(IDictionary response)
    {
        var destinationCMD = response["0"].ToString();
        pingServer.timeRemaining = 15;
        if (int.Parse(destinationCMD) == 100)
        {
            // The socket is closed on the calling thread at once, and the message is copied out
            // first so the queued lambda does not touch the response again.
            UDPConnection.getInstance().disconnectServer();
            var msg = response["2"].ToString();
            UnityMainThreadDispatcher.Instance().Enqueue(() => StartCoroutine(showErrorDisconnect(msg)));
            return;
        }
        var status = System.Convert.ToInt32(response["1"].ToString());
        if (status == 0)
        {
            UnityMainThreadDispatcher.Instance().Enqueue(() => StartCoroutine(showErrorRespone(response)));
            return;
        }
        // an popup loading
        if (int.Parse(destinationCMD) != 1120)
        {
            // A successful reply closes the loading popup for every command except 1120.
            UnityMainThreadDispatcher.Instance().Enqueue(() => StartCoroutine(hidePopupLoading()));
        }
        switch (int.Parse(destinationCMD))
        {
            // Login bonus: key "5" is the new money total, and the home screen refreshes if a
            // Player-tagged object exists.
            case 63:
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        // cap nhat tien thuong dang nhap
                        myPlayer.Money = double.Parse(response["5"].ToString());
                        showNotificationmsg(response["2"].ToString());
                        var user = GameObject.FindGameObjectWithTag("Player");
                        if (user != null) user.GetComponent<HomePlayerController>().updateData(myPlayer);
                    });
                    break;
                }
            // Login reply. The player is parsed on the calling thread, while saving and the
            // offline-match resend wait for the main thread. The welcome text in "2" is kept so
            // the next Start shows it.
            case 99:
                {
                    myPlayer.PasterRespone(response);

                    if (response["2"] != null) {
                        appConfig.welcomeText = response["2"].ToString();
                    }
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        StartCoroutine(PasterDataLogin(response));
                        appConfig.SavePlayerOfflineData(myPlayer); // luu phien nhan thuong offline
                        // offline play not yet sent (StartMoney is -1 once reply 76 has it)
                        var offlineMatch = appConfig.getMatchOfflineData();
                        // For example, StartMoney 0 sends the saved offline match to the server,
                        // while the -1 that reply 76 writes skips it.
                        if (offlineMatch.StartMoney >= 0) {
                            sendDataToSever(RequestDataModel.SyncOfflineMatch(offlineMatch));
                        }
                    });
                    break;
                }
            // Applies the server config, then switches on the AssetBundle object, which depends on
            // that config being in place.
            case 98:
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        appConfig.PasterDataConfig(response);
                        AssetBundle.SetActive(true);
                    });
                    break;
                }
            case 69:
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        ShowPopupMsgDetail(response);
                    });
                    break;
                }
            // The new-game model is parsed on a background task and published in GlobalData before
            // the scene switch is queued, so GamePlay finds it ready.
            case 90:
                {
                    Task.Run(() => {
                        var newGame = new NewGameModel();
                        newGame.PasterRespone(response);
                        GlobalData.newGame = newGame;
                        UnityMainThreadDispatcher.Instance()
                            .Enqueue(() => {
                                if (_loadSceneAsync != null) {
                                    _loadSceneAsync.allowSceneActivation = true;
                                } else {
                                    StartCoroutine(LoadSceneGame("GamePlay"));
                                }
                            });
                    });
                    
                    break;
                }
            // Codes 88 and 9 take the same join path into the GamePlay scene.
            case 88:
            case 9:
                {
                    Task.Run(() =>
                    {
                        var joinGame = new JoinGameModel();
                        joinGame.PasterRespone(response);
                        GlobalData.joinGame = joinGame;
                        UnityMainThreadDispatcher.Instance()
                            .Enqueue(() => {
                                if (_loadSceneAsync != null) {
                                    _loadSceneAsync.allowSceneActivation = true;
                                } else {
                                    StartCoroutine(LoadSceneGame("GamePlay"));
                                }
                            });
                    });


                    break;
                }
            // The arena join is parsed on the calling thread and always loads ArenaGamePlayScene
            // synchronously, whatever _loadSceneAsync holds.
            case 21:
                {
                    var joinGame = new JoinGameArenaModel();
                    joinGame.PasterRespone(response);
                    GlobalData.joinGameArena = joinGame;
                    UnityMainThreadDispatcher.Instance()
                            .Enqueue(() => StartCoroutine(LoadSceneGame("ArenaGamePlayScene")));
                    break;
                }
            // Shop list. The three lists are cleared first so a reload replaces the old entries
            // instead of appending. If "j" is missing, the handler returns with the lists empty
            // and the popup not refreshed, so the next Start or money-popup open fetches again.
            case 97:
                {
                    SMSCharge.Clear();
                    CARDCharge.Clear();
                    IAPCharge.Clear();
                    if (response["2"] != null) {
                        appConfig.SafeText = response["2"].ToString();
                    }

                    if (response["j"] == null) {
                        return;
                    }
                    if (response["l"] != null) {
                        appConfig.CardExchangeText = response["l"].ToString();
                    }

                    // "j" holds groups; each group has a type in "b" and its rows in "j". Type 1
                    // is SMS, 2 card and 3 IAP; rows of type 4 or any other type are parsed but
                    // dropped.
                    var data = (IList)response["j"];
                    foreach (IDictionary item in data) {
                        var type = System.Convert.ToInt32(item["b"].ToString());
                        var list = (IList)item["j"];

                        foreach (IDictionary row in list) {
                            var itemCharge = new MoneyModel();
                            itemCharge.PasterRespone(row);

                            itemCharge.type = type;
                            switch (type) {
                                case 1:
                                    // SMS rows need an "i" object with "h", "k" and "g", or this
                                    // throws partway through and leaves the lists half filled.
                                    var dict = (IDictionary)row["i"];
                                    itemCharge.smsModel.syntax1 = dict["h"].ToString();
                                    itemCharge.smsModel.syntax2 = dict["k"].ToString();
                                    itemCharge.smsModel.number = dict["g"].ToString();

                                    SMSCharge.Add(itemCharge);
                                    break;
                                case 2:
                                    

                                    CARDCharge.Add(itemCharge);

                                    break;
                                case 3:
                                    IAPCharge.Add(itemCharge);
                                    break;
                                case 4:
                                    break;
                            }

                            // Sorting runs after every row and orders each list by money, lowest
                            // first. For example, IAP rows of 50000 then 10000 end up as [10000,
                            // 50000]. Each sort assigns a new list to the static field.
                            CARDCharge = CARDCharge.OrderBy(go => go.money).ToList();
                            IAPCharge = IAPCharge.OrderBy(go => go.money).ToList();
                            SMSCharge = SMSCharge.OrderBy(go => go.money).ToList();

                        }
                    }

                    // Reloads the money popup only if it is open; otherwise it picks up the new
                    // lists when next opened.
                    if (popUpMoney !=  null && popUpMoney.activeSelf) {
                        popUpMoney.GetComponent<CanvasManager>().Dialog.GetComponent<MoneyLayerController>().ReloadData();
                    }
                    MPHelper.DebugLog("SMS: " + SMSCharge.Count + " Card: " + CARDCharge.Count + " IAP: " + IAPCharge.Count);
                    break;
                }
            case 100:
                {
                    UnityMainThreadDispatcher.Instance()
                        .Enqueue(() => {
                            StartCoroutine(showErrorDisconnect(response["2"].ToString()));
                        });
                    break;
                }
            // Same message and move to Login as code 100, but this path does not close the socket
            // itself.
            case 101:
                {
                    UnityMainThreadDispatcher.Instance()
                        .Enqueue(() => {
                            StartCoroutine(showErrorDisconnect(response["2"].ToString()));
                        });
                    break;
                }
            // Code 2101 needs nothing beyond the loading popup already being hidden.
            case 2101:
                {
                    break;
                }
            case 82:
                {
                    UnityMainThreadDispatcher.Instance()
                        .Enqueue(() => {
                            StartCoroutine(UpdatePlayerMoney(response));
                        });
                    break;
                }
            // Reply after a card top-up: diamonds from "5" when present, both home labels
            // refreshed, and the card view of an open money popup reset. The message in "2" is
            // read without a null check.
            case 96:
                {
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        // hien thi notifigaction
                        showNotificationmsg(response["2"].ToString());
                        if (response["5"] != null) {
                            var diamon = double.Parse(response["5"].ToString());
                            myPlayer.diamon = diamon;
                        }
                        var user = GameObject.FindGameObjectWithTag("Player");

                        if (user != null) {
                            var homePlayer = user.GetComponent<HomePlayerController>();
                            homePlayer.Money.GetComponent<Text>().text = MPHelper.FormatMoney(myPlayer.Money);
                            homePlayer.LblDiamon.GetComponent<Text>().text = MPHelper.FormatMoney(myPlayer.diamon);
                        }

                        if (popUpMoney != null && popUpMoney.activeSelf) {
                            popUpMoney.GetComponent<CanvasManager>().Dialog.GetComponent<MoneyLayerController>().ResetCardView();
                        }
                    });
                    break;
                }
            // The server accepted the offline match. Key "5" is the money and "a" the diamonds.
            // Setting StartMoney and LastMoney to -1 marks nothing as pending, so login reply 99
            // will not resend it. The totals are zeroed and HashKeySync gets a fresh 5-character
            // value for the next offline session.
            case 76:
                {
                    Task.Run(() =>
                    {
                        var money = double.Parse(response["5"].ToString());
                        var diamon = double.Parse(response["a"].ToString());
                        myPlayer.Money = money;
                        myPlayer.diamon = diamon;

                        UnityMainThreadDispatcher.Instance().Enqueue(() =>
                        {

                            var offlineMatch = appConfig.getMatchOfflineData();
                            offlineMatch.StartMoney = -1;
                            offlineMatch.LastMoney = -1;
                            offlineMatch.TotalMoney = 0;
                            offlineMatch.TotalBoss = 0;
                            offlineMatch.FireMoney = 0;
                            offlineMatch.HashKeySync = MPHelper.RandomString(5);
                            appConfig.SaveMatchOfflineData(offlineMatch);
                            appConfig.SavePlayerOfflineData(myPlayer); // offline play goes on from the money the server took
                            var user = GameObject.FindGameObjectWithTag("Player");
                            if (user != null) {
                                var homePlayer = user.GetComponent<HomePlayerController>();
                                homePlayer.updateData(myPlayer);
                            }
                        });
                    }); 
                    
                    break;
                }
            // Same balance keys as 76 ("5" money, "a" diamonds), but the offline record is left
            // alone; the message is shown only when "2" is present.
            case 75:
                {

                    Task.Run(() =>
                    {
                        var money = double.Parse(response["5"].ToString());
                        var diamon = double.Parse(response["a"].ToString());
                        myPlayer.Money = money;
                        myPlayer.diamon = diamon;
                        UnityMainThreadDispatcher.Instance().Enqueue(() =>
                        {
                            var user = GameObject.FindGameObjectWithTag("Player");
                            if (user != null) {
                                var homePlayer = user.GetComponent<HomePlayerController>();
                                homePlayer.updateData(myPlayer);
                            }

                            if (response["2"] != null) {
                                showNotificationmsg(response["2"].ToString());
                            }
                        });
                    });
                    break;
                }
            // Key "5" is the new diamond balance and "6" the amount added; both are parsed as
            // long, and a non-integer value throws on the background task. The money label is
            // redrawn from the unchanged Money value.
            case 68:
                {
                    Task.Run(() => {
                        var diamon = long.Parse(response["5"].ToString());
                        var MoneyAdd = long.Parse(response["6"].ToString());

                        myPlayer.diamon = diamon;
                        UnityMainThreadDispatcher.Instance().Enqueue(() =>
                        {
                            //  cap nhat tien user
                            var user = GameObject.FindGameObjectWithTag("Player");
                            if (user != null) {
                                var homePlayer = user.GetComponent<HomePlayerController>();
                                homePlayer.Money.GetComponent<Text>().text = MPHelper.FormatMoney(myPlayer.Money);
                                homePlayer.LblDiamon.GetComponent<Text>().text = MPHelper.FormatMoney(myPlayer.diamon);
                            }

                            showNotificationmsg("Bạn đã nhận được " + MPHelper.FormatMoney(MoneyAdd) + " " + appConfig.gameConFig.MAIN_CURRENCY + ". Số dư hiện tại là " + MPHelper.FormatMoney(diamon) + " " + appConfig.gameConFig.MAIN_CURRENCY);
                        });
                    }); 
                    break;
                }
        }
    }

    public void closePopUpTimeOut() {
        goToScecen("Login");
    }

    /// <summary>
    /// In offline mode requests are dropped without notice. With no network, the request is not
    /// sent now; a notification is shown and the request is sent when its close button is clicked,
    /// without checking the network again.
    /// </summary>
    public void sendDataToSever(JSONObject dataString) {

        if (_playOffline) return;

        if (Application.internetReachability == NetworkReachability.NotReachable) {
            var msg = "Không thể kết nối tới máy chủ. Vui lòng kiểm tra lại kết nối internet.";
            var obj = Instantiate(BulletInstance.GetNotificationOutGame());
            obj.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().setNotificationText(msg);
            obj.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);
            obj.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().btnClose.onClick.AddListener(() => {
                UDPConnection.getInstance().sendRequest(dataString);
            });
            return;
        }
        UDPConnection.getInstance().sendRequest(dataString);
    }

    /// <summary>
    /// Each call creates a new popup. InitInstance runs first so this works even when called before
    /// Start.
    /// </summary>
    public void showNotificationmsg(string msg) {
        BulletInstance.InitInstance();
        var notification = Instantiate(BulletInstance.GetNotificationOutGame());
        notification.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().setNotificationText(msg);
        notification.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);
    }


    

    /// <summary>
    /// The 15-second auto-hide restarts on every call. If a popup is already up, only its text
    /// changes. For example, two calls in a row leave one popup showing the second text, and it
    /// times out 15 seconds after the second call.
    /// </summary>
    public void showProgressLoading(string msg) {
        if (autoHideLoading != null) {
            StopCoroutine(autoHideLoading);
        }
        autoHideLoading = StartCoroutine(autoHideProgressLoading());
        if (popupLoading != null) {
            popupLoading.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().contentText.text = msg;
            return;
        }
        
        popupLoading = Instantiate((GameObject)Resources.Load("UI/PopUpLoading"));
        var diaLog = popupLoading.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>();
        diaLog.showDialog(true);
        diaLog.contentText.text = msg;
    }

    /// <summary>
    /// Stops the pending timeout first so it cannot later close a popup opened after this one.
    /// </summary>
    public void hideProgressLoading() {
        if (autoHideLoading != null) {
            StopCoroutine(autoHideLoading);
            autoHideLoading = null;
        }
        if (popupLoading) {
            var diaLog = popupLoading.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>();
            diaLog.showDialog(false);
            Destroy(popupLoading, 0.5f);
            popupLoading = null;
        }
    }

    /// <summary>
    /// Fallback that closes the loading popup if no reply or hide call arrives within 15 seconds.
    /// </summary>
    IEnumerator autoHideProgressLoading() {
        yield return new WaitForSeconds(15f);
        if (popupLoading) {
            var diaLog = popupLoading.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>();
            diaLog.showDialog(false);
            Destroy(popupLoading, 0.5f);
            popupLoading = null;
        }
    }

    public void ProfileAction() {
        goToScecen("MyProfileScene");
    }

    /// <summary>
    /// The popup text is set before parsing, so a level string that does not fit a short throws and
    /// leaves the popup shown with myPlayer.level unchanged.
    /// </summary>
    public void showLevelUp(string level) {
        var obj = Instantiate((GameObject)Resources.Load("UI/LevelUp"));

        var diaLog = obj.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>();
        diaLog.contentText.text = level;
        myPlayer.level = short.Parse(level);
    }

    /// <summary>
    /// Shakes the main camera for 0.75 s with random x and y offsets of up to 0.3, then puts it
    /// back. Only x and y change; z stays fixed.
    /// </summary>
    public IEnumerator Shake() {
        float elapsed = 0.0f;
        float duration = 0.75f;
        float magnitude = 0.3f;
        var originalCamPos = Camera.main.transform.position;

        while (elapsed < duration) {
            elapsed += Time.deltaTime;

            float percentComplete = elapsed / duration;
            // The damper stays at 1 for the first 75% of the time, then falls linearly to 0. For
            // example, at 87.5% it gives 4*0.875-3 = 0.5, so 1-0.5 = 0.5 and offsets stay within
            // ±0.15.
            float damper = 1.0f - Mathf.Clamp(4.0f * percentComplete - 3.0f, 0.0f, 1.0f);

            // map value to [-1, 1]
            float x = Random.value * 2.0f - 1.0f;
            float y = Random.value * 2.0f - 1.0f;
            x *= magnitude * damper;
            y *= magnitude * damper;

            Camera.main.transform.position = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);

            yield return null;
        }

        // Restores the exact starting position, since the last random offset is not zero.
        Camera.main.transform.position = originalCamPos;
    }

    public virtual void changeBackground() {
    }

    public virtual void TouchOnScreen(Vector3 position) {
    }



    /// <summary>
    /// Closes the socket on quit.
    /// </summary>
    private void OnApplicationQuit() {
        UDPConnection.getInstance().disconnectServer();
        Debug.Log("Application ending after " + Time.time + " seconds");
    }

    /// <summary>
    /// Reads named keys rather than the numeric ones: "code" 1 means success, "msg" is shown in
    /// every case, and "money" replaces the diamond balance (not Money) with only the diamond label
    /// refreshed.
    /// </summary>
    private IEnumerator UpdateMoneyIap(IDictionary respone) {
        var code = short.Parse(respone["code"].ToString());
        if (code == 1) {
            var msg = respone["msg"].ToString();
            showNotificationmsg(msg);

            // update sau khi nap tien
            // update tien
            if (respone["money"] != null) {
                var money = long.Parse(respone["money"].ToString());
                myPlayer.diamon = money;
                var user = GameObject.FindGameObjectWithTag("Player");

                if (user != null) {
                    var homePlayer = user.GetComponent<HomePlayerController>();
                    homePlayer.LblDiamon.GetComponent<Text>().text = MPHelper.FormatMoney(myPlayer.diamon);
                }
            }
        } else {
            var msg = respone["msg"].ToString();
            showNotificationmsg(msg);
        }
        yield return null;
    }

    /// <summary>
    /// Can be called from any thread; the whole update is queued onto the main thread.
    /// </summary>
    public void PasterDataIapMoney(IDictionary respone) {
        UnityMainThreadDispatcher.Instance().Enqueue(() => StartCoroutine(UpdateMoneyIap(respone)));
    }

    /// <summary>
    /// Opens a new send-message popup bound to the given friend.
    /// </summary>
    public void ShowPopupSendMSg(FriendModel _friend) {
        GameObject msg = (GameObject)Instantiate(Resources.Load("Prefab/PopupSendMsg"));
        var dialog = msg.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>();
        dialog.showDialog(true);
        var onSendMsg =
            msg.GetComponent<CanvasManager>().Dialog.GetComponent<SendMsgController>();
        onSendMsg.setPlayerData(_friend);
    }


    /// <summary>
    /// Hook for reply 69; the base version does nothing, so only subclasses show the detail.
    /// </summary>
    public virtual void ShowPopupMsgDetail(IDictionary response) {
        
    }

    public virtual void ShowPopupMsgDetail(MsgModel _msgModel, int action, GameObject cellSelect) {

    }

	 // hien thi popup mien phi nhan vang
    public void ShowPopupFreeGold() {
        // Creates a new popup on each call and shows it.
        GameObject free = (GameObject)Instantiate(Resources.Load("Prefab/PopupFreeGold"));
        var dialog = free.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>();
        dialog.showDialog(true);
    }

    /// <summary>
    /// Sends the form as a GET query to the server's webhandler path and polls each frame until the
    /// request finishes or reports an error. The loading popup closes either way.
    /// </summary>
    public IEnumerator WaitForHttpRequest(JSONObject form) {
        var _request = RequestDataModel.GetStringHttpRequest(form);
        MPHelper.DebugLog("Http request: " + _request);
        var postRequest = new WWW("http://" + AppConfig.ServerAddress + "/webhandler?" + _request);
        while (!postRequest.isDone && postRequest.error == null) {
            yield return null;
        }

        hideProgressLoading();
        if (postRequest.error == null) {
            MPHelper.DebugLog("WWW Ok!: " + postRequest.text);
            // The parsed reply joins the shared queue under the same lock Update uses, so it is
            // handled like any other response; for example, the shop list arrives as command 97.
            var resData = (IDictionary) MiniJSON.Json.Deserialize(postRequest.text);
            lock (GlobalData.ListRespone) {
                GlobalData.ListRespone.Enqueue(resData);
            }
        } else {
            // On failure, one reused popup reports either no internet or a server error, is kept
            // across scene loads, and the game returns to the Login scene.
            UnityMainThreadDispatcher.Instance().Enqueue(() => {
                if (NotificationMsgErr == null) {
                    NotificationMsgErr = Instantiate(BulletInstance.GetNotificationOutGame());
                }
                var isConnect = SYSAZAClientUtil.checkInternetAvail();
                if (!isConnect) {
                    NotificationMsgErr.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().setNotificationText("Không có internet");
                } else {
                    NotificationMsgErr.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().setNotificationText("kết nối server lỗi");
                }

                NotificationMsgErr.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);
                DontDestroyOnLoad(NotificationMsgErr);

                goToScecen("Login");
            });
        }
    }
}
