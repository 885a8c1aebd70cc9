/*
 * Handles menu buttons for extra games. One opens the configured external URL with the client type
 * in its "type" query parameter. The other loads LuckySpinScene.
 */
using UnityEngine;

public class MiniGameComponent : MonoBehaviour {

	public void gamebaiAction(){
		Application.OpenURL(BaseGameController.appConfig.gameConFig.gamebaiUrl+"?type="+BaseGameController.appConfig.ClientType);
	}

	public void VongQuayAction(){
		BaseGameController.topController.goToScecen ("LuckySpinScene");
	}

	public void OpenLinkJSPlugin(string link){
	}
}
