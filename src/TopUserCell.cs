/*
 * Fills one leaderboard row from a TopUserModel with the name, the formatted points and a level
 * line. Ranks 1 to 3 show a rank icon sprite; any other rank destroys the icon and shows the
 * number as text.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopUserCell : MonoBehaviour {

	[SerializeField] public GameObject iconTop;
	[SerializeField] public Text UserName;
	[SerializeField] public Text Money;
	[SerializeField] public Text Level;
	[SerializeField] public GameObject Avatar;
	[SerializeField] public GameObject TxtRank;
	private TopUserModel _playerData;
	
	public void setData(TopUserModel playerData){
		_playerData = playerData;
		UserName.text = playerData.username;
		Level.text = "Level: " + playerData.level.ToString();
		// double.Parse throws if point is not a numeric string.
		Money.text = MPHelper.FormatMoney (double.Parse (playerData.point));
		if (playerData.rank <= 3) {
			// The sprite path is built from the rank, so ranks 1 to 3 each need a matching
			// icon_top sprite.
			Sprite sprite = Resources.Load ("Image/TopUser/icon_top"+playerData.rank , typeof(Sprite)) as Sprite;
			iconTop.GetComponent<Image> ().sprite = sprite;
		} else {
			Destroy (iconTop);
			TxtRank.SetActive (true);
			TxtRank.GetComponent<Text>().text = playerData.rank.ToString ();
		}
		// These checks run after the level text is set, so boss and arena tops replace it with
		// their own count.
		if (_playerData.topType == TopUserType.TopKillBoss) {
			Level.text = "BOSS: " + playerData.killBoss.ToString ();
		}
		if (_playerData.topType == TopUserType.TopArena) {
			Level.text = "Win: " + playerData.arenaWin.ToString ();
		}
	}
}
