/*
 * Fills one cash-out entry from a CashOutModel: its name, its price followed by the configured
 * main currency, and its Id. The Id stays on the component as a public field.
 */
using UnityEngine;
using UnityEngine.UI;
using UIWidgetsSamples;

public class CashOutCompoment : MonoBehaviour {
	[SerializeField]
	public int Id;
	[SerializeField]
	GameObject ImgBG;
	[SerializeField]
	Text Name;
	[SerializeField]
	Text Price;

	public void setDataCashOut(CashOutModel cashOut){
		ListViewImagesComponent img = ImgBG.GetComponent<ListViewImagesComponent> ();

		MPHelper.DebugLog (string.Concat ("url image: ", cashOut.Url));
		// The image is requested only on a local-area (Wi-Fi or cable) connection. On carrier data
		// or no network the background keeps its current image, while name and price are still
		// set.
		if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			ListViewImagesItem itemImg = new ListViewImagesItem ();
			itemImg.Url = cashOut.Url;
			// The item takes its height from the image's current rect, so the loaded picture
			// matches the slot's size.
			itemImg.Height = img.Image.rectTransform.sizeDelta.y;
			img.SetData (itemImg);

		}
		Name.text = cashOut.Name;
		Price.text = MPHelper.FormatMoney (cashOut.Price)+" "+BaseGameController.appConfig.gameConFig.MAIN_CURRENCY;
		Id = cashOut.Id;
	}
}
