using UnityEngine;

namespace AssemblyCSharp
{
	/// <summary>
	/// In-app purchases of the money popup; results go back to _gameController.
	/// </summary>
	public class PurchaserIAP : MonoBehaviour
	{
		public BaseGameController _gameController;

		public void BuyConsumable (string productId)
		{
		}
	}
}
