/*
 * Drives the loading scene between Home and play: it animates a progress bar and a dotted label,
 * starts loading the GamePlay or Offline scene held unactivated, and moves on once
 * AssetBundleManager reports assets done. In mode 1 it then sends a QuickPlay request and goes to
 * Home only on a command 99 reply with code 1. In mode 2 it fills the bar and lets the preloaded
 * scene activate. If 20 seconds pass first, it shows a failure message and returns to Home.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using AssetBundles;
using UIWidgets;


public class LoadingController : BaseGameController
{
	public Progressbar bar;
	public GameObject textLoading;
	/// <summary>
	/// Counter for the dots animation. The remainder of it divided by five picks the number of
	/// dots.
	/// </summary>
	int temd = 0;
	float TimeOut;// thoi gian time out
	bool isTImeOut;
	bool finishLoading;// da load xong
	// Use this for initialization
	protected override void Start ()
	{
		base.Start ();

		// Starts the bar 20 short of full. Later steps move it to Max - 5 and then to Max.
		bar.Animate(bar.Max - 20);
		StartCoroutine (LoadingText());
		StartCoroutine (loadSceneAsync());
	}
	
	// Update is called once per frame
	protected override void Update ()
	{
		base.Update ();
		// autoJoin sets finishLoading before its first yield, so it is started only once even
		// though this check runs every frame.
		if (!finishLoading && AssetBundleManager.IsDoneAsset ()) {
			StartCoroutine(autoJoin(1.5f));
		}
		// TimeOut adds up frame time from the first Update. TimeOutLoading sets isTImeOut right
		// away, so it also starts only once after 20 s.
		TimeOut += Time.deltaTime;
		if (!isTImeOut && TimeOut > 20f) {
			StartCoroutine (TimeOutLoading ());
		}


	}
	void OnApplicationPause(bool pauseStatus){
		if (pauseStatus == true) {
			StartCoroutine(pingToServer());
		}
	}

	private IEnumerator loadSceneAsync(){
		yield return new WaitForSeconds (0.2f);
		// Both scenes load with activation off, so they wait at the end of loading until
		// allowSceneActivation is set. A mode other than 1 or 2 loads nothing.
		if (BaseGameController.appConfig.modeGame == 1) {
			_loadSceneAsync = SceneManager.LoadSceneAsync ("GamePlay");
			_loadSceneAsync.allowSceneActivation = false;
		} else if (BaseGameController.appConfig.modeGame == 2) {
			_loadSceneAsync = SceneManager.LoadSceneAsync("Offline");
			_loadSceneAsync.allowSceneActivation = false;
		} 
	}
	private IEnumerator TimeOutLoading(){
		isTImeOut = true;
		showNotificationmsg ("Tải dữ liệu không thành công. Vui lòng thử lại!");
		yield return new WaitForSeconds (1f);
		goToScecen ("Home");
		Debug.Log (TimeOut);
	}
	private IEnumerator pingToServer(){
		yield return new WaitForSeconds (0.5f);
		sendDataToSever (RequestDataModel.PingToServer ());

	}
	/// <summary>
	/// thong bao loading
	/// </summary>
	private IEnumerator LoadingText(){
		// Each run waits 0.2 s, sets the label and starts itself again, so the loop lasts as long
		// as the object. For example, temd 7 gives 7 % 5 = 2, which shows "Loading...".
		yield return new WaitForSeconds (0.2f);
		if (temd % 5 == 0) {
			textLoading.GetComponent<Text> ().text = "Loading.";
		} else if (temd % 5 == 1) {
			textLoading.GetComponent<Text> ().text = "Loading..";
		}else if (temd % 5 == 2) {
			textLoading.GetComponent<Text> ().text = "Loading...";
		}else if (temd % 5 == 3) {
			textLoading.GetComponent<Text> ().text = "Loading....";
		}else if (temd % 5 == 4) {
			textLoading.GetComponent<Text> ().text = "Loading.....";
		}
		temd++;
		StartCoroutine (LoadingText ());
	}

	private IEnumerator autoJoin(float delay){
		finishLoading = true;
		if (BaseGameController.appConfig.modeGame == 1) {
			yield return new WaitForSeconds (delay);
			sendDataToSever (RequestDataModel.QuickPlay(myPlayer.userId));
		} else if(BaseGameController.appConfig.modeGame == 2) {
			bar.Value = bar.Max;
			// _loadSceneAsync can still be null when this runs before loadSceneAsync has finished
			// its 0.2 s wait. In that case the Offline scene is loaded through LoadSceneGame
			// instead.
			if (_loadSceneAsync != null) {
				_loadSceneAsync.allowSceneActivation = true;
			} else {
				StartCoroutine(LoadSceneGame("Offline"));
			}
		}
	}

	private IEnumerator PasterDataLogin(IDictionary response){
		string mid = response["0"].ToString();
		int code = Convert.ToInt32(response["1"].ToString());
		// The bar is filled and stopped whatever the result. The scene switches to Home only for
		// a good login: code 1 with ID 99.
		bar.Value = bar.Max;
		bar.Stop ();
		if (code == 1 && int.Parse(mid) == 99) {

			goToScecen("Home");
		}
		yield return null;
	}

	public override void pasterDataResponse (IDictionary response)
	{
		base.pasterDataResponse (response);
		// Drops replies with a null key "1" or a zero code, the same way HomeController does.
		if (response["1"] == null) {
			return;
		}
		string cmd = response["0"].ToString();
		int code = Convert.ToInt32(response["1"].ToString());
		if(code == 0){
			return;
		}
		switch (int.Parse(cmd))
		{
		case 99:
			UnityMainThreadDispatcher.Instance().Enqueue(() =>
				{
					
					StartCoroutine(PasterDataLogin(response));
				});

			break;


		// Commands 9 and 88 only move the bar to 5 short of full.
		case 9:
		case 88:
			bar.Value = bar.Max - 5;

			break;


		default:

			break;
		}		

	}
}
