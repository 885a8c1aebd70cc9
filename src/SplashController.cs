/*
 * Runs the splash screen while the game loads. Start checks for internet. Offline, it fills the
 * bar and queues AssetBundle.SetActive(true) on the main thread. Online, it moves the bar to Max -
 * 10 and requests the app config. In both cases it starts the dot animation and preloads the
 * "Login" scene without letting it activate. Update polls the asset bundle manager, and once it
 * reports done, homeScenen waits two seconds, fills the bar and lets Login activate. Server
 * replies 98 and 99 also lead to homeScenen. Awake starts Facebook setup after half a second.
 */
using UnityEngine;
using System;
using System.Collections;
using UIWidgets;
using UnityEngine.UI;
using Facebook.Unity;

public class SplashController : BaseGameController
{
	public Progressbar bar;
	public GameObject textLoading;
	/// <summary>
	/// Counts animation ticks; temd % 5 picks a label with one to five dots.
	/// </summary>
	int temd = 0;
	private AsyncOperation _loadHomeScene;

	/// <summary>
	/// Update polls the asset manager only while this is false, and only autoLogin2 sets it.
	/// </summary>
	bool finishLoading = false;

	protected override void Start () {
		base.Start ();
		if (!SYSAZAClientUtil.checkInternetAvail())
		{
			bar.Animate(100);
			_playOffline = true;
			// The dispatcher runs the delegate later on Unity's main thread.
			UnityMainThreadDispatcher.Instance().Enqueue(delegate() {
				AssetBundle.SetActive(true);
			});
			
		}
		else
		{
			bar.Animate(bar.Max - 10);
			StartCoroutine (autoLogin (0.5f));
			_playOffline =false;
		}
        
        StartCoroutine (LoadingText ());
		StartCoroutine (LoadcachedHomescene ());
	}

    void Awake()
    {
        StartCoroutine(FbInit());
    }

    IEnumerator FbInit()
    {
        yield return new WaitForSeconds(0.5f);
        // Initializes the Facebook SDK the first time; if it is already initialized, it only logs
        // an app activation.
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {

            // Signal an app activation App Event
            FB.ActivateApp();
            
        }
        else
        {
            MPHelper.DebugLog("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        // Setting timeScale to 0 freezes time-based updates while Facebook UI covers the game.
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {

            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    IEnumerator LoadcachedHomescene(){
		yield return new WaitForSeconds (0.15f);
		_loadHomeScene = Application.LoadLevelAsync("Login");
		// The scene loads in the background but waits here until homeScenen sets
		// allowSceneActivation to true.
		_loadHomeScene.allowSceneActivation = false;
	}
	IEnumerator LoadingText(){
		yield return new WaitForSeconds (0.2f);
		if (temd % 5 == 0) {
			textLoading.GetComponent<Text>().text = "Loading.";
		} else if (temd % 5 == 1) {
			textLoading.GetComponent<Text>().text = "Loading..";
		} else if (temd % 5 == 2) {
			textLoading.GetComponent<Text>().text = "Loading...";
		} else if (temd % 5 == 3) {
			textLoading.GetComponent<Text>().text = "Loading....";
		} else if (temd % 5 == 4) {
			textLoading.GetComponent<Text>().text = "Loading.....";
		}

		temd ++;
		// The coroutine restarts itself, so the label changes every 0.2 seconds for as long as the
		// object lives.
		StartCoroutine (LoadingText ());
	}


    protected  override void Update()
    {
        base.Update();
        
        if(!finishLoading)
        if (AssetBundles.AssetBundleManager.IsDoneAsset())
        {
            StartCoroutine(homeScenen());
        }
    }

	IEnumerator homeScenen() {
		yield return new WaitForSeconds (2F);
		bar.Value = bar.Max;
		// If the preload has not started yet (it waits 0.15 seconds), the scene is opened
		// directly.
		if(_loadHomeScene != null)
		{
			_loadHomeScene.allowSceneActivation = true;
		}
		else
		{
			goToScecen("Login");
		}

	}
	public IEnumerator autoLogin(float delay) {
		// The config request runs in its own coroutine; the delay that follows does nothing
		// further.
		StartCoroutine(WaitForHttpRequest(RequestDataModel.GetAppConfig()));
		yield return new WaitForSeconds (delay); 
	}

    public IEnumerator autoLogin2(float delay) {
		finishLoading =true;
		yield return new WaitForSeconds (delay); 
		if (!SYSAZAClientUtil.checkInternetAvail())
		{
			StartCoroutine(homeScenen());		
		}
	}

	public IEnumerable StartLoading(){
		yield return new WaitForSeconds (1F); 
	}

	IEnumerator PasterDataLogin(IDictionary response){
		bar.Animate (100);
		yield return null;

	}

	public override void pasterDataResponse (IDictionary response)
	{
		base.pasterDataResponse (response);
		// Replies without a "1" entry are ignored. An err of 0 also returns before the command
		// switch, so 98 and 99 are handled only when err is non-zero.
		if (response ["1"] == null) {
			return;
		}
		string cmd = response ["0"].ToString ();
		int err = Convert.ToInt32 (response ["1"].ToString ());
		if (err == 0) {
			return;
		}
		// int.Parse throws if the command is not numeric.
		switch (int.Parse(cmd)) {
		case 99:
			UnityMainThreadDispatcher.Instance ().Enqueue(delegate() {
				StartCoroutine(PasterDataLogin(response));
				StartCoroutine(homeScenen());
			});
			break;
		case 98:
			UnityMainThreadDispatcher.Instance().Enqueue(delegate() {
				bar.Animate (100);
				StartCoroutine(homeScenen());
			});
			break;
		}

		
	}
	
}
