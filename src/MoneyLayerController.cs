/*
 * Runs the top-up popup. ReloadData reads the SMSCharge, IAPCharge and CARDCharge lists on
 * BaseGameController and makes a tab only for each list that has items. It fills each list area
 * with rows built from prefabs. SMS rows lead through buttonClick to a carrier dialog, whose two
 * buttons send an SMS from the model stored in _smsModelSelect. IAP rows call
 * PurchaserIAP.BuyConsumable directly. The card tab sends code, serial and the carrier chosen by
 * the three select methods over UDPConnection. A gem-to-Xu exchange shows its result in lblXu
 * through DiamonTextChange and is sent by TradeDiamonToGold.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MoneyLayerController : MonoBehaviour
{

    [SerializeField]
    public GameObject TABHeader;
    [SerializeField]
    public GameObject SMSTab;
    [SerializeField]
    public GameObject CARDTab;
    [SerializeField]
    public GameObject IAPTab;
    [SerializeField]
    public GameObject DoiVangTab;
    [SerializeField]
    public GameObject SMSList;
    [SerializeField]
    public GameObject IAPList;
    [SerializeField]
    public GameObject CARDList;
    [SerializeField]
    public GameObject btnVinaPhone;
    [SerializeField]
    public GameObject btnViettel;
    [SerializeField]
    public GameObject btnMobiphone;
    [SerializeField]
    public Text txtCardSerial;
    [SerializeField]
    public Text txtCardCode;
    [SerializeField]
    public Text SafeText1;
    [SerializeField]
    public Text SafeText2;
    [SerializeField]
    public InputField InputCard;
    [SerializeField]
    public InputField InputSerial;
    [SerializeField]
    public Text TxtCardExchange;
    /// <summary>
    /// SMS model chosen by buttonClick and read by buttonViettelClick and buttonOtherClick. It
    /// stays null until a clicked SMS row's id matches an entry in SMSCharge. If no entry matches,
    /// it keeps the previous choice.
    /// </summary>
    MoneyModel _smsModelSelect;
    /// <summary>
    /// Hides the dialog and destroys the whole popup (the parent object) after 0.4 seconds. The
    /// entered card code and serial labels are emptied in the same call.
    /// </summary>
    public void BackAction()
    {
        gameObject.GetComponent<DialogManager>().showDialog(false);
        Destroy(gameObject.transform.parent.gameObject, 0.4f);
		txtCardSerial.text = string.Empty;
		txtCardCode.text = string.Empty;
    }
	[SerializeField]
	private Text lblRate;
	[SerializeField]
	private InputField diamon;
	[SerializeField]
	private Text lblXu;
	// Use this for initialization
	void Start()
	{
		// This only sets the touch keyboard type. Pasted or hardware-typed text can still be
		// non-numeric, which is why DiamonTextChange and TradeDiamonToGold parse it defensively.
		diamon.keyboardType = TouchScreenKeyboardType.NumberPad;

		// Sets the preview once at start. With an empty field it shows "---".
		DiamonTextChange ();

		lblRate.text = "Tỷ lệ quy đổi: 1 GEM = " + BaseGameController.appConfig.gameConFig.DiamonRate + " Xu";
        TxtCardExchange.text = BaseGameController.appConfig.CardExchangeText;
        // SafeText overrides the two labels only when it has content. Otherwise they keep the text
        // they have in the scene.
        if (BaseGameController.appConfig.SafeText.Length > 0)
        {
            SafeText1.text = BaseGameController.appConfig.SafeText;
            SafeText2.text = BaseGameController.appConfig.SafeText;
        }
	}
    /// <summary>
    /// Rebuilds the tabs and every row from the current charge lists, so it can be called again
    /// after the lists change. Tabs are added in the order card, IAP, SMS, and a tab whose list is
    /// empty is left out of the header.
    /// </summary>
    public void ReloadData()
    {
        MPHelper.DebugLog("MoneyPopUp ReloadData + " + BaseGameController.SMSCharge.Count);
        UIWidgets.Tab tabSMS = new UIWidgets.Tab();
        tabSMS.Name = "SMS";
        tabSMS.TabObject = SMSTab;
        UIWidgets.Tab tabIAP = new UIWidgets.Tab();
        tabIAP.Name = "IAP";
        tabIAP.TabObject = IAPTab;
        UIWidgets.Tab tabCARD = new UIWidgets.Tab();
        tabCARD.Name = "THẺ CÀO";
        tabCARD.TabObject = CARDTab;
        List<UIWidgets.Tab> tabList = new List<UIWidgets.Tab>();
        if (BaseGameController.CARDCharge.Count > 0)
        {
            tabList.Add(tabCARD);
        }
        if (BaseGameController.IAPCharge.Count > 0)
        {
            tabList.Add(tabIAP);
        }
        if (BaseGameController.SMSCharge.Count > 0)
        {
            tabList.Add(tabSMS);
        }
        TABHeader.GetComponent<UIWidgets.Tabs>().setTabHeader(tabList.ToArray());
        // One row prefab serves both SMS and IAP. Card rows use a different prefab further down.
        GameObject moneyUI = Resources.Load("UI/MoneyObject") as GameObject;
        // The rows of an earlier call go first, so each call shows one full set.
        foreach (GameObject list in new GameObject[] { SMSList, IAPList, CARDList })
        {
            foreach (Transform row in list.transform)
            {
                Destroy(row.gameObject);
            }
        }
        // Each SMS button's name encodes the model as id#type, for example id 5 and type 2 give
        // "5#2". buttonClick splits this back into its two parts.
        for (int i = 0; i < BaseGameController.SMSCharge.Count; i++)
        {
            MoneyModel _m = BaseGameController.SMSCharge[i];
            GameObject _moneyUI = Instantiate(moneyUI);
            _moneyUI.transform.SetParent(SMSList.transform);
            _moneyUI.GetComponent<MoneyItemController>().setMoneyData(_m);
            _moneyUI.GetComponent<MoneyItemController>().btnClick.name = _m.id + "#" + _m.type;
            // The lambda reads the button name at click time. Each iteration has its own _moneyUI,
            // so each listener points at its own row.
            _moneyUI.GetComponent<MoneyItemController>().btnClick.onClick.AddListener(() => { buttonClick(_moneyUI.GetComponent<MoneyItemController>().btnClick.name); });
            // SetParent keeps the world scale by default, which can leave the new child scaled to
            // the parent. Resetting localScale to 1 gives each row its prefab size.
            _moneyUI.transform.localScale = new Vector3(1, 1, 1);
        }
        for (int i = 0; i < BaseGameController.IAPCharge.Count; i++)
        {
            MoneyModel _m = BaseGameController.IAPCharge[i];
            GameObject _moneyUI = Instantiate(moneyUI);
            _moneyUI.transform.SetParent(IAPList.transform);
            _moneyUI.GetComponent<MoneyItemController>().setMoneyData(_m);
            // The product id is copied into a per-iteration local, so each listener buys its own
            // product rather than one shared value.
            string idProduct = _m.id.ToString();
            _moneyUI.GetComponent<MoneyItemController>().btnClick.onClick.AddListener(() => { gameObject.GetComponent<AssemblyCSharp.PurchaserIAP>().BuyConsumable(idProduct); });
            _moneyUI.transform.localScale = new Vector3(1, 1, 1);
        }
        // Card rows only display a rate and have no click handler. The label is the first child's
        // Text, for example "<money>đ - <virualMoney> Xu", with both amounts passed through
        // MPHelper.FormatMoney.
        GameObject cardMoneyUI = Resources.Load("UI/CardExcharge") as GameObject;
        for (int i = 0; i < BaseGameController.CARDCharge.Count; i++)
        {
            MoneyModel _m = BaseGameController.CARDCharge[i];
            GameObject _moneyUI = Instantiate(cardMoneyUI);
            _moneyUI.transform.SetParent(CARDList.transform);
            Text txt = (_moneyUI.transform.GetChild(0).gameObject).GetComponent<Text>();
            txt.text = MPHelper.FormatMoney(_m.money) +"đ - "+ MPHelper.FormatMoney(_m.virualMoney)+ " Xu";
            _moneyUI.transform.localScale = new Vector3(1, 1, 1);
        }
        // When IAP items exist, the IAP tab is opened first. Otherwise the Tabs component's own
        // default selection stands.
        if (BaseGameController.IAPCharge.Count > 0)
        {
            TABHeader.GetComponent<UIWidgets.Tabs>().SelectTab("IAP");
        }
    }
    /// <summary>
    /// Expects a name of the form id#type. Any other count of parts does nothing. int.Parse throws
    /// if either part is not a whole number.
    /// </summary>
    public void buttonClick(string name)
    {
        MPHelper.DebugLog("buttonClick id: " + name);
        string[] spearated = name.Split(new String[] { "#" }, StringSplitOptions.None);
        if(spearated.Length == 2)
        {
            int type = int.Parse(spearated[1]);
            int id = int.Parse(spearated[0]);
            // Takes the first SMS model whose id matches. The search covers only SMSCharge.
            foreach (MoneyModel _m in BaseGameController.SMSCharge)
            {
                if(_m.id == id)
                {
                    _smsModelSelect = _m;
                    break;
                }
            }
            // Each click creates a new SelectCarrier dialog. btn1 sends with syntax1 and btn2 with
            // syntax2, both using the model selected just above.
            GameObject dialogResource = (GameObject)Resources.Load("UI/SelectCarrier");
            GameObject dialogobject = Instantiate(dialogResource);
            DialogManager dialog = dialogobject.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>();
            dialog.showDialog(true);
            dialog.btn1.onClick.AddListener(() =>
            {
                buttonViettelClick();
            });
            dialog.btn2.onClick.AddListener(() =>
            {
                buttonOtherClick();
            });
        }
      
    }
    public void buttonViettelClick()
    {
        SYSAZAClientUtil.SendSMS(_smsModelSelect.smsModel.number, _smsModelSelect.smsModel.syntax1);
    }
    public void buttonOtherClick()
    {
        SYSAZAClientUtil.SendSMS(_smsModelSelect.smsModel.number, _smsModelSelect.smsModel.syntax2);
    }
    /// <summary>
    /// Viettel is selected until the player picks another carrier. The enum is cast to int when the
    /// card request is built.
    /// </summary>
    public CardType cardType = CardType.Viettel;
    //card Type action
    public void VinaPhoneSelect()
    {
        btnVinaPhone.GetComponent<Image>().enabled = true;
        btnViettel.GetComponent<Image>().enabled = false;
        btnMobiphone.GetComponent<Image>().enabled = false;
        cardType = CardType.VinaPhone;
    }
    public void ViettelSelect()
    {
        btnVinaPhone.GetComponent<Image>().enabled = false;
        btnViettel.GetComponent<Image>().enabled = true;
        btnMobiphone.GetComponent<Image>().enabled = false;
        cardType = CardType.Viettel;
    }
    public void MobiPhoneSelect()
    {
        btnVinaPhone.GetComponent<Image>().enabled = false;
        btnViettel.GetComponent<Image>().enabled = false;
        btnMobiphone.GetComponent<Image>().enabled = true;
        cardType = CardType.MobiPhone;
    }
    /// <summary>
    /// Checks the card code first, then the serial. If either label is empty, a notification is
    /// shown and no request is sent.
    /// </summary>
    public void NapTheAction()
    {
        if (txtCardCode.text.Length == 0)
        {
            BulletInstance.InitInstance();
            GameObject objectUI = GameObject.Instantiate(BulletInstance.GetNotificationOutGame());
            objectUI.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().setNotificationText("Mã thẻ không hợp lệ");
            objectUI.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);
            return;
        }
        if (txtCardSerial.text.Length == 0)
        {
            BulletInstance.InitInstance();
            GameObject objectUI = GameObject.Instantiate(BulletInstance.GetNotificationOutGame());
            objectUI.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().setNotificationText("Số serial thẻ không hợp lệ");
            objectUI.GetComponent<CanvasManager>().Dialog.GetComponent<DialogManager>().showDialog(true);
            return;
        }
        UDPConnection RequestUDP = UDPConnection.getInstance();
        // The request text is built twice, once for the debug log and once to send. Both calls use
        // the same three values.
        MPHelper.DebugLog("sendData: " + RequestDataModel.NapTheAction(txtCardCode.text, txtCardSerial.text, (int)cardType));
        RequestUDP.sendRequest(RequestDataModel.NapTheAction(txtCardCode.text, txtCardSerial.text, (int)cardType));
        // The loading indicator is shown on the BaseGameController found on the object tagged
        // "BG".
        BaseGameController basectl = GameObject.FindGameObjectWithTag("BG").GetComponent<BaseGameController>();
        if (basectl != null)
        {
            basectl.showProgressLoading("Nạp thẻ ...");
        }
    }

	//DOI VANG
	public void TradeDiamonToGold()
	{
		// An empty field does nothing. The request goes out only for an amount above 0.
		if (diamon.text.Length > 0)
		{
			// Non-numeric text (the number pad set in Start only limits what touch keyboards can
			// type) reads as 0.
			double numbKc;
			double.TryParse(diamon.text, out numbKc);
			if (numbKc <= 0) {
				return;
			}
			// After sending, the input and the preview are reset so the same amount is not sent
			// twice by accident.
			UDPConnection.getInstance().sendRequest (RequestDataModel.TradingDiamonToGold(numbKc));
			BaseGameController.topController.showProgressLoading ("Đang tải dữ liệu...");
			diamon.text = string.Empty;
			lblXu.text = "---";
		}
	}

	/// <summary>
	/// Preview of the Xu a gem amount is worth. For example, "5" with DiamonRate 1000 shows
	/// FormatSignedMoney(5000). Empty, zero, negative or unparsable text shows "---".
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
    /// <summary>
    /// Clears the two InputFields. BackAction empties the txtCardCode and txtCardSerial Text labels
    /// instead.
    /// </summary>
    public void ResetCardView()
    {
        InputCard.text = string.Empty;
        InputSerial.text = string.Empty;
    }
}
