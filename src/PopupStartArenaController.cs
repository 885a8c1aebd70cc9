/*
 * Counts down the seconds to a match start on a label and closes the popup's dialog when the count
 * reaches zero. setMatchInfo fills in the match id and the minimum bet.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PopupStartArenaController : MonoBehaviour {
	[SerializeField]
	private Text MatchID;
	[SerializeField]
	private Text MinBet;
	[SerializeField]
	private Text CounterTime;
	private int _counterTime;
	private Coroutine counter;

	public void CounterToGameStart(int time){
		// Stops any running countdown first, so two coroutines never decrement the same counter.
		if (counter != null) {
			StopCoroutine (counter);
		}
		_counterTime = time;
		CounterTime.text = _counterTime.ToString() + "s";
		counter = StartCoroutine (counterTime ());
	}

	IEnumerator counterTime()
	{
	
		while (_counterTime > 0) {
			yield return new WaitForSeconds(1f);
			_counterTime --;
			CounterTime.text = _counterTime.ToString() + "s";
			// The dialog is closed only if the popup is still active. A start time of 0 or less
			// skips the loop, so the dialog is not closed by this coroutine.
			if (_counterTime == 0 && gameObject.activeSelf) {
				this.GetComponent<DialogManager>().showDialog(false);
			}
		}
	}

	public void setMatchInfo(MatchManager match){
		MatchID.text = match.matchID.ToString();
		MinBet.text = MPHelper.FormatMoney (match.minBet);
	}
}
