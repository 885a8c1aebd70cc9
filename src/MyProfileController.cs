/*
 * Drives the player profile screen as a BaseGameController subclass. Start fills money and name
 * from myPlayer and starts showAnimation, which requests the profile and loads the avatar. Server
 * replies come through pasterDataResponse, keyed by the protocol id in "0" and the code in "1". UI
 * work is queued on UnityMainThreadDispatcher, because replies may arrive off the main thread.
 * Reply 94 fills the profile fields, 95 confirms an update, 75 refreshes balances and 35 closes
 * the change-password popup. The class also switches tabs, exchanges the main currency for Xu
 * after a confirmation popup, and checks profile input before UpdateProfile sends it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class MyProfileController : BaseGameController
{

    [SerializeField]
    public Text UserName;
    [SerializeField]
    public Text Money;
    [SerializeField]
    public InputField DisPlayName;

    [SerializeField]
    public Text Money2;
    [SerializeField]
    public Text Diamond;

    [SerializeField]
    public Text Status;
    [SerializeField]
    public UIWidgets.Progressbar progressLevel;
    [SerializeField]
    public Text Level;
    [SerializeField]
    public Text DisPlayName2;
    [SerializeField]
    public InputField Email;
    [SerializeField]
    public InputField Mobile;
    [SerializeField]
    public InputField BirthDay;
    [SerializeField]
    public Toggle Male;
    [SerializeField]
    public Toggle FeMale;
    [SerializeField]
    public Text DiamondWin;
    [SerializeField]
    public Text KillBoss;

    [SerializeField]
    public GameObject Avatar;
	[SerializeField]
	private Text lblRate;
	[SerializeField]
	private InputField diamon;
	[SerializeField]
	private Text lblXu;

	/// <summary>
	/// These strings must equal the names of the tab Toggle objects, because changeTab compares
	/// t.name against them.
	/// </summary>
	public const string TAP1 = "Thong Tin Chung";
	public const string TAP2 = "Thong Tin Ca Nhan";
	public const string TAP3 = "Thanh Tich";
	public const string TAP4 = "DoiVang";

	[SerializeField]
	public ToggleGroup _Tabs;

	[SerializeField]
	public GameObject _Tab1;
	[SerializeField]
	public GameObject _Tab2;
	[SerializeField]
	public GameObject _Tab3;
	[SerializeField]
	public GameObject _Tab4;
    [SerializeField]
    public GameObject btnChangePass;
    [SerializeField]
    public GameObject popupChangePass;
    
    // Use this for initialization
    protected override void Start()
    {
        // The base class is set up first, because the calls after it use its sendDataToSever and
        // showProgressLoading.
        base.Start();
        StartCoroutine(showAnimation());
        showProgressLoading("Đang tải dữ liệu...");

		lblRate.text = "Tỷ lệ quy đổi: 1 "+BaseGameController.appConfig.gameConFig.MAIN_CURRENCY+" = " + BaseGameController.appConfig.gameConFig.DiamonRate + " Xu";
        Money.text = MPHelper.FormatMoney(BaseGameController.myPlayer.Money);

        Money2.text = MPHelper.FormatMoney(BaseGameController.myPlayer.Money);
        DisPlayName.text = BaseGameController.myPlayer.UserName;
        DisPlayName2.text = BaseGameController.myPlayer.UserName;
        // When the stored avatar string is longer than four characters, the change-password button
        // is hidden. The null check lets scenes without that button work.
        if (BaseGameController.myPlayer.Avatar.Length > 4 && btnChangePass != null)
        {
            btnChangePass.SetActive(false);
        }
    }
 
    protected override void Update()
    {
        base.Update();
    }
    /// <summary>
    /// Sends the profile request, then waits 0.1 seconds before reading the avatar component. The
    /// avatar is loaded only when the device reports local-area (Wi-Fi) reachability. Its height is
    /// set to the image's width, so the avatar is square.
    /// </summary>
    IEnumerator showAnimation()
    {
        sendDataToSever(RequestDataModel.GetProfile());
        yield return new WaitForSeconds(0.1f);
        UIWidgetsSamples.ListViewImagesComponent _image = Avatar.GetComponent<UIWidgetsSamples.ListViewImagesComponent>();
        if (_image == null)
        {
            yield break;
        }
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            UIWidgetsSamples.ListViewImagesItem avatar = new UIWidgetsSamples.ListViewImagesItem();
            avatar.Url = BaseGameController.myPlayer.getAvatarUrl();
            avatar.Height = _image.Image.GetComponent<RectTransform>().sizeDelta.x;
            _image.SetData(avatar);
        }
    }
	/// <summary>
	/// All four panels are hidden first. A toggle being switched off leaves them all hidden until
	/// the newly selected toggle's event arrives. A name matching none of the TAP constants shows
	/// no panel.
	/// </summary>
	public void changeTab(Toggle t)
	{
		_Tab1.SetActive (false);
		_Tab2.SetActive (false);
		_Tab3.SetActive (false);
		_Tab4.SetActive (false);

		if (t.isOn) {
			if(t.name.Equals(TAP1)){
				_Tab1.SetActive (true);
			}else if(t.name.Equals(TAP2)){
				_Tab2.SetActive(true);
			}else if(t.name.Equals(TAP3)){
				_Tab3.SetActive(true);
			}else if(t.name.Equals(TAP4)){
				_Tab4.SetActive(true);
			}

		}
	}

	//DOI VANG
	public void TradeDiamonToGold()
	{
		// An empty field does nothing. Any other value is parsed, and only an amount above 0
		// reaches the confirmation popup.
		if (diamon.text.Length > 0)
		{
			double numbKc;
			double.TryParse(diamon.text, out numbKc);
			if (numbKc <= 0) {
				// Zero, negative or non-numeric amounts get a message instead of a confirmation popup.
				showNotificationmsg("Bạn không đủ "+BaseGameController.appConfig.gameConFig.MAIN_CURRENCY+" để đổi");
				return;
			}
			GameObject resource = (GameObject)Resources.Load("Prefab/PopupQuit");
			GameObject popupQuit = GameObject.Instantiate(resource);
			popupQuit.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);
			popupQuit.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().contentText.text = "Bạn có muốn đổi "+numbKc+" "+ BaseGameController.appConfig.gameConFig.MAIN_CURRENCY +" sang xu không?";
			// btn1 gets two listeners. The first sends the exchange for the captured amount, and
			// the second destroys the popup 0.2 seconds later.
			Button button1 = popupQuit.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().btn1;
			button1.onClick.AddListener(delegate {
				doiXuAction(numbKc);
			});
			button1.onClick.AddListener(delegate {
				Destroy(popupQuit,0.2f);
			});
		}
	}
	/// <summary>
	/// Sends the exchange request and shows loading on the top controller. It then clears the input
	/// and preview, so the same amount is not resent.
	/// </summary>
	private void doiXuAction(double numbKc){
		UDPConnection.getInstance().sendRequest (RequestDataModel.TradingDiamonToGold (numbKc));
		BaseGameController.topController.showProgressLoading ("Đang tải dữ liệu...");
		diamon.text = string.Empty;
		lblXu.text = "---";
	}
	/// <summary>
	/// Same preview rule as the exchange input. For example, "3" with DiamonRate 1000 shows
	/// FormatSignedMoney(3000), and empty, zero or unparsable text shows "---".
	/// </summary>
	public void DiamonTextChange()
	{
		if (diamon.text.Length == 0) {
			lblXu.text = "---";
			return;
		}
		
		double diamonN;
		double.TryParse (diamon.text, out diamonN);
		
		if (diamonN <= 0)
		{
			lblXu.text = "---";
		}
		else
		{
			lblXu.text = MPHelper.FormatSignedMoney(diamonN * BaseGameController.appConfig.gameConFig.DiamonRate);
		}
	}

    void OnApplicationPause(bool pauseStatus)
    {
        // Only going into the background triggers the ping, which is sent after a 0.5 second wait.
        // Resuming sends nothing.
        if (pauseStatus)
        {
            StartCoroutine(pingToServer());
        }
    }
    IEnumerator pingToServer()
    {
        yield return new WaitForSeconds(0.5f);
        sendDataToSever(RequestDataModel.PingToServer());
    }

    public void backAction()
    {
        goToScecen("Home");
    }
    /// <summary>
    /// Accepts one or more ASCII digits and nothing else. "0912345678" passes, while
    /// "+84912345678", "091 234" and an empty string fail.
    /// </summary>
    public static bool IsPhoneNumber(string number)
    {
        return System.Text.RegularExpressions.Regex.Match(number, @"^[0-9]+$").Success;
    }
    public bool IsEmailValid(string emailaddress)
    {
        return MPHelper.IsValidEmail(emailaddress);
    }
    /// <summary>
    /// Checks run in order and stop at the first failure: display name not empty, mobile digits
    /// only if given, mobile at most 13 characters, email format if given. The Male and FeMale
    /// toggles are not read here; the sex value sent is always "-1".
    /// </summary>
    public void UpdateProfile()
    {
        if (DisPlayName.text.Length == 0)
        {
            showNotificationmsg("Tên hiển thị không được để trống.");
            return;
        }
        if (Mobile.text.Length > 0 && !MyProfileController.IsPhoneNumber(Mobile.text))
        {
            showNotificationmsg("Số điện thoại không đúng định dạng.");
            return;
        }
        if (Mobile.text.Length > 13 )
        {
            showNotificationmsg("Số điện thoại không đúng định dạng.");
            return;
        }
        if (Email.text.Length > 0 && !IsEmailValid(Email.text))
        {
            showNotificationmsg("Email không đúng định dạng.");
            return;
        }

        string sex = "-1";
        sendDataToSever(RequestDataModel.UpdateProfile(DisPlayName.text, Email.text, Mobile.text, sex, BaseGameController.myPlayer.userId.ToString()));
        showProgressLoading("Cập nhật tài khoản...");
    }
    /// <summary>
    /// Together with checkBoxFeMaleAction, this keeps the two toggles from both being on. Turning
    /// one off leaves the other as it was.
    /// </summary>
    public void checkBoxMaleAction()
    {
        if (Male.isOn)
        {
            FeMale.isOn = false;
        }
    }
    public void checkBoxFeMaleAction()
    {
        if (FeMale.isOn)
        {
            Male.isOn = false;
        }
    }
    /// <summary>
    /// Puts the name stored on myPlayer back into the input field. The parameter is not read.
    /// </summary>
    IEnumerator updateDisplayName(string UserName)
    {
        DisPlayName.text = BaseGameController.myPlayer.UserName;
        yield return null;
    }
    /// <summary>
    /// Maps the short reply keys onto the fields. "m", "k" and "j" may be null and then give 0 or
    /// empty text. The other keys must be present, and "l", "i", "h" and "a" must be numeric or
    /// parsing throws. A sex of 0 selects Male, 1 selects FeMale, and any other value leaves both
    /// toggles as they were.
    /// </summary>
    IEnumerator PasterDataUserInfo(System.Collections.IDictionary response)
    {
        string _avatar = response["d"].ToString();
        string exp = response["h"].ToString();
        string level = response["e"].ToString();
        string _sex = response["a"].ToString();
        string displayName = response["b"].ToString();
        int killBoss = Int32.Parse(response["l"].ToString());
        string status = response["c"].ToString();
        long winMoney = Int64.Parse(response["i"].ToString());
		long diamon = 0;
		if(response["m"]!=null){
			diamon = Int64.Parse(response["m"].ToString());
		}
        string email = (response["k"] != null) ? response["k"].ToString() : string.Empty;
        string mobile = (response["j"] != null) ? response["j"].ToString() : string.Empty;
        string userName = response["4"].ToString();
        Level.text = "Level: " + level;
        if (Male != null)
        {
            if (int.Parse(_sex) == 0)
            {

                Male.isOn = true;
                FeMale.isOn = false;

            }
            else if (int.Parse(_sex) == 1)
            {
                Male.isOn = false;
                FeMale.isOn = true;
            }
        }
        progressLevel.Value = int.Parse(exp);
        DisPlayName.text = displayName;
        DisPlayName2.text = displayName;
        UserName.text = userName;
        Email.text = email;
        Mobile.text = mobile;
        KillBoss.text = killBoss.ToString();
        DiamondWin.text = MPHelper.FormatMoney(winMoney);
        Diamond.text = MPHelper.FormatUnsignedMoney(diamon);
        Status.text = status;
        yield return null;
    }
    IEnumerator PasterDataUpdateInfo(System.Collections.IDictionary response)
    {
        // The typed name is copied to myPlayer only here, once the reply arrives. The server's
        // message from key "2" is then shown.
        BaseGameController.myPlayer.UserName = DisPlayName.text;
        showNotificationmsg(response["2"].ToString());
        yield return null;
    }
    public override void pasterDataResponse(System.Collections.IDictionary response)
    {
        // The base handler runs first for every reply. A reply without key "1" then stops here.
        base.pasterDataResponse(response);
        if (response["1"] == null)
        {
            return;
        }
        string protocolFunctionId = response["0"].ToString();
        int errorId = System.Convert.ToInt32(response["1"].ToString());
        // A code of 0 ends handling for every protocol. For 95 it first puts the stored name back
        // into the input, undoing the edit.
        if (errorId == 0)
        {
            if (Int32.Parse(protocolFunctionId) == 95)
            {
                Debug.Log("cap nhat loi");
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    StartCoroutine(updateDisplayName(BaseGameController.myPlayer.UserName));
                }
                );
            }
            return;
        }

        switch (Int32.Parse(protocolFunctionId))
        {
            case 94:
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    StartCoroutine(PasterDataUserInfo(response));
                }
                );
                break;
            case 95:
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    StartCoroutine(PasterDataUpdateInfo(response));
                }
                );
                break;
            case 75:
                // The two balances are parsed on a background task. Only the label updates are
                // queued to the main thread, where Unity UI objects must be changed.
                BeardedManStudios.Threading.Task.Run(() =>
                {
                    double money = Double.Parse(response["5"].ToString());
                    double diamon = Double.Parse(response["a"].ToString());
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        Money.text = MPHelper.FormatMoney(money);
                        Money2.text = Money.text;
                        Diamond.text = MPHelper.FormatUnsignedMoney(diamon);
                    }
                    );
                }, 0);
                break;

            case 35:
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    // Closes the change-password popup if the scene has one, then shows the server
                    // message when key "2" is present.
                    if (popupChangePass != null)
                    {
                        popupChangePass.SetActive(false);
                    }
                    if (response["2"] != null)
                    {
                        showNotificationmsg(response["2"].ToString());
                    }
                }
                );
                break;

            default:
                break;
        }
    }
  
}
