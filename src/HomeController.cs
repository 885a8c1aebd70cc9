/*
 * Runs the home screen: Start rejoins a pending arena match or shows news on first run, fills the
 * player panel, shows or hides buttons from the game config flags and keeps one background music
 * object alive across scenes. Button handlers open popups from prefabs or scene objects, or send
 * requests. Server replies come in through pasterDataResponse, which switches on the command in
 * key "0". Most replies are queued onto the main thread dispatcher, and the handlers then update
 * myPlayer.Money, the money label, mission state or the popup fields popupChuyenGem, popupIxvetro
 * and popupNotification. Each popup field holds at most one live instance, because a new one is
 * made only after the old one is destroyed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using UIWidgetsSamples;


public class HomeController : BaseGameController
{
    [SerializeField]
    public Text Version;
    [SerializeField]
    public GameObject PopupGiftCode;
    [SerializeField]
    public GameObject PopupFishInfo;
    [SerializeField]
    public GameObject PopupMission;
    [SerializeField]
    public GameObject MSg;
    [SerializeField]
    private GameObject BtnDoiThuong;
    [SerializeField]
    private GameObject BtnFacebook;
    [SerializeField]
    private GameObject BtnDauTruong;
    [SerializeField]
    private GameObject BgMusic;
    [SerializeField]
    private GameObject BtnChuyenGem;
    [SerializeField]
    private GameObject BtnIxvetro;
    [SerializeField]
    private GameObject popupChuyenGem;
    [SerializeField]
    private GameObject popupIxvetro;
    [SerializeField]
    private GameObject btnNotification;


    /// <summary>
    /// Holds the single live notification popup, made by command 92 and updated by command 91.
    /// </summary>
    private GameObject popupNotification;
    protected override void Start()
    {
        base.Start();
        // A match ID above zero means a match is waiting to be rejoined. Clearing firstRunApp here
        // stops the news popup below from opening on top of the rejoin.
        if (myPlayer.matchID > 0)
        {
            BaseGameController.appConfig.firstRunApp = false;
            showProgressLoading("Vào bàn...");
            sendDataToSever(RequestDataModel.RejoinArenaMatch(myPlayer.matchID));

            // Reset so that the next return to Home does not rejoin the same match again.
            myPlayer.matchID = 0;
        }

        // True only until the first Home start in a run, so NotificationAction runs at most once
        // per run from here.
        if (BaseGameController.appConfig.firstRunApp)
        {
            BaseGameController.appConfig.firstRunApp = false;
            NotificationAction();
        }



        LoadConfig();
        // This only ever clears the offline flag. When there is no internet the flag keeps its
        // earlier value.
        if (SYSAZAClientUtil.checkInternetAvail())
        {
            BaseGameController._playOffline = false;
        }
        StartCoroutine(LoadDataUser());
        this.Version.text = BaseGameController.appConfig.Version;
        StartCoroutine(pingToServer());

        if (BaseGameController.missionManager == null)
        {
            BaseGameController.missionManager = MissionManager.GetInstance();
        }
        // OutMoney is a one-shot flag. It is cleared before the money popup and message are shown,
        // so they appear once.
        if (myPlayer.OutMoney) {
            myPlayer.OutMoney = false;
            MoneyPopupAction ();
            showNotificationmsg ("Số tiền hiện tại không đủ để tham gia thách đấu.");
		}
		



        // The badge update is queued on the dispatcher instead of being run inline.
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            UpdateUnReadMsg();
        });



        // The cashout flag controls several buttons together, and the arena flag controls only
        // BtnDauTruong.
        BtnDoiThuong.SetActive(appConfig.gameConFig.cashOut);
        BtnFacebook.SetActive(appConfig.gameConFig.cashOut);
        BtnDauTruong.SetActive(appConfig.gameConFig.arena);
        if (btnNotification != null)
        {
            btnNotification.SetActive(appConfig.gameConFig.cashOut);
        }

        // The first Home scene's BgMusic becomes the shared one. Each later Home load destroys its
        // own copy, so only one music object exists and keeps playing across scene changes.
        if (BaseGameController.MusicBg == null)
        {
            BaseGameController.MusicBg = BgMusic;
        }
        else
        {
            Destroy(BgMusic);
        }
        DontDestroyOnLoad(BaseGameController.MusicBg);
        // Brings the shared music object's active state in line with the BackGroundSound setting,
        // and calls SetActive only when the state differs.
        if (BaseGameController.appConfig.BackGroundSound == true)
        {

            if (!BaseGameController.MusicBg.activeSelf)
            {
                BaseGameController.MusicBg.SetActive(true);
            }
        }
        else
        {
            if (BaseGameController.MusicBg.activeSelf)
            {
                BaseGameController.MusicBg.SetActive(false);
            }
        }
        // These two buttons may be absent from the scene, so they are null-checked, unlike
        // BtnDoiThuong and BtnFacebook.
        if (BtnChuyenGem != null)
        {
            BtnChuyenGem.SetActive(appConfig.gameConFig.cashOut);
        }
        if (BtnIxvetro != null)
        {
            BtnIxvetro.SetActive(appConfig.gameConFig.cashOut);
        }



    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }
    /// <summary>
    /// Tries the Facebook app link first. If the app goes to the background (LeftApp sets leftApp)
    /// within one second, the app is taken to have opened. Otherwise it falls back to the web page.
    /// </summary>
    private IEnumerator OpenFacebookPage()
    {
        leftApp = false;
        Application.OpenURL("fb://page/" + appConfig.gameConFig.FbFanPage);
        yield return new WaitForSeconds(1);
        if (leftApp)
        {
            // Cleared so that a later press is not misread by a pause left over from this attempt.
            leftApp = false;
        }
        else
        {
            Application.OpenURL("https://www.facebook.com/" + appConfig.gameConFig.FbFanPage);
        }
    }

    /// <summary>
    /// Also set by OnApplicationPause, so any pause during the one-second wait counts as the app
    /// having opened.
    /// </summary>
    private bool leftApp = false;
    void LeftApp()
    {
        leftApp = true;
    }
    public void FanPageAction()
    {
        StartCoroutine(OpenFacebookPage());
    }
    /// <summary>
    /// When the app goes to the background, leftApp is set and a ping is sent 0.5 s later.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == true)
        {
            LeftApp();
            StartCoroutine(pingToServer());
        }
    }
    /// <summary>
    /// Every call makes a new PopupQuit instance. Its btn1 goes to the Login scene, and the popup's
    /// other buttons are not wired here.
    /// </summary>
    public void ExitApp()
    {
        GameObject popupquit = (GameObject)Resources.Load("Prefab/PopupQuit");
        GameObject item = Instantiate(popupquit);
        item.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);

        Button _btn1 = item.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().btn1;
        _btn1.onClick.AddListener(() =>
        {
            goToScecen("Login");
        });
    }
    /// <summary>
    /// The 0.5 s delay runs before the ping, so a ping started on pause is sent half a second
    /// later.
    /// </summary>
    private IEnumerator pingToServer()
    {
        yield return new WaitForSeconds(0.5f);
        sendDataToSever(RequestDataModel.PingToServer());

    }
    /// <summary>
    /// A count of zero or less hides the badge. For example, an UnreadMsg of 3 shows the badge with
    /// the text "3".
    /// </summary>
    private void UpdateUnReadMsg()
    {
        if (myPlayer.UnreadMsg <= 0)
        {
            MSg.SetActive(false);

        }
        else
        {
            MSg.SetActive(true);
            MSg.GetComponentInChildren<Text>().text = myPlayer.UnreadMsg.ToString();
        }
    }


    /// <summary>
    /// Runs 0.2 s after Start, then finds the object tagged Player and fills its name and formatted
    /// money from myPlayer.
    /// </summary>
    private IEnumerator LoadDataUser()
    {
        yield return new WaitForSeconds(0.2f);
        GameObject user = GameObject.FindGameObjectWithTag("Player");
        HomePlayerController homePlayer = user.GetComponent<HomePlayerController>();
        homePlayer.updateData(myPlayer);
        homePlayer.UserName.GetComponent<Text>().text = myPlayer.UserName;
        homePlayer.Money.GetComponent<Text>().text = MPHelper.FormatMoney(myPlayer.Money);

        // The avatar is only fetched over Wi-Fi or cable, not over a carrier network. Its height
        // is taken from the image's preferred width.
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            ListViewImagesComponent _image = user.GetComponent<ListViewImagesComponent>();
            ListViewImagesItem avatar = new ListViewImagesItem();
            avatar.Url = myPlayer.getAvatarUrl();
            avatar.Height = _image.Image.gameObject.GetComponent<LayoutElement>().preferredWidth;
            _image.SetData(avatar);

        }
    }




    void LoadConfig()
    {
        GameConfig.GetInstance().Init();
    }

    /// <summary>
    /// Shows the message in key "2" and sets the balance from key "6". The "" + concatenation turns
    /// the boxed value into a string, and Double.Parse throws if it is not a number.
    /// </summary>
    private IEnumerator PasterDataGiftCode(IDictionary response)
    {
        string msg = response["2"].ToString();
        showNotificationmsg(msg);
        myPlayer.Money = Double.Parse("" + response["6"]);
        GameObject user = GameObject.FindGameObjectWithTag("Player");
        HomePlayerController homePlayer = user.GetComponent<HomePlayerController>();
        homePlayer.Money.GetComponent<Text>().text = MPHelper.FormatMoney(myPlayer.Money);
        yield return null;
    }
    /// <summary>
    /// Same as the gift code handler, but it reads the balance from key "5" and then refreshes the
    /// Facebook mission in the mission popup.
    /// </summary>
    private IEnumerator PasterDataFacebookGift(IDictionary response)
    {
        string msg = response["2"].ToString();
        showNotificationmsg(msg);
        myPlayer.Money = Double.Parse("" + response["5"]);
        GameObject user = GameObject.FindGameObjectWithTag("Player");
        HomePlayerController homePlayer = user.GetComponent<HomePlayerController>();
        homePlayer.Money.GetComponent<Text>().text = MPHelper.FormatMoney(myPlayer.Money);
        PopupMission.GetComponent<CanvasManager>().Dialog.GetComponent<MissionController>().UpdateFbMission();
        yield return null;
    }
    /// <summary>
    /// Its body is the same as PasterDataFacebookGift: message from key "2", balance from key "5",
    /// then the Facebook mission is refreshed.
    /// </summary>
    private IEnumerator PasterDataSyncFacebook(IDictionary response)
    {
        string msg = response["2"].ToString();
        showNotificationmsg(msg);
        myPlayer.Money = Double.Parse("" + response["5"]);
        GameObject user = GameObject.FindGameObjectWithTag("Player");
        HomePlayerController homePlayer = user.GetComponent<HomePlayerController>();
        homePlayer.Money.GetComponent<Text>().text = MPHelper.FormatMoney(myPlayer.Money);
        PopupMission.GetComponent<CanvasManager>().Dialog.GetComponent<MissionController>().UpdateFbMission();
        yield return null;
    }
    /// <summary>
    /// Reads nothing from the response. It only redraws the money label from the myPlayer.Money
    /// value already held.
    /// </summary>
    private IEnumerator PasterDataFreeCoins(IDictionary response)
    {
        GameObject user = GameObject.FindGameObjectWithTag("Player");
        HomePlayerController homePlayer = user.GetComponent<HomePlayerController>();
        homePlayer.Money.GetComponent<Text>().text = MPHelper.FormatMoney(myPlayer.Money);
        yield return null;
    }

    /// <summary>
    /// The base handler runs first. The reply is then dropped if key "1" is null or its code is 0,
    /// so the cases below only see non-zero codes. Parsing "0" or "1" throws if they are not
    /// numbers.
    /// </summary>
    public override void pasterDataResponse(IDictionary response)
    {
        base.pasterDataResponse(response);
        if (response["1"] == null)
        {
            return;
        }
        string cmd = response["0"].ToString();
        int code = Convert.ToInt32(response["1"].ToString());
        if (code == 0)
        {
            return;
        }
        switch (int.Parse(cmd))
        {
            
            // Cases 13 to 37 hand the response to the main thread dispatcher before touching Unity
            // objects, while cases 92 and 91 run inline.
            case 13:
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    StartCoroutine(PasterDataGiftCode(response));
                });

                break;
            
            case 15:
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    StartCoroutine(PasterDataFacebookGift(response));
                });
                break;
            case 14:
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    StartCoroutine(PasterDataSyncFacebook(response));
                });
                break;
            case 82:
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    StartCoroutine(PasterDataFreeCoins(response));
                });

                break;
            case 36:
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    PasterDataVip68Info(response);
                    
                });
                break;
            case 37:
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    PasterDataSyncVip68(response);

                });
                break;
            // The notification list is under key "c". An empty or missing list leaves any existing
            // popup alone, otherwise the old popup is destroyed and a fresh one is filled with
            // this response.
            case 92:
                if (response["c"] != null)
                {
                    IList mData = (IList)response["c"];
                    if (mData == null || mData.Count == 0)
                        return;

                    if (popupNotification != null)
                    {
                        Destroy(popupNotification);
                    }
                    var prefab = Resources.Load("UI/PopupNotification") as GameObject;
                    popupNotification = Instantiate(prefab);
                    popupNotification.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);
                    popupNotification.GetComponent<NewsController>().PasterDataRespone(response);
                }
                break;
            // Forwards the response only to a notification popup that is already open. With no
            // popup open, command 91 is ignored.
            case 91:
                if (popupNotification != null)
                {
                    popupNotification.GetComponent<NewsController>().PasterDataRespone(response);
                }
                break;
        }
        

    }

    /// <summary>
    /// Play: mode 1 online, 2 offline; scene Loading reads it.
    /// </summary>
    public void PlayAction(int mode)
    {
        appConfig.modeGame = mode;
        goToScecen("Loading");
    }

    public void MoneyAction()
    {
        MoneyPopupAction();
    }
    public void GiftCodeAction()
    {
        ShowPopupFreeGold();
    }
    public void HelpAction()
    {
        PopupFishInfo.SetActive(true);
        PopupFishInfo.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);
    }
    public void MissionAction()
    {

        PopupMission.SetActive(true);
        PopupMission.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);
    }
    /// <summary>
    /// Closes and destroys any open sync popup, then replaces the Popupbai68 popup with a new one
    /// filled from this response. The message in key "2" is shown only when present.
    /// </summary>
    private void PasterDataSyncVip68(IDictionary respone)
    {
        
        if (popupIxvetro != null)
        {
            popupIxvetro.GetComponent<CanvasManager>().Dialog.GetComponent<Vip68Component>().ClosePopup();
            Destroy(popupIxvetro);

        }
        if (popupChuyenGem != null)
        {
        
            Destroy(popupChuyenGem);

        }
        var prefab = Resources.Load("UI/Popupbai68") as GameObject;
        popupChuyenGem = Instantiate(prefab);
        popupChuyenGem.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);
        popupChuyenGem.GetComponent<ChuyenGemComponent>().SetPlayerinfo(respone);
        if (respone["2"] != null)
        {
            showNotificationmsg(respone["2"].ToString());
        }
      

    }
    /// <summary>
    /// Key "e" picks the popup. A value of 1 opens Popupbai68 filled with the player info, and any
    /// other value, such as 0, opens PopupSyncIxvetro. If "e" is missing nothing opens, and
    /// short.Parse throws on a non-numeric value.
    /// </summary>
    private void PasterDataVip68Info(IDictionary response)
    {
        if (response["e"] != null)
        {
            int vip68Enable = short.Parse("" + response["e"]);
            if (vip68Enable == 1)
            {
                if (popupChuyenGem != null)
                {

                    Destroy(popupChuyenGem);

                }
                var prefab = Resources.Load("UI/Popupbai68") as GameObject;
                popupChuyenGem = Instantiate(prefab);
                popupChuyenGem.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);
                popupChuyenGem.GetComponent<ChuyenGemComponent>().SetPlayerinfo(response);
            }
            else
            {
                if (popupIxvetro != null)
                {

                    Destroy(popupIxvetro);

                }
                var prefab = Resources.Load("UI/PopupSyncIxvetro") as GameObject;
                popupIxvetro = Instantiate(prefab);
                popupIxvetro.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);
            }

        }


    }
    /// <summary>
    /// Opens a fresh Popupbai68 without passing player info, unlike the response handlers that open
    /// the same prefab.
    /// </summary>
    public void ChuyenGemAction()
    {
        if (popupChuyenGem != null)
        {
            Destroy(popupChuyenGem);
        }
        var prefab = Resources.Load("UI/Popupbai68") as GameObject;
        popupChuyenGem = Instantiate(prefab);
        popupChuyenGem.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);

    }
    /// <summary>
    /// Sends straight through the UDPConnection singleton rather than sendDataToSever, after
    /// showing the loading indicator.
    /// </summary>
    public void Bai68Action()
    {
        showProgressLoading("loading...");
        UDPConnection.getInstance().sendRequest(RequestDataModel.GetVip68UserInfo());
    }
    /// <summary>
    /// Does nothing when cashout is off. Otherwise the top controller shows the loading indicator
    /// and runs the HTTP request for the news list.
    /// </summary>
    public void NotificationAction()
    {
        if (!appConfig.gameConFig.cashOut)
        {
            return;
        }
        BaseGameController.topController.showProgressLoading("loading...");
        StartCoroutine(BaseGameController.topController.WaitForHttpRequest(RequestDataModel.GetListNews()));
    }
}
