using System.Collections;
using UnityEngine;
using UnityEngine.Purchasing;

namespace AssemblyCSharp
{
	/// <summary>
	/// In-app purchases of the money popup. The store's receipt goes to the server, and only the
	/// server's verdict {code, msg, money} goes back to _gameController.
	/// </summary>
	public class PurchaserIAP : MonoBehaviour, IStoreListener
	{
		public BaseGameController _gameController;
		IStoreController storeController;
		string productToBuy;

		public void BuyConsumable (string productId)
		{
			if (storeController == null) {
				// The store sells the server's in-app packs (reply 97); the purchase follows OnInitialized.
				productToBuy = productId;
				ConfigurationBuilder builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
				foreach (MoneyModel _m in BaseGameController.IAPCharge) {
					builder.AddProduct (_m.id.ToString (), ProductType.Consumable);
				}
				UnityPurchasing.Initialize (this, builder);
				return;
			}
			Product product = storeController.products.WithID (productId);
			if (product != null && product.availableToPurchase) {
				storeController.InitiatePurchase (product);
			} else {
				_gameController.showNotificationmsg ("Gói nạp không có trên cửa hàng");
			}
		}

		public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
		{
			storeController = controller;
			if (productToBuy != null) {
				string productId = productToBuy;
				productToBuy = null;
				BuyConsumable (productId);
			}
		}

		public void OnInitializeFailed (InitializationFailureReason error)
		{
			productToBuy = null;
			_gameController.showNotificationmsg ("Không kết nối được cửa hàng");
		}

		/// <summary>
		/// The purchase stays pending at the store until the server has given its verdict.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e)
		{
			StartCoroutine (VerifyPurchase (e.purchasedProduct));
			return PurchaseProcessingResult.Pending;
		}

		public void OnPurchaseFailed (Product product, PurchaseFailureReason reason)
		{
			if (reason == PurchaseFailureReason.PaymentDeclined) {
				_gameController.showNotificationmsg ("Giao dịch chưa được thanh toán");
			} else {
				_gameController.showNotificationmsg ("Giao dịch không thành công");
			}
		}

		IEnumerator VerifyPurchase (Product product)
		{
			JSONObject form = RequestDataModel.VerifyIap (product.definition.id, product.transactionID, product.receipt);
			WWW request = new WWW ("http://" + AppConfig.ServerAddress + "/webhandler?" + RequestDataModel.GetStringHttpRequest (form));
			yield return request;
			if (request.error != null) {
				// Without a verdict the purchase is not confirmed: it stays pending at the store.
				_gameController.showNotificationmsg ("kết nối server lỗi");
				yield break;
			}
			_gameController.PasterDataIapMoney ((IDictionary)MiniJSON.Json.Deserialize (request.text));
			storeController.ConfirmPendingPurchase (product);
		}
	}
}
