/*
 * Offline item shop. A toggle's GameObject name picks the tab, and LoadItemDetail draws the
 * sprite, text, price and owned count for that tab. BuyItemAction spends diamonds and adds one of
 * the item. It then refreshes FishController.playOffline's counts, saves the player's offline
 * data, and redraws the balances and details.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopOfflineController : MonoBehaviour {
	private enum ShopTab{
		TabItemBomd,
		TabITemMoiCau,
		TabItemLightning
	}

	/// <summary>
	/// Defaults to the first enum value, TabItemBomd, so Start shows the bomb item.
	/// </summary>
	private ShopTab curTab;
	[SerializeField]
	private Image ImgItem;
	[SerializeField]
	private Text lblDetail;
	[SerializeField]
	private Text lblNumb;
	[SerializeField]
	private Text lblPrice;
	[SerializeField]
	private Sprite bomd;
	[SerializeField]
	private Sprite moicau;
	[SerializeField]
	private Sprite lightning;
	[SerializeField]
	private Text lblPlayerGold;
	[SerializeField]
	private Text lblPlayerDiamon;

	/// <summary>
	/// Prices are charged in diamonds. With 25 diamonds, a bomb at 30 is refused, while a
	/// 20-diamond item succeeds and leaves 5.
	/// </summary>
	private int bomdPrice = 30;
	private int moiCauPrice = 20;
	private int lightningPrice = 20;

	void Start () {
		LoadItemDetail ();
		lblPlayerGold.text = MPHelper.FormatMoney (BaseGameController.myPlayer.Money);
		lblPlayerDiamon.text = MPHelper.FormatMoney (BaseGameController.myPlayer.diamon);
	}

	public void LoadItemDetail()
	{
		switch (curTab) {
		case ShopTab.TabItemBomd:
			ImgItem.sprite = bomd;
			lblDetail.text = "Kéo bom cho nổ để bắt cá.";
			lblPrice.text = bomdPrice.ToString();
			lblNumb.text = "Hiện có: " + BaseGameController.myPlayer.numbBomd.ToString();
			break;
		case ShopTab.TabITemMoiCau:
			ImgItem.sprite = moicau;
			lblDetail.text = "Thả mồi để dụ cá.";
			lblPrice.text = moiCauPrice.ToString();
			lblNumb.text = "Hiện có: " + BaseGameController.myPlayer.numbMoiCau.ToString();
			break;
		case ShopTab.TabItemLightning:
			ImgItem.sprite = lightning;
			lblDetail.text = "Sử dụng súng bắn điện.";
			lblPrice.text = lightningPrice.ToString();
			lblNumb.text = "Hiện có: " + BaseGameController.myPlayer.numbLightning.ToString();
			break;
		}
	}

	public void SelectTabAction(Toggle select){
		// Toggles also report being switched off; only the toggle that turns on changes the tab.
		if (select.isOn) {
			if (select.gameObject.name == "Bomd") {
				curTab = ShopTab.TabItemBomd;
			} else if (select.gameObject.name == "MoiCau") {
				curTab = ShopTab.TabITemMoiCau;
			} else {
				curTab = ShopTab.TabItemLightning;
			}
			LoadItemDetail ();
		}
	}

	public void BuyItemAction(){
		switch (curTab) {
		case ShopTab.TabItemBomd:
			if (BaseGameController.myPlayer.diamon < bomdPrice) {
				// An insufficient balance shows a notice and returns before anything is deducted
				// or saved.
				BaseGameController.topController.showNotificationmsg ("Bạn không đủ tiền để mua item");
				return;
			}
			BaseGameController.myPlayer.diamon -= bomdPrice;
			BaseGameController.myPlayer.numbBomd ++;
			break;
		case ShopTab.TabITemMoiCau:
			if (BaseGameController.myPlayer.diamon < moiCauPrice) {
				BaseGameController.topController.showNotificationmsg ("Bạn không đủ tiền để mua item");
				return;
			}
			BaseGameController.myPlayer.diamon -= moiCauPrice;
			BaseGameController.myPlayer.numbMoiCau ++;
			break;
		case ShopTab.TabItemLightning:
			if (BaseGameController.myPlayer.diamon < lightningPrice) {
				BaseGameController.topController.showNotificationmsg ("Bạn không đủ tiền để mua item");
				return;
			}
			BaseGameController.myPlayer.diamon -= lightningPrice;
			BaseGameController.myPlayer.numbLightning ++;
			break;
		}

		// Runs only after a successful purchase: it updates the in-game counts, then persists the
		// data, then redraws.
		FishController.playOffline.UpdateItemCount ();
		BaseGameController.appConfig.SavePlayerOfflineData (BaseGameController.myPlayer);
		// Gold is not changed by a purchase but is redrawn along with diamonds.
		lblPlayerGold.text = MPHelper.FormatMoney (BaseGameController.myPlayer.Money);
		lblPlayerDiamon.text = MPHelper.FormatMoney (BaseGameController.myPlayer.diamon);
		LoadItemDetail ();
	}
}
