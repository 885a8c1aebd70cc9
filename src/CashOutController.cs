/*
 * Runs the rewards screen with three tabs: cards, items and hot items. Start highlights nothing
 * but shows the card panel and asks for list 1. LoadCashOut queues the requested type and sends
 * the request through topController. pasterDataResponse answers command 84 by dequeuing that type,
 * parsing the entries into CashOutModel objects, sorting them by Price and rebuilding that tab's
 * cells with LoadListCashOutUI. Clicking a cell runs SelectItemList, which sends command 83 over
 * UDP, and that reply updates the player's diamonds and shows the server message.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using BeardedManStudios.Threading;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/// <summary>
/// The rewards screen. Each tab's list is fetched once, when it is first empty. A server reply fills
/// the list of the type it was asked for, in the order asked.
/// </summary>
public class CashOutController : BaseGameController {
	/// <summary>
	/// The tab button whose label has selectColor, and the one setCurrentTab compares against.
	/// </summary>
	public GameObject currentTab;
	public GameObject currentContent;
	public Color normalColor;
	public Color selectColor;

	[HideInInspector]
	[SerializeField]
	private List<CashOutModel> ListCashOutCard = new List<CashOutModel>();
	[HideInInspector]
	[SerializeField]
	private List<CashOutModel> ListCashOutItem = new List<CashOutModel>();
	[SerializeField]
	[HideInInspector]
	private List<CashOutModel> ListItemHot = new List<CashOutModel>();

	[SerializeField]
	private GameObject ListCardUI;
	[SerializeField]
	private GameObject ListItemUI;
	[SerializeField]
	private GameObject ListItemHotUI;
	[SerializeField]
	private GameObject TabCardUI;
	[SerializeField]
	private GameObject TabItemUI;
	[SerializeField]
	private GameObject TabItemHotUI;
	[SerializeField]
	private GameObject CashOutCell;
	[SerializeField]
	private CapChaController CapCha;
	/// <summary>
	/// 1 is cards, 2 is items and 3 is hot items.
	/// </summary>
	private int	currentTag = 1;
	// the types asked for by LoadCashOut, whose replies have not come yet
	private Queue<int> requestedTypes = new Queue<int>();


	// Use this for initialization
	protected override void Start () {
		base.Start ();
		if (ListCashOutCard.Count == 0) {
			StartCoroutine (this.LoadCashOut (1));
		}
		this.currentContent = TabCardUI;

	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update ();
	}

	public void SelectTap(int idTab){
		GameObject tempTab = EventSystem.current.currentSelectedGameObject;
		// setCurrentTab returns false for a null selection or the tab already shown, so clicking
		// the open tab again changes nothing.
		if (!setCurrentTab (tempTab)) {
			return;		
		}
		if (this.currentContent != null) {
			this.currentContent.SetActive (false);
		}
		// The tab is chosen by the clicked object's name. For a name not listed, the panel hidden
		// above is shown again.
		switch (tempTab.name) {
		case "The Cao":
			if (ListCashOutCard.Count == 0) {
				StartCoroutine (this.LoadCashOut (1));
			}
			this.currentContent = TabCardUI;
			currentTag = 1;
			break;
		case "Vat Pham":
			if (ListCashOutItem.Count == 0) {
				StartCoroutine (this.LoadCashOut (2));
			}
			this.currentContent = TabItemUI;
			currentTag = 2;
			break;
		case "Vat Pham Hot":
			if (ListItemHot.Count == 0) {
				StartCoroutine (this.LoadCashOut (3));
			}
			this.currentContent = TabItemHotUI;
			currentTag = 3;
			break;
		}
		this.currentContent.SetActive (true);
	}

	private bool setCurrentTab(GameObject tab){
		if (tab == null) {
			return false;		
		}
		if (tab == currentTab) {
			return false;
		}
		if (currentTab != null) {
			currentTab.GetComponentInChildren<Text>().color = normalColor;
		}
		currentTab = tab;
		currentTab.GetComponentInChildren<Text>().color = selectColor;
		return true;
	}
	public JSONObject GetCashOutList(int type){
		// Field "0" holds the command id and field "a" holds the list type as a string.
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("0", 84);
		json.AddField("a", type.ToString());
		return json;
	}
	public JSONObject GetCashOutItem(int id, int uid){
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		// Command 83 asks to redeem the entry whose id is in field "7".
		json.AddField("0", 83);
		json.AddField("7", id);
		return json;
	}
	IEnumerator LoadCashOut(int type){
		topController.showProgressLoading ("Đang tải dữ liệu...");
		// The type is queued before sending so the matching reply can dequeue it. This works
		// because replies pair with requests strictly in the order they were sent.
		requestedTypes.Enqueue(type);
		yield return new WaitForSeconds(0.1f);
		StartCoroutine(topController.WaitForHttpRequest(GetCashOutList(type)));
	}
	IEnumerator LoadListCashOutUI(int type){
		if (type == 1) {
			foreach (Transform child in ListCardUI.transform) {
				GameObject.Destroy(child.gameObject);
			}
			for (int i = 0; i < ListCashOutCard.Count; i++) {
				// Each cell is built from the CashOutCell template and filled from the matching
				// model. The scale is reset after SetParent, because reparenting keeps world scale
				// and can change the local scale.
				GameObject _CashOutCellUI = Instantiate (CashOutCell, CashOutCell.transform.position, Quaternion.identity);
				_CashOutCellUI.GetComponent<CashOutCompoment> ().setDataCashOut(ListCashOutCard[i]);
				_CashOutCellUI.transform.SetParent(this.ListCardUI.transform);
				_CashOutCellUI.transform.localScale = new Vector3(1,1,1);
				Button tempButton = _CashOutCellUI.GetComponent<Button>();
				// The listener captures nothing, since SelectItemList finds the clicked cell
				// through the EventSystem's selected object.
				tempButton.onClick.AddListener(() => { SelectItemList();});
			}
		}
		// Type 2 rebuilds the item panel, and any other value reaches the else branch and rebuilds
		// the hot panel.
		if (type == 2) {
			foreach (Transform child in ListItemUI.transform) {
				GameObject.Destroy(child.gameObject);
			}
			for (int i = 0; i < ListCashOutItem.Count; i++) {
				GameObject _CashOutCellUI = Instantiate (CashOutCell, CashOutCell.transform.position, Quaternion.identity);
				_CashOutCellUI.GetComponent<CashOutCompoment> ().setDataCashOut(ListCashOutItem[i]);
				_CashOutCellUI.transform.SetParent(this.ListItemUI.transform);
				_CashOutCellUI.transform.localScale = new Vector3(1,1,1);
				Button tempButton = _CashOutCellUI.GetComponent<Button>();
				tempButton.onClick.AddListener(() => { SelectItemList();});
			}
		}else{
			foreach (Transform child in ListItemHotUI.transform) {
				GameObject.Destroy(child.gameObject);
			}
			for (int i = 0; i < ListItemHot.Count; i++) {
				GameObject _CashOutCellUI = Instantiate (CashOutCell, CashOutCell.transform.position, Quaternion.identity);
				_CashOutCellUI.GetComponent<CashOutCompoment> ().setDataCashOut(ListItemHot[i]);
				_CashOutCellUI.transform.SetParent(this.ListItemHotUI.transform);
				_CashOutCellUI.transform.localScale = new Vector3(1,1,1);
				Button tempButton = _CashOutCellUI.GetComponent<Button>();
				tempButton.onClick.AddListener(() => { SelectItemList();});
			}
		}
		// The whole rebuild happens before this single yield, within the frame the coroutine
		// starts.
		yield return true;
	}
	public void SelectItemList(){
		GameObject button = EventSystem.current.currentSelectedGameObject;
		CashOutCompoment cashOutCompoment = button.GetComponent<CashOutCompoment> ();
		showProgressLoading ("Đổi thưởng...");
		int itemId = cashOutCompoment.Id;
		UDPConnection.getInstance ().sendRequest (GetCashOutItem(itemId, myPlayer.userId));
	}
	public override void pasterDataResponse (System.Collections.IDictionary response)
	{
		base.pasterDataResponse (response);
		// Replies with no field "1", or with status 0, are ignored here after the base class has
		// handled them.
		if (response ["1"] == null)
			return;
		string cmdId = response ["0"].ToString ();
		int status = System.Convert.ToInt32 (response ["1"].ToString ());
		if (status == 0) {
			return;
		}
		// 84 is a list reply, 83 is a redemption reply and 81 a new captcha.
		switch (int.Parse (cmdId)) {
		case 84:
			// The dequeue runs on the receiving thread, before the work is handed to the main
			// thread. An 84 reply with no pending request makes Queue.Dequeue throw
			// InvalidOperationException.
			int type = requestedTypes.Dequeue();
			// Parsing runs on the main thread, so the lists are not read while they are filled.
			UnityMainThreadDispatcher.Instance().Enqueue(() => {
				IList data = (IList)(response["e"]);
				for(int i = 0; i < data.Count;i++){
					IDictionary item = (IDictionary)data[i];
					CashOutModel cashOut = new CashOutModel();
					cashOut.PasterDataInGame(item);
					if(type == 1){
						this.ListCashOutCard.Add(cashOut);					
					}
					else if(type == 2){
						this.ListCashOutItem.Add(cashOut);					
					}else{
						this.ListItemHot.Add(cashOut);	
					}
				}
				// New entries are appended to any already held, then all three lists are sorted by
				// ascending Price. For example, prices 50, 10, 20 become 10, 20, 50.
				this.ListCashOutCard = this.ListCashOutCard.OrderBy(go => go.Price).ToList();
				this.ListCashOutItem = this.ListCashOutItem.OrderBy(go => go.Price).ToList();
				this.ListItemHot = this.ListItemHot.OrderBy(go => go.Price).ToList();
				StartCoroutine(LoadListCashOutUI(type));
			});
			break;
		case 83:
			// The new diamond count is parsed and stored in the background. The message is passed
			// back through the dispatcher so the UI is touched only on the main thread.
			Task.Run (() => {
				double diamon = System.Double.Parse(response["5"].ToString());
				myPlayer.diamon = diamon;
				string msg = response["2"].ToString();
				UnityMainThreadDispatcher.Instance().Enqueue(() => {
					showNotificationmsg(msg);
				});
			}, 0);
			break;
		case 81:
			// Field "a" carries the captcha to show.
			UnityMainThreadDispatcher.Instance().Enqueue(() => {
				CapCha.LblCapCha.text = response["a"].ToString();
			});
			break;
		}
	}
}
