/*
 * Fills a match detail panel with the match ID, the minimum bet, a per-second countdown to game
 * start and up to four player rows. setMatchInfo stores the match that DefaultMatch later reads
 * for its placeholder amounts, so it should run before DefaultMatch. ShowEndMatch instead reads
 * _listEndPlayer, which is filled from outside. It sorts that list by points and shows or hides
 * each of the four rows to match it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class ArenaMatchDetailController : MonoBehaviour {

	[SerializeField]
	List<GameObject> _ListPlayer = new List<GameObject> ();
	[SerializeField]
	MatchManager _match = new MatchManager();
	[SerializeField]
	public List<MatchEndPlayerModel> _listEndPlayer = new List<MatchEndPlayerModel>();

	[SerializeField]
	Text MatchID;
	[SerializeField]
	Text MinBet;
	[SerializeField]
	Text CounterTime;

	int _counterTime;

	/// <summary>
	/// If a countdown is still running, StopAllCoroutines cancels it before a new one starts, so
	/// two coroutines never decrement the same counter. This stops every coroutine on this
	/// behaviour, not only the countdown.
	/// </summary>
	public void CounterToGameStart(int time){
		if (_counterTime > 0) {
			_counterTime = -1;
			StopAllCoroutines ();
		}
		_counterTime = time;
		CounterTime.text = _counterTime.ToString ()+"s";
		StartCoroutine (counterTime ());
	}

	/// <summary>
	/// Counts down once per second until zero. With time 3 the label reads 3s, 2s, 1s, 0s. With 0
	/// or a negative time the loop never runs and only the first label set by CounterToGameStart
	/// shows.
	/// </summary>
	IEnumerator counterTime(){
		while (_counterTime > 0) {
			yield return new WaitForSeconds (1);
			_counterTime--;
			CounterTime.text = _counterTime.ToString ()+"s";
		}
	}
	public void setMatchInfo(MatchManager match){
		_match = match;
		MatchID.text = match.matchID.ToString ();
		MinBet.text = MPHelper.FormatMoney (match.minBet);
	}

	/// <summary>
	/// Gives the first four rows blank text and fixed multiples of minBet. With minBet 100, rows 0
	/// to 3 receive 225, -50, -75 and -100, passed through FormatSignedMoney. Rows from index 4 on
	/// are left untouched.
	/// </summary>
	public void DefaultMatch(){
		for (int i = 0; i < _ListPlayer.Count; i++) {
			switch (i) {
			case 0:
				_ListPlayer[i].GetComponent<MatchEndDetailPlayer> ().UpdatePlayerInFo ( string.Empty, string.Empty,string.Empty,MPHelper.FormatSignedMoney(_match.minBet*2.25f));
				break;
			case 1:
				_ListPlayer[i].GetComponent<MatchEndDetailPlayer> ().UpdatePlayerInFo ( string.Empty, string.Empty,string.Empty, MPHelper.FormatSignedMoney(_match.minBet * -0.5f));
				break;
			case 2:
				_ListPlayer[i].GetComponent<MatchEndDetailPlayer> ().UpdatePlayerInFo (string.Empty, string.Empty,string.Empty,MPHelper.FormatSignedMoney(_match.minBet*-0.75f));
				break;
			case 3:
				_ListPlayer[i].GetComponent<MatchEndDetailPlayer> ().UpdatePlayerInFo (string.Empty, string.Empty,string.Empty,MPHelper.FormatSignedMoney(_match.minBet*-1f));
				break;
			}
		}
	}

	public void ShowEndMatch(){
		// The parameters are named in swapped order (y, x), so the list sorts by Point in
		// descending order, highest first. List.Sort is not stable, so players with equal points
		// may swap places.
		_listEndPlayer.Sort (delegate(MatchEndPlayerModel y, MatchEndPlayerModel x) {
			return x.Point.CompareTo(y.Point);
		});

		// Always visits four rows, so _ListPlayer needs at least four entries. Models beyond the
		// fourth are not shown, and rows with no model are cleared and hidden.
		for (int i = 0; i < 4; i++) {
			if (i < _listEndPlayer.Count) {
				MatchEndPlayerModel data = _listEndPlayer [i];
				_ListPlayer [i].GetComponent<MatchEndDetailPlayer> ().UpdatePlayerInFo (
					data.Name, MPHelper.FormatMoney (data.Money), MPHelper.FormatSignedMoney (data.Point), MPHelper.FormatSignedMoney(data.WinMoney));
				_ListPlayer[i].SetActive(true);
			} else {
				_ListPlayer[i].GetComponent<MatchEndDetailPlayer>().UpdatePlayerInFo(string.Empty,string.Empty,string.Empty,string.Empty);
				_ListPlayer[i].SetActive(false);
			}
		}

	}
}
