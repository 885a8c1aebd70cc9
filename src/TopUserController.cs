/*
 * Runs a four-tab leaderboard in which each tab stands for one TopUserType. changeTab maps the
 * selected tab's name to a type. If that tab's list is still empty, it queues the type, sends
 * getTopUser and shows Loading. When a command 93 reply arrives, pasterDataResponse queues work on
 * the main thread. PasterDataTopUser takes the oldest queued type and fills that tab with one cell
 * per player, and HideLoading hides the indicator after 0.1 seconds. Pausing the app sends a ping
 * after half a second.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UIWidgets;

public class TopUserController : BaseGameController {
	[SerializeField]
	public GameObject TabCustom;
	[SerializeField]
	public GameObject TopCell;
	[SerializeField]
	public GameObject _Tabs;
	[SerializeField]
	public GameObject Tabtranform;
	[SerializeField]
	public GameObject Loading;
	/// <summary>
	/// The order is fixed: 0 is money, 1 level, 2 boss kills and 3 arena. createUI and
	/// PasterDataTopUser both index it, so it needs at least four entries.
	/// </summary>
	public List<GameObject> listTab = new List<GameObject> ();

    private TopUserType _topType = TopUserType.TopMoney;
    // the types asked for, whose replies have not come yet
    private Queue<TopUserType> _requestedTypes = new Queue<TopUserType>();

	protected override void Start()
	{
		base.Start();
	}
	

	protected override void Update () {
		base.Update ();
	}

    /// <summary>
    /// Only pausing triggers the ping; resuming does nothing here.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) {
            StartCoroutine(pingToServer());
        }
    }

    IEnumerator pingToServer()
    {
        yield return new WaitForSeconds(0.5f);
        sendDataToSever(RequestDataModel.PingToServer());

    }

    IEnumerator createUI()
	{
		yield return new WaitForSeconds (0.1f);
		Tab header1 = new Tab();
		// These tab names are the exact strings that changeTab compares, so renaming a tab means
		// changing both places.
		header1.Name = "Đại Gia";
		header1.TabObject =listTab[0];

		Tab header2 = new Tab();
		header2.Name = "Cao Thủ";
		header2.TabObject =listTab[1];

		Tab header3 = new Tab();
		header3.Name = "Diệt Boss";
		header3.TabObject =listTab[2];

		Tab header4 = new Tab();
		header4.Name = "Đấu Trường";
		header4.TabObject =listTab[3];

		Tab[] header = new Tab[4];
		header[0] = header1;
		header[1] = header2;
		header[2] = header3;
		header[3] = header4;


		_Tabs.GetComponent<Tabs>().setTabHeader(header);
	}
	public void changeTab()
	{
		var tabs = _Tabs.GetComponent<Tabs> ();
        Debug.Log("changeTab: " + tabs.SelectedTab.Name);
        var tabName = tabs.SelectedTab.Name;
		if (tabName == "Đại Gia") {
            _topType = TopUserType.TopMoney;
            
            // A tab that already has rows sends no request, though _topType is still updated. A
            // list is therefore fetched at most once while its cells remain.
            if (listTab.Count > 0 && listTab[0].GetComponent<TabCustom>().list.transform.childCount > 0)
				{
					return;
				}

        } else if (tabName == "Cao Thủ"){
            _topType = TopUserType.TopLevel;
            if (listTab.Count > 0 && listTab[1].GetComponent<TabCustom>().list.transform.childCount > 0)
				{
					return;
				}
			
		}else if (tabName == "Diệt Boss"){
            _topType = TopUserType.TopKillBoss;
            if (listTab.Count > 0 && listTab[2].GetComponent<TabCustom>().list.transform.childCount > 0)
				{
					return;
				}
		}else if (tabName == "Đấu Trường"){
            _topType = TopUserType.TopArena;
            if (listTab.Count > 0 && listTab[3].GetComponent<TabCustom>().list.transform.childCount > 0)
				{
					return;
				}
		}

		// PasterDataTopUser fills the tab of the type asked for, whichever tab shows when it comes.
		_requestedTypes.Enqueue(_topType);
		// The enum's integer value is sent as the leaderboard type.
		sendDataToSever (RequestDataModel.getTopUser((int)_topType));
		Loading.SetActive (true);
	}

	 IEnumerator PasterDataTopUser(IDictionary response){
		IList listPlayer = (IList)response ["d"];
		// Dequeue throws if a 93 reply arrives with no request waiting. A reply with an empty list
		// still uses up one queued type.
		TopUserType requestedType = _requestedTypes.Dequeue();
		for(int i = 0; i < listPlayer.Count ; i++){
			IDictionary playerData =( IDictionary)listPlayer[i];
			TopUserModel _topUserData = new TopUserModel();
			_topUserData.PasterRespone(playerData);
			GameObject _topCell = Instantiate(TopCell);
            _topUserData.topType = requestedType;
            _topCell.GetComponent<TopUserCell>().setData(_topUserData);
            switch (requestedType)
            {
                case TopUserType.TopMoney:
                    _topCell.transform.SetParent(listTab[0].GetComponent<TabCustom>().list.transform);
                    break;
                case TopUserType.TopLevel:
                    _topCell.transform.SetParent(listTab[1].GetComponent<TabCustom>().list.transform);
                    break;
                case TopUserType.TopKillBoss:
                    _topCell.transform.SetParent(listTab[2].GetComponent<TabCustom>().list.transform);
                    break;
                case TopUserType.TopArena:
                    _topCell.transform.SetParent(listTab[3].GetComponent<TabCustom>().list.transform);
                    break;
            }
			// Scale is reset to 1 because SetParent keeps world scale by default, which can change
			// local scale under a scaled parent.
			_topCell.transform.localScale = new Vector3(1F,1F,1F);

		}

		yield return null;
	}

	public override void pasterDataResponse(IDictionary response) {
		base.pasterDataResponse(response);
		if (response["1"] == null)
		{
			return;
		}
		string cmd = response["0"].ToString();
		int err = Convert.ToInt32(response["1"].ToString());
        
        // An err of 0 hides Loading, but it does not return, so the command switch below still
        // runs.
        if (err == 0){
			UnityMainThreadDispatcher.Instance().Enqueue(delegate() {
				StartCoroutine(HideLoading());
			});
		}

        switch (int.Parse(cmd))
        {
            case 93:
                UnityMainThreadDispatcher.Instance().Enqueue(delegate () {
                    StartCoroutine(PasterDataTopUser(response));
                    // Loading is hidden once the rows are added, whatever the err value.
                    StartCoroutine(HideLoading());
                });
                break;
        }
    }

	IEnumerator HideLoading(){
		yield return new WaitForSeconds (0.1f);
		Loading.SetActive (false);
	}

}
