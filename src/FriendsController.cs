/*
 * Drives a Unity friends screen with four tabs: friends, online friends, search and friend
 * requests. Loaders send requests through WaitForHttpRequest, and each reply comes back to
 * pasterDataResponse, which switches on the key in response["0"]. A page of players is parsed on a
 * worker task, then handed to the main thread through _listTemd, where the UI builders turn it
 * into cells. The _pagesOnline queue matches each list reply to the request that asked for it.
 * isLoadingPage and the page counters control scroll paging.
 */
using System.Collections;
using System.Collections.Generic;
using BeardedManStudios.Threading;
using UnityEngine;
using UnityEngine.UI;

public class FriendsController : BaseGameController {

	/// <summary>
	/// ShowTabSelect compares each listTabUI index with (int)curTab, so the panels must be in this
	/// order: friend 0, online 1, add 2, request 3.
	/// </summary>
	enum FriendsTab { tabFriend, tabOnline, tabAddFriend, tabFriendRequest };

	private FriendsTab curTab;
	[HideInInspector] [SerializeField] List<FriendModel> _listFriend = new List<FriendModel>();
	/// <summary>
	/// Holds the most recently parsed page. It is replaced, not appended to, on the main thread
	/// just before a UI builder reads it.
	/// </summary>
	[HideInInspector] [SerializeField] List<FriendModel> _listTemd = new List<FriendModel>();
	[HideInInspector] [SerializeField] List<FriendModel> _listFriendOnline = new List<FriendModel>();
	[HideInInspector] [SerializeField] List<FriendModel> _listFriendSearch = new List<FriendModel>();
	[HideInInspector] [SerializeField] List<FriendModel> _listFriendRequest = new List<FriendModel>();
	[SerializeField] GameObject[] listTabUI;
	[SerializeField] GameObject listFriendUI;
	[SerializeField] GameObject listFriendOnlineUI;
	[SerializeField] GameObject listSearchFriendUI;
	[SerializeField] GameObject listFriendRequestUI;
	[SerializeField] GameObject friendCellInstance;
	[SerializeField] GameObject friendSeachCellInstance;
	[SerializeField] GameObject friendRequestCellInstance;
	[SerializeField] GameObject popupSearchFriend;
	/// <summary>
	/// Pages start at 1. Scrolling raises curPageFriend, and an empty friend page lowers it again.
	/// </summary>
	int curPageFriend = 1;
	int curPageOnline = 1;
	int curPageRequest = 1;
	/// <summary>
	/// Set by a scroll load and cleared when a friend-list reply or a failed list reply arrives;
	/// while it is set, further scroll loads are skipped.
	/// </summary>
	bool isLoadingPage = false;
	// for each list asked for (73) whose reply has not come yet, whether it is the online list
	Queue<bool> _pagesOnline = new Queue<bool>();
	// Use this for initialization
	protected override void Start () {
		base.Start ();
		curTab = FriendsTab.tabFriend;
		StartCoroutine (getListFriend (curPageFriend));
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}
	/// <summary>
	/// The parameter hides the field of the same name, so the page sent is the one passed in.
	/// </summary>
	IEnumerator getListFriend(int curPageFriend){
		yield return new WaitForSeconds (0.1f);
		showProgressLoading ("Đang tải dữ liệu...");
		// The flag is queued when the request goes out, and the reply dequeues it in the same
		// order, which assumes list replies return in the order they were asked.
		_pagesOnline.Enqueue (false);
		StartCoroutine (WaitForHttpRequest (RequestDataModel.GetListFriends (curPageFriend,false)));
	}
	IEnumerator getListFriendOnline(){
		yield return new WaitForSeconds (0.1f);
		showProgressLoading ("Đang tải dữ liệu...");
		_pagesOnline.Enqueue (true);
		StartCoroutine (WaitForHttpRequest (RequestDataModel.GetListFriends (curPageOnline,true)));
	}
	/// <summary>
	/// Nothing is queued here, because only list replies (73) dequeue _pagesOnline.
	/// </summary>
	IEnumerator getListFriendRequest(){
		yield return new WaitForSeconds (0.1f);
		showProgressLoading ("Đang tải dữ liệu...");
		StartCoroutine (WaitForHttpRequest (RequestDataModel.GetListFriendRequest (curPageRequest)));
	}
	public override void pasterDataResponse (System.Collections.IDictionary response) {
		base.pasterDataResponse (response);
		// A response without a status is ignored, and so is status 0 (a failed page can be asked again).
		if (response ["1"] == null) {
			return;
		}
		// Both values are parsed from their string form, and int.Parse throws if the key is not
		// numeric.
		string key = response["0"].ToString();
		int status = System.Convert.ToInt32(response["1"].ToString());
		if (status == 0) {
			if (int.Parse(key) == 73) {
				// Even a failed list reply dequeues its flag so later replies stay paired with
				// their own requests; clearing isLoadingPage lets the next scroll try again.
				_pagesOnline.Dequeue();
				isLoadingPage = false;
			}
			return;
		}
		switch(int.Parse(key)){

		case 73:
			{
				// Dequeued before Task.Run, so the closure captures this reply's flag.
				bool online = _pagesOnline.Dequeue();
				Task.Run(new System.Action(() =>
					{
						System.Collections.IList _listPlayer = (System.Collections.IList)response ["e"];
						List<FriendModel> _listPage = new List<FriendModel>();
						for (int i = 0; i < _listPlayer.Count; i++) {
							FriendModel modelPlayer = new FriendModel ();
							modelPlayer.PasterDataFriend ((System.Collections.IDictionary)_listPlayer [i]);
							_listPage.Add (modelPlayer);
						}
						// Cells are Unity objects, so building them is queued to the main thread
						// while the parsing stays on the worker, in a list of its own.
						UnityMainThreadDispatcher.Instance().Enqueue(new System.Action(()=> {

							_listTemd = _listPage;
							UpdateListFriendUI (online);
							// Only a friend-list page ends a scroll load. If page 3 comes back
							// empty, curPageFriend drops to 2, so the next scroll asks for page 3
							// again.
							if (isLoadingPage && !online) {
								isLoadingPage = false;
								if (_listPlayer != null && _listPlayer.Count == 0) {
									curPageFriend = curPageFriend - 1;
								}
							}

						}));
					}));
				break;
			}
		// Search results open the popup with fresh cells, and an empty result shows a notice
		// instead.
		case 71:
			{
				Task.Run(new System.Action(() =>
					{

						System.Collections.IList _listPlayer = (System.Collections.IList)response ["e"];
						List<FriendModel> _listPage = new List<FriendModel>();
						for (int i = 0; i < _listPlayer.Count; i++) {
							FriendModel modelPlayer = new FriendModel ();
							modelPlayer.PasterDataFriend ((System.Collections.IDictionary)_listPlayer [i]);
							_listPage.Add (modelPlayer);
						}
						UnityMainThreadDispatcher.Instance().Enqueue(new System.Action(()=> {

							_listTemd = _listPage;
							if (_listTemd.Count > 0) {
								UpdateListSearch ();
							} else {
								showNotificationmsg ("Không tìm thấy người chơi nào.");
							}
						}));
					}));
				break;
			}
		// Shows the message carried in response["2"]; the call is queued to the main thread.
		case 74:
			{
				UnityMainThreadDispatcher.Instance().Enqueue(new System.Action(()=> {
					showNotificationmsg (response["2"].ToString());
				}));
				break;
			}
		// Friend requests are read from "f" rather than "e". An empty page changes nothing.
		case 72:
			{
				Task.Run(new System.Action(() =>
					{
						System.Collections.IList _listPlayer = (System.Collections.IList)response ["f"];
						Debug.Log("FIND_FRIEND "+ _listPlayer.Count);
						List<FriendModel> _listPage = new List<FriendModel>();
						for (int i = 0; i < _listPlayer.Count; i++) {
							FriendModel modelPlayer = new FriendModel ();
							modelPlayer.PasterDataFriend ((System.Collections.IDictionary)_listPlayer [i]);
							_listPage.Add (modelPlayer);
						}
						UnityMainThreadDispatcher.Instance().Enqueue(new System.Action(()=> {
							_listTemd = _listPage;
							if (_listTemd.Count > 0) {
								UpdateListRequest ();
							}
						}));
					}));
				break;
			}
		}
	}

