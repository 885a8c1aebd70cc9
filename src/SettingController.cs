/*
 * Start copies the saved appConfig flags into the three switches. Each change method flips its
 * switch, writes the new state back into appConfig, and saves it immediately.
 */
using UnityEngine;
using UIWidgets;

public class SettingController : MonoBehaviour {
	[SerializeField]
	public Switch _swEffect;
	[SerializeField]
	public Switch _swMusic;
	[SerializeField]
	public Switch _swShark;

	void Start () {
		_swMusic.IsOn = BaseGameController.appConfig .BackGroundSound;
		_swEffect.IsOn = BaseGameController.appConfig .Effect;
		_swShark.IsOn = BaseGameController.appConfig.Vibrate;
	}

	public void changeSound(){
		// The switch is flipped in code, so this handler is the source of the toggle, not a
		// listener to it.
		_swMusic.IsOn = !_swMusic.IsOn;
		if (_swMusic.IsOn) {
			// Background music is turned on or off by activating or deactivating the shared
			// MusicBg object.
			BaseGameController.MusicBg.SetActive (true);
		} else {
			BaseGameController.MusicBg.SetActive (false);
		}
		BaseGameController.appConfig.BackGroundSound = _swMusic.IsOn;
		BaseGameController.appConfig.SaveAppConfig();
	}

	public void changeVibrate(){
		_swShark.IsOn = !_swShark.IsOn;
		BaseGameController.appConfig .Vibrate = _swShark.IsOn;
		BaseGameController.appConfig .SaveAppConfig();
	}

	public void changeEffect(){
		_swEffect.IsOn = !_swEffect.IsOn;
		BaseGameController.appConfig .Effect = _swEffect.IsOn;
		BaseGameController.appConfig .SaveAppConfig();
	}
}
