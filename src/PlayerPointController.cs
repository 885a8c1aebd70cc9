/*
 * Shows one row of a point ranking. LoadPlayerPoint fills or hides the row, updatePoint sets the
 * score with a pop-out scale tween, and reSortRank slides the row to the slot for its rank and
 * recolors the rank marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerPointController : MonoBehaviour {
	[SerializeField]
	private Text lblStt;
	[SerializeField]
	private Text lblName;
	[SerializeField]
	public Text Point;
	[SerializeField]
	private Image imgRank;
	[SerializeField]
	public int posPlayer;
	[SerializeField]
	public int rank;
	[SerializeField]
	public int _curPoint = -1;
	/// <summary>
	/// Set while the enlarge tween runs, so a score change during that time does not start a second
	/// tween.
	/// </summary>
	bool isScalePoint;

	public void LoadPlayerPoint(PlayerPointModel player){
		if (player != null) {
			gameObject.SetActive (true);
			lblName.text = player.name;
			lblStt.text = player.rank.ToString();
			Point.text = player.point.ToString ();
			posPlayer = player.pos;
			rank = player.rank;
			_curPoint = player.point;
			// The local player's row gets an opaque background, and every other row is made fully
			// transparent.
			if (player.uid == BaseGameController.myPlayer.userId) {
				Image background = gameObject.GetComponent<Image> ();
				Color bg = background.color;
				bg.a = 1f;
				background.color = bg;
			} else {
				Image background = gameObject.GetComponent<Image> ();
				Color bg = background.color;
				bg.a = 0f;
				background.color = bg;
			}
		} else {
			gameObject.SetActive (false);
			// -1 marks an empty row in both the position and the point fields.
			posPlayer = -1;
			_curPoint = -1;
		}
	}

	public void updatePoint(int point){
		_curPoint = point;
		Point.text = point.ToString ();
		if (!isScalePoint) {
			// The label grows to 2.2x over 0.15 s, then finishScalePoint shrinks it back over 0.15
			// s and clears the flag. The text itself updates on every call.
			TweenScale scale = TweenScale.Begin (Point.transform.gameObject, 0.15f, new Vector3 (2.2f, 2.2f, 1f));
			scale.onFinished.Clear ();
			isScalePoint = true;
			EventDelegate.Add (scale.onFinished, finishScalePoint);
		}
	}



	void finishScalePoint(){
		TweenScale scale = TweenScale.Begin (Point.transform.gameObject, 0.15f, new Vector3 (1f, 1f, 1f));
		scale.onFinished.Clear ();
		isScalePoint = false;
	}

	public void reSortRank(int _rank){
		rank = _rank;
		// Rows sit 35 units apart, so rank 2 moves to local y -70.
		TweenPosition move = TweenPosition.Begin(gameObject, 0.2f, new Vector3(0,-35 *_rank, 0f));
		move.onFinished.Clear();
		// rank is zero-based here, so rank 0 is displayed as "1".
		lblStt.text = (rank + 1).ToString ();
		// Only the top row gets the green marker; all others are set to black.
		if (rank == 0) {
			Color color = new Color (125f / 255f, 249f / 255f, 126f / 255f, 255 / 255f);
			imgRank.color = color;
		} else {
			imgRank.color = Color.black;
		}
	}

}