	// UI

	void UpdateListRequest(){
		// Cells are appended without clearing old ones. Recording each model in _listFriendRequest
		// stops SelectTab from fetching again.
		for (int i = 0; i < _listTemd.Count; i++) {
			GameObject _frCell = Instantiate (friendRequestCellInstance);
			_frCell.transform.SetParent (listFriendRequestUI.transform);
			_frCell.GetComponent<FriendComponent> ().SetData (_listTemd [i]);
			_listFriendRequest.Add (_listTemd [i]);
			_frCell.transform.localScale = new Vector3 (1f, 1f, 1f);
		}
	}
	void UpdateListSearch(){
		popupSearchFriend.SetActive (true);
		// Unity destroys these objects at the end of the frame, so the old cells are gone before
		// the new ones are drawn.
		foreach (Transform child in listSearchFriendUI.transform) {
			GameObject.Destroy(child.gameObject);
		}
		for (int i = 0; i < _listTemd.Count; i++) {
			GameObject _frCell = Instantiate (friendSeachCellInstance);
			_frCell.transform.SetParent (listSearchFriendUI.transform);
			_frCell.GetComponent<FriendComponent> ().SetDataSearch (_listTemd [i]);
			_frCell.transform.localScale = new Vector3 (1f, 1f, 1f);
			// The button's name holds the uid and is read back at click time. _frCell is declared
			// inside the loop, so each listener refers to its own cell.
			_frCell.GetComponent<FriendComponent> ().btnClick.name = _listTemd[i].uid.ToString();
			_frCell.GetComponent<FriendComponent> ().btnClick.onClick.AddListener (() => SelectFriend(_frCell.GetComponent<FriendComponent> ().btnClick.name));
		}
	}
	void UpdateListFriendUI(bool online){
		// Appending to _listFriend or _listFriendOnline makes that list non-empty, which is what
		// stops SelectTab from requesting it again.
		for (int i = 0; i < _listTemd.Count; i++) {
			GameObject _frCell = Instantiate (friendCellInstance);
			// The cells go to the list that was asked for, whichever tab shows when the reply comes.
			if (!online) {
				_frCell.transform.SetParent (listFriendUI.transform); 
				_listFriend.Add (_listTemd [i]);
			} else {
		
				_listFriendOnline.Add (_listTemd [i]);
				_frCell.transform.SetParent (listFriendOnlineUI.transform);
			}
			_frCell.GetComponent<FriendComponent> ().SetData (_listTemd [i]);
			_frCell.transform.localScale = new Vector3 (1f, 1f, 1f);
			_frCell.GetComponent<FriendComponent> ().btnClick.name = _listTemd[i].uid.ToString();
			_frCell.GetComponent<FriendComponent> ().btnClick.onClick.AddListener (() => SelectFriend(_frCell.GetComponent<FriendComponent> ().btnClick.name));
		}
	}
	/// <summary>
	/// Only logs the uid taken from the button name.
	/// </summary>
	void SelectFriend(string friendID){
		Debug.Log ("select friend:"+friendID);
	}
	public void OnTabSelect(Toggle toggleSelect){
		// A toggle turning off is ignored. A name not in the switch leaves curTab unchanged, but
		// SelectTab still runs.
		if (toggleSelect.isOn) {
			string tabName = toggleSelect.gameObject.transform.name;
			Debug.Log ("select tab: " + tabName);
			switch (tabName) {
			case "Ban Be":
				{
					curTab = FriendsTab.tabFriend;
					break;
				}
			case "Dang Online":
				{
					curTab = FriendsTab.tabOnline;
					break;
				}
			case "Them Ban":
				{
					curTab = FriendsTab.tabAddFriend;
					break;
				}
			case "Ket Ban":
				{
					curTab = FriendsTab.tabFriendRequest;
					break;
				}
			}	
			SelectTab ();
		}
	}
	void ShowTabSelect(){
		for (int i = 0; i < listTabUI.Length; i++) {
			// Only the panel at index curTab stays active.
			listTabUI [i].SetActive (i == (int)curTab);
		}
	}
	void SelectTab(){
		ShowTabSelect ();
		switch (curTab) {
		case FriendsTab.tabFriend:
			{
				// Each list is fetched only while it is empty, so returning to a tab reuses cells
				// already built.
				if (_listFriend.Count == 0) {
					StartCoroutine (getListFriend (curPageFriend));
				}
				break;
			}
		case FriendsTab.tabOnline:
			{
				if (_listFriendOnline.Count == 0) {
					StartCoroutine (getListFriendOnline ());
				}
				break;
			}
		// Nothing is fetched for this tab; searching starts from FindFriendAciton.
		case FriendsTab.tabAddFriend:
			{
				break;
			}
		case FriendsTab.tabFriendRequest:
			{
				if (_listFriendRequest.Count == 0) {
					StartCoroutine (getListFriendRequest ());
				}
				break;
			}
		}
	}
	public void OnScrollRectChange(ScrollRect scrollRect){
		float deltaScroll = scrollRect.verticalNormalizedPosition;
		// A value below 0 happens only when the content is pulled past its bottom, which is taken
		// as a request for the next page.
		if (deltaScroll < 0f) {
			// load more
			if (isLoadingPage == false) {
				isLoadingPage = true;
				// This always pages the friend list, whichever tab is showing; the page goes to
				// the friend list.
				curPageFriend = curPageFriend + 1;
				StartCoroutine (getListFriend (curPageFriend));
			}
		}
	}
	public void FindFriendAciton(InputField txtFriend){
		// Empty input sends nothing. Otherwise the raw text goes out, and the reply arrives
		// through pasterDataResponse.
		if (txtFriend.text.Length == 0) {
			return;
		}
		showProgressLoading ("Tìm kiếm ...");
		StartCoroutine (WaitForHttpRequest (RequestDataModel.FindFriend (txtFriend.text)));
	}
}
