/*
 * Shows how many of a room's four seats are filled by setting the sprites of four Image slots,
 * filling from P1 onward. Occupied seats get the "play" icon while the room is playing and the
 * "free" icon otherwise; the rest get the empty icon.
 */
using UnityEngine;
using UnityEngine.UI;


public class RoomNumberPlay : MonoBehaviour
{



	[SerializeField] public Image P1;
	[SerializeField] public Image P2;
	[SerializeField] public Image P3;
	[SerializeField] public Image P4;
	
	public void UpdateNumbPlay(RoomModel roomModel){
		// All three sprites are loaded from Resources on every call, before either branch uses
		// them.
		Sprite pEmty = Resources.Load<Sprite> ("Image/DauTruong/icon_player_emty");
		Sprite pFree = Resources.Load<Sprite> ("Image/DauTruong/icon_player_free");
		Sprite pPlay = Resources.Load<Sprite> ("Image/DauTruong/icon_player_play");
		if (roomModel.isPlaying) {
			// For example, two players in a room that is playing gives P1 and P2 the play icon and
			// P3 and P4 the empty icon.
			switch (roomModel.numbPlayer) {
			case 0:
				P1.sprite = pEmty;
				P2.sprite = pEmty;
				P3.sprite = pEmty;
				P4.sprite = pEmty;
				break;
			case 1:
				P1.sprite = pPlay;
				P2.sprite = pEmty;
				P3.sprite = pEmty;
				P4.sprite = pEmty;
				break;
			case 2:
				P1.sprite = pPlay;
				P2.sprite = pPlay;
				P3.sprite = pEmty;
				P4.sprite = pEmty;
				break;
			case 3:
				P1.sprite = pPlay;
				P2.sprite = pPlay;
				P3.sprite = pPlay;
				P4.sprite = pEmty;
				break;
			case 4:
				P1.sprite = pPlay;
				P2.sprite = pPlay;
				P3.sprite = pPlay;
				P4.sprite = pPlay;
				break;
			// Counts outside 0 to 4 leave every slot showing the sprite from the previous call.
			default:
				break;
			}
			
		}else {
			switch (roomModel.numbPlayer) {
			case 0:
				P1.sprite = pEmty;
				P2.sprite = pEmty;
				P3.sprite = pEmty;
				P4.sprite = pEmty;
				break;
			case 1:
				P1.sprite = pFree;
				P2.sprite = pEmty;
				P3.sprite = pEmty;
				P4.sprite = pEmty;
				break;
			case 2:
				P1.sprite = pFree;
				P2.sprite = pFree;
				P3.sprite = pEmty;
				P4.sprite = pEmty;
				break;
			case 3:
				P1.sprite = pFree;
				P2.sprite = pFree;
				P3.sprite = pFree;
				P4.sprite = pEmty;
				break;
			case 4:
				P1.sprite = pFree;
				P2.sprite = pFree;
				P3.sprite = pFree;
				P4.sprite = pFree;
				break;
			default:
				break;
			}
		}
	}


}
