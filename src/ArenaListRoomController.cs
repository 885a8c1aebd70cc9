/*
 * Drives the arena room-list screen: it requests room lists from the server per tab, fills one of
 * three cached lists from each reply, and rebuilds the matching container with room cells. Server
 * replies arrive through pasterDataResponse, which parses data right away but queues scene and UI
 * changes into ExecuteOnMainThread, and FixedUpdate drains that queue. curType tracks the visible
 * tab and lastRoomSelect the previous one, so a failed list request can switch back. The gameplay
 * scene is preloaded with activation held off, and a join reply (message 18) either releases it or
 * loads it directly if the preload has not started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class ArenaListRoomController : BaseGameController
{
    [SerializeField]
    public GameObject RoomCell;

    [SerializeField]
    public GameObject listTaDienUI;

    [SerializeField]
    public GameObject listDiaChuUI;

    [SerializeField]
    public GameObject listVipUI;
    
    [SerializeField]
    public GameObject LoadingData;

    [SerializeField]

    public GameObject TabTaDien;
    [SerializeField]
    public GameObject TabDiaChu;
    [SerializeField]
    public GameObject TabVip;

    [SerializeField]
    public GameObject BtnTaDien;
    [SerializeField]
    public GameObject BtnDiaChu;
    [SerializeField]
    public GameObject BtnVip;
    
    /// <summary>
    /// Cached room models per tab, filled from list replies and read by loadListRoomUI; a tab's
    /// cache is cleared whenever a new list is requested for it.
    /// </summary>
    [SerializeField] private List<RoomModel> listRoomTaDien = new List<RoomModel>();
    [SerializeField] private List<RoomModel> listRoomDiaChu = new List<RoomModel>();
    [SerializeField] private List<RoomModel> listRoomVip = new List<RoomModel>();


    /// <summary>
    /// Set by loadScenePlayAsync and stays null for the first half second, until the preload is
    /// started.
    /// </summary>
    AsyncOperation loadGamePlayScene;
    /// <summary>
    /// Actions queued by pasterDataResponse and run in order by FixedUpdate, so scene and UI
    /// changes from replies run from Unity's update loop.
    /// </summary>
    Queue<System.Action> ExecuteOnMainThread = new Queue<System.Action>();

    private RoomType curType = RoomType.TaDien;


    /// <summary>
    /// Tab that was active before the last switch; copied back into curType when a list request
    /// comes back with status 0.
    /// </summary>
    private RoomType lastRoomSelect = RoomType.TaDien;
    // Start is called before the first frame update
  protected override void Start()
    {
        base.Start();
        StartCoroutine(LoadDataUser());
        // Sends -1 rather than a RoomType value; whichever type the reply carries in key b becomes
        // the shown tab, as handled in case 17.
        sendDataToSever(RequestDataModel.GetListRoom(-1));
        StartCoroutine(loadScenePlayAsync());
    }

    protected override void Update()
    {
        base.Update();
    }

    void FixedUpdate()
    {
        // Drains the whole queue each physics step; actions enqueued while draining also run in
        // this same loop.
        while (ExecuteOnMainThread.Count > 0)
        {
            ExecuteOnMainThread.Dequeue().Invoke();
        }
    }

    IEnumerator loadScenePlayAsync()
    {

        // Until this delay ends, loadGamePlayScene is null and a join reply falls back to a
        // blocking LoadScene.
        yield return new WaitForSeconds(0.5f);
        loadGamePlayScene = SceneManager.LoadSceneAsync("ArenaGamePlayScene");
        // Loading continues in the background, but the scene stays inactive until
        // allowSceneActivation is set true in the message 18 handler.
        loadGamePlayScene.allowSceneActivation = false;

    }

    IEnumerator LoadDataUser()
    {
        // Short wait before looking up the Player-tagged object and its HomePlayerController,
        // which this method uses without null checks.
        yield return new WaitForSeconds(0.2f);
        GameObject user = GameObject.FindGameObjectWithTag("Player");
        HomePlayerController homePlayer = user.GetComponent<HomePlayerController>();
        homePlayer.UserName.GetComponent<Text>().text = BaseGameController.myPlayer.UserName;
        homePlayer.LblDiamon.GetComponent<Text>().text = MPHelper.FormatMoney(BaseGameController.myPlayer.diamon);
        
        // The avatar URL is only passed to the image component when the device reports a
        // local-area network connection, not on carrier data.
        if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            UIWidgetsSamples.ListViewImagesComponent _image = user.GetComponent<UIWidgetsSamples.ListViewImagesComponent>();
            UIWidgetsSamples.ListViewImagesItem avatar = new UIWidgetsSamples.ListViewImagesItem();
            avatar.Url = BaseGameController.myPlayer.getAvatarUrl();
            avatar.Height = 70;
            _image.SetData(avatar);
        }
    }

    public void BackAction()
    {
        goToScecen("Home");
    }

    public void RefreshAction(){
        // Clears all three caches but requests only the current tab; the other tabs refill when
        // they are next selected.
        LoadingData.SetActive(true);
        listRoomTaDien.Clear();
        listRoomDiaChu.Clear();
        listRoomVip.Clear();
        sendDataToSever(RequestDataModel.GetListRoom((int) curType));
    }
    
    public void QuickPlay(){
        showProgressLoading("Tìm phòng...");
        // Joins with an empty room id instead of a chosen one; the reply is handled in
        // pasterDataResponse like any other join.
        sendDataToSever(RequestDataModel.JoinRoom(string.Empty));
    }
    /// <summary>
    /// Loads the tab sprites on each call and, for curType, shows the selected sprite on its button
    /// and activates only its panel. TaDien and Vip share the tab1 sprites while DiaChu uses tab2;
    /// a value outside the three cases changes nothing.
    /// </summary>
    void setTabState(){
        Sprite bg_tabSelect = Resources.Load<Sprite>("Image/DauTruong/btn_arena_tab1_select");
        Sprite btn_tabNormal = Resources.Load<Sprite>("Image/DauTruong/btn_arena_tab1_normal");
        Sprite btn_tabGameDiaChuNormal = Resources.Load<Sprite>("Image/DauTruong/btn_arena_tab2_normal");
        Sprite btn_tabGameDiaChuSelect = Resources.Load<Sprite>("Image/DauTruong/btn_arena_tab2_select");

        switch (curType)
        {
            case RoomType.TaDien:
            {
                BtnTaDien.GetComponent<Image>().sprite = bg_tabSelect;
                BtnDiaChu.GetComponent<Image>().sprite = btn_tabGameDiaChuNormal;
                BtnVip.GetComponent<Image>().sprite = btn_tabNormal;
                TabTaDien.SetActive(true);
                TabDiaChu.SetActive(false);
                TabVip.SetActive(false);

                break;
            }
            case RoomType.DiaChu:
            {
                BtnTaDien.GetComponent<Image>().sprite = btn_tabNormal;
                BtnDiaChu.GetComponent<Image>().sprite = btn_tabGameDiaChuSelect;
                BtnVip.GetComponent<Image>().sprite = btn_tabNormal;
                TabTaDien.SetActive(false);
                TabDiaChu.SetActive(true);
                TabVip.SetActive(false);

                break;
            }
            case RoomType.Vip:
            {
                BtnTaDien.GetComponent<Image>().sprite = btn_tabNormal;
                BtnDiaChu.GetComponent<Image>().sprite = btn_tabGameDiaChuNormal;
                BtnVip.GetComponent<Image>().sprite = bg_tabSelect;
                TabTaDien.SetActive(false);
                TabDiaChu.SetActive(false);
                TabVip.SetActive(true);

                break;
            }
        }
    }
    public void TaDienSelect(){

        if (curType == RoomType.TaDien)
        {
            return;
        }

        // The previous tab is saved before switching so a status 0 reply to the list request can
        // restore it.
        lastRoomSelect = curType;
        curType = RoomType.TaDien;
        setTabState();
        LoadingData.SetActive(true);
        sendDataToSever(RequestDataModel.GetListRoom((int)RoomType.TaDien));
        // Cleared here and refilled when the reply reaches case 17 in pasterDataResponse.
        listRoomTaDien.Clear();
    }
    public void DiaChuSelect()
    {
        MPHelper.DebugLog("DiaChuSelect");

        if (curType == RoomType.DiaChu)
        {
            return;
        }

        lastRoomSelect = curType;
        curType = RoomType.DiaChu;
        setTabState();
        LoadingData.SetActive(true);
        sendDataToSever(RequestDataModel.GetListRoom((int)RoomType.DiaChu));
        listRoomDiaChu.Clear();
    }
    public void VipSelect()
    {
        MPHelper.DebugLog("VipSelect");

        if (curType == RoomType.Vip)
        {
            return;
        }

        lastRoomSelect = curType;

        curType = RoomType.Vip;
        // Same steps as TaDienSelect, except setTabState runs after the request instead of before
        // it.
        LoadingData.SetActive(true);
        sendDataToSever(RequestDataModel.GetListRoom((int)RoomType.Vip));
        listRoomVip.Clear();
        setTabState();
    }
    public override void pasterDataResponse(System.Collections.IDictionary response)
    {
        base.pasterDataResponse(response);

        // Key 0 holds the message id and key 1 the status; replies without a status are dropped
        // after the base class has handled them.
        if (response["1"] == null)
        {
            return;
        }
        var mid = response["0"].ToString();
        int status = System.Convert.ToInt32(response["1"].ToString());
        // Status 0 counts as a failure only for message 17, where the tab switch is undone and the
        // loading overlay hidden. Status 2 opens the money popup for any message; every other
        // status is handled per message id below.
        if (status == 0)
        {
            if (int.Parse(mid) == 17)
            {
                curType = lastRoomSelect;
                ExecuteOnMainThread.Enqueue(() => {
                    LoadingData.SetActive(false);
                    setTabState();
                });
        
            }
        }
        else if(status == 2){
            ExecuteOnMainThread.Enqueue(() => {
                MoneyPopupAction();
            });
        }
        else
        {
            switch (int.Parse(mid))
            {
                case 17:
                {
                    // The type comes from key b, not curType, so the reply fills the list it
                    // names. Example: b = 2 with three room strings adds models numbered stt 1, 2,
                    // 3 to listRoomDiaChu.
                    int type = short.Parse(response["b"].ToString());
                    ExecuteOnMainThread.Enqueue(() => {
                        curType = (RoomType)type;
                        lastRoomSelect = curType;
                        setTabState();
                    });
                    // Key a is cast to a list and each entry to a string holding one room, parsed
                    // by RoomModel.PasterRespone.
                    IList rooms = (IList)(response["a"]);
                    int stt = 1;
                    foreach (string json in rooms)
                    {
                        RoomModel model = new RoomModel();
                        model.PasterRespone(json);
                        model.stt = stt;
                        
                        
                        stt += 1;
                        // A type outside 1 to 3 adds nothing, and loadListRoomUI then builds no
                        // cells.
                        switch (type)
                        {
                            case (int)RoomType.TaDien:
                                listRoomTaDien.Add(model);
                                break;
                            case (int)RoomType.DiaChu:
                                listRoomDiaChu.Add(model);
                                break;
                            case (int)RoomType.Vip:
                                listRoomVip.Add(model);
                                break;
                        }

                    }
                    
                    Debug.Log("loadListRoomUI: " + listRoomTaDien.Count + "--" + listRoomDiaChu.Count + "--" + listRoomVip.Count);
                    // The UI rebuild is queued after the lists are filled, so loadListRoomUI reads
                    // the complete cache.
                    ExecuteOnMainThread.Enqueue(() => {
                        StartCoroutine(loadListRoomUI(type));
                    });
                    break;
                }
                case 82:
                {
                    ExecuteOnMainThread.Enqueue(() => {
                        GameObject user = GameObject.FindGameObjectWithTag("Player");
                        HomePlayerController homePlayer = user.GetComponent<HomePlayerController>();
                        // Shows myPlayer.Money rather than any field of this reply.
                        homePlayer.Money.GetComponent<Text>().text = MPHelper.FormatMoney(myPlayer.Money);
                    });
                    break;
                }
                case 18: //load thong tin chi tiet phòng
                {
                    JoinGameArenaModel joinGame = new JoinGameArenaModel();
                    joinGame.PasterRespone(response);
                    // Parsed and stored in GlobalData right away; only the scene change waits for
                    // the queue.
                    GlobalData.joinGameArena = joinGame;
                    ExecuteOnMainThread.Enqueue(() => {
                        if (loadGamePlayScene != null)
                        {
                            // Releases the preloaded scene; if the preload never started,
                            // LoadScene loads it synchronously instead.
                            loadGamePlayScene.allowSceneActivation = true;
                        }
                        else
                        {
                            SceneManager.LoadScene("ArenaGamePlayScene");
                        }
                        
                    });
                    break;
                }
            }
        }
        

       
    }
    
    IEnumerator loadListRoomUI(int type)
    {
        Debug.Log("loadListRoomUI: ");

        // Stays an empty list for an unknown type, so no cells are built and the overlay is just
        // hidden.
        var _listRoom = new List<RoomModel>();
        switch (type)
        {
            case (int)RoomType.TaDien:
                _listRoom = listRoomTaDien;
                foreach (Transform child in listTaDienUI.transform)
                {
                    // Destroy is deferred to the end of the frame, so old cells still exist while
                    // new ones are added in this same call.
                    GameObject.Destroy(child.gameObject);
                }
                break;
            case (int)RoomType.DiaChu:
                _listRoom = listRoomDiaChu;
                foreach (Transform child in listDiaChuUI.transform)
                {
                    GameObject.Destroy(child.gameObject);
                }
                break;
            case (int)RoomType.Vip:
                _listRoom = listRoomVip;
                foreach (Transform child in listVipUI.transform)
                {
                    GameObject.Destroy(child.gameObject);
                }
                break;
        }
        Debug.Log("loadListRoomUI: " + _listRoom.Count + "type: " + curType);
        int roomID;
        for (int i = 0; i < _listRoom.Count; i++)
        {

            RoomModel _roomModel = _listRoom[i];
            GameObject _RoomCell = Instantiate(RoomCell);
            _RoomCell.GetComponent<RoomCellController>().UpdateData(_roomModel);
            Button tempButton = _RoomCell.GetComponent<Button>();
            roomID = _roomModel.roomID;
            // The button's GameObject is named with the room id; selectCell reads that name from
            // the current selection to pick the room to join.
            tempButton.name = roomID.ToString();
            switch (type)
            {
                case (int)RoomType.TaDien:
                    // The parent matches the type's container, mirroring the clearing switch
                    // above.
                    _RoomCell.transform.SetParent(listTaDienUI.transform);
                    break;
                case (int)RoomType.DiaChu:
                    _RoomCell.transform.SetParent(listDiaChuUI.transform);
                    break;
                case (int)RoomType.Vip:
                    _RoomCell.transform.SetParent(listVipUI.transform);
                    break;
            }
    
            // SetParent keeps the world transform by default, so local scale is reset to 1 to undo
            // any scaling from the parent.
            _RoomCell.transform.localScale = new Vector3(1, 1, 1);
            tempButton.onClick.AddListener(() =>
            {
                selectCell(roomID.ToString());
            });
        }
        Debug.Log("loadListRoomUI");
        // The overlay stays up a further 0.2 seconds after the cells are created before it is
        // hidden.
        yield return new WaitForSeconds(0.2f);
        LoadingData.SetActive(false);
    }

    /// <summary>
    /// Takes the room id from the name of the currently selected UI object, set in loadListRoomUI,
    /// and sends a join request; a successful reply arrives as message 18.
    /// </summary>
    void selectCell(string roomID){
        Debug.Log("selectRoom " + EventSystem.current.currentSelectedGameObject.name);

        showProgressLoading("Vào phòng...");
        sendDataToSever(RequestDataModel.JoinRoom(EventSystem.current.currentSelectedGameObject.name));
    }

    /// <summary>
    /// These values must match the server's list type ids.
    /// </summary>
    private enum RoomType
    {
        /// <summary>
        /// Cast to int for GetListRoom and compared with the reply's key b in pasterDataResponse
        /// and loadListRoomUI.
        /// </summary>
        TaDien = 1,
        DiaChu = 2,
        Vip = 3
    }
}
