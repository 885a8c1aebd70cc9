/*
 * Runs the Facebook missions: share, account link and app invite. Each action returns early if its
 * saved player flag is already set. Otherwise it records itself in lastAction and either runs
 * directly or calls FB.Init, whose InitCallback resumes the pending action. Successful callbacks
 * send a request to the server. UpdateFbMission then marks the mission named by lastAction as
 * done, both in the UI and in the saved player data.
 */
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MissionController : MonoBehaviour {

    [SerializeField]
    public GameObject _ListMission;

    [SerializeField]
    public GameObject SyncFBObject;

    [SerializeField]
    public GameObject ShareFBObject;

    [SerializeField]
    public GameObject InvitedFBObject;

    /// <summary>
    /// This is the only record of which action InitCallback and UpdateFbMission should complete.
    /// Starting another action before a reply changes which mission gets marked.
    /// </summary>
    FBAction lastAction = FBAction.NoAction;

    [SerializeField]
    public Dictionary<int, MissionModel> listMission = new Dictionary<int, MissionModel>();
    enum FBAction
    {
        NoAction,
        SyncFbAction,
        InvitedAction,
        ShareAction
    }

    // Use this for initialization
    void Start () {
        // Takes the same dictionary instance that MissionManager holds, so status changes made
        // there show here.
        listMission = MissionManager.GetInstance().listMission;
        StartCoroutine(CheckFbMission());
    }

    /// <summary>
    /// All the work runs synchronously when the coroutine starts; it then yields once.
    /// </summary>
    IEnumerator CheckFbMission()
    {
        ShareFBObject.GetComponent<MissionItemController>().UpdateMission(MissionManager.GetInstance().playerData.shareFb);
        SyncFBObject.GetComponent<MissionItemController>().UpdateMission(MissionManager.GetInstance().playerData.SyncFb);
        InvitedFBObject.GetComponent<MissionItemController>().UpdateMission(MissionManager.GetInstance().playerData.invited);
        yield return true;
    }

    /// <summary>
    /// Loads the MissionItem prefab asynchronously and creates one row per mission under
    /// _ListMission. If the prefab fails to load, no rows are created.
    /// </summary>
    IEnumerator LoadListMission()
    {
        ResourceRequest request = Resources.LoadAsync("UI/MissionItem", typeof(GameObject));
        yield return request;
        if (request.asset != null)
        {
            foreach (var _mission in listMission)
            {
                MissionModel mission = _mission.Value;
                GameObject MissionItem = Instantiate((GameObject)request.asset);
                MissionItem.transform.SetParent(_ListMission.transform);
                MissionItem.GetComponent<MissionItemController>().UpdateData(mission);
                // SetParent keeps the world scale by default, which changes the local scale under
                // a scaled canvas, so it is reset to 1.
                MissionItem.transform.localScale = new Vector3(1, 1, 1);

            }
        }
    }
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Does nothing once the account is linked. When the SDK is not yet initialised, this call only
    /// runs FB.Init, and InitCallback starts the login.
    /// </summary>
    public void SyncFbAccount()
    {
        if (MissionManager.GetInstance().playerData.SyncFb)
        {
            return;
        }

        lastAction = FBAction.SyncFbAction;
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(InitCallback);
        }
        else
        {
            // Only public_profile is requested; the user ID from the access token is all this code
            // uses.
            var perms = new List<string>() { "public_profile" };
            FB.LogInWithReadPermissions(perms, LoginWithFBCallBack);
        }
    }

    public void LoginWithFBCallBack(ILoginResult result)
    {
        // Success is judged by FB.IsLoggedIn, not by the contents of result.
        if (FB.IsLoggedIn)
        {
            AccessToken aToken = AccessToken.CurrentAccessToken;
            Debug.Log("FB ID: " + aToken.UserId);
            UDPConnection.getInstance().sendRequest(RequestDataModel.SyncFacebookID(aToken.UserId));
        }
    }

    public void ShareFbAction()
    {
        if (MissionManager.GetInstance().playerData.shareFb)
        {
            return;
        }

        lastAction = FBAction.ShareAction;
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(InitCallback);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
            FacebookDelegate<IShareResult> callback = ShareCallback;
            // Shares a link with the other FeedShare arguments left empty; ShareCallback handles
            // the outcome.
            FB.FeedShare(
                string.Empty,
                new System.Uri("https://www.facebook.com/000000000000000"),
                string.Empty,
                string.Empty,
                string.Empty,
                null,
                string.Empty,
                callback);
        }
    }

    private void InitCallback()
    {
        // Only the three recorded actions resume here; with NoAction, initialisation ends after
        // ActivateApp.
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
            // Continue with Facebook SDK
            switch (lastAction)
            {
                
                case FBAction.SyncFbAction:
                    FB.LogInWithReadPermissions(new List<string>() { "public_profile" }, LoginWithFBCallBack);
                    break;
                case FBAction.InvitedAction:
                    FB.Mobile.AppInvite(new System.Uri("https://fb.me/000000000000000"), new System.Uri("http://i.imgur.com/zkYlB.jpg"), AppInviteCallback);
                    break;
                case FBAction.ShareAction:
                    FacebookDelegate<IShareResult> callback = ShareCallback;
                    FB.FeedShare(
                        string.Empty,
                        new System.Uri("https://developers.facebook.com/"),
                        string.Empty,
                        string.Empty,
                        string.Empty,
                        null,
                        string.Empty,
                        callback);
                    break;
            }
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }


    void ShareCallback(IShareResult result)
    {
        // A cancelled share is treated like an error, so no gift request is sent.
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else
        {
            Debug.Log("ShareLink success!");
            // The share success sends gift code 2; an invite success sends code 1.
            UDPConnection.getInstance().sendRequest(RequestDataModel.GetFacebookGift(2));
        }
    }

    public void InvitedFbAction()
    {
        if (MissionManager.GetInstance().playerData.invited)
        {
            return;
        }

        lastAction = FBAction.InvitedAction;
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(InitCallback);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
            FB.Mobile.AppInvite(
               new System.Uri("https://fb.me/000000000000000"), new System.Uri("http://i.imgur.com/zkYlB.jpg"),  AppInviteCallback);
        }
    }

    void AppInviteCallback(IAppInviteResult result)
    {
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("AppInviteCallback Error: " + result.Error);
        }
        else
        {
            Debug.Log("AppInviteCallback success! " + Facebook.Unity.Utilities.ToJson(result.ResultDictionary));
            UDPConnection.getInstance().sendRequest(RequestDataModel.GetFacebookGift(1));
        }
    }

    /// <summary>
    /// Starting CheckFbMission first reloads all three rows from the saved flags synchronously. The
    /// switch then overrides the row for lastAction with the finished state and saves all flags.
    /// With NoAction, nothing is saved.
    /// </summary>
    public void UpdateFbMission()
    {
        StartCoroutine(CheckFbMission());
        switch (lastAction)
        {
            case FBAction.InvitedAction:
                InvitedFBObject.GetComponent<MissionItemController>().UpdateMission(true);
                MissionManager.GetInstance().playerData.invited = true;
                MissionManager.GetInstance().savePlayerSaveModel();
                break;
            case FBAction.ShareAction:
                ShareFBObject.GetComponent<MissionItemController>().UpdateMission(true);
                MissionManager.GetInstance().playerData.shareFb = true;
                MissionManager.GetInstance().savePlayerSaveModel();
                break;
            case FBAction.SyncFbAction:
                SyncFBObject.GetComponent<MissionItemController>().UpdateMission(true);
                MissionManager.GetInstance().playerData.SyncFb = true;
                MissionManager.GetInstance().savePlayerSaveModel();
                break;
        }
    }
}
