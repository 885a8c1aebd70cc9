using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One player's row in an arena match's result.
/// </summary>
public class MatchEndDetailPlayer : MonoBehaviour
{
	[SerializeField]
	Text lblName;
	[SerializeField]
	Text lblMoney;
	[SerializeField]
	Text lblPoint;
	[SerializeField]
	Text lblWinMoney;

	public void UpdatePlayerInFo (string name, string money, string point, string winMoney)
	{
		lblName.text = name;
		lblMoney.text = money;
		lblPoint.text = point;
		lblWinMoney.text = winMoney;
	}
}
