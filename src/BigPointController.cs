using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The big payout of a caught big fish, shown by the catching seat for a moment.
/// </summary>
public class BigPointController : MonoBehaviour
{
	[SerializeField]
	Text lblMoney;

	public void setMoney (string money)
	{
		lblMoney.text = money;
		Destroy (gameObject, 2f);
	}
}
