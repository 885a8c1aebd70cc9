/*
 * A click on the local player's seat adds directon to gunID, clamps the result to 1..6 and, only
 * if the id changed, passes it to playoffline.playerChangeGun.
 */
using UnityEngine;

public class ChangeGunOffline : MonoBehaviour
{
    public int directon;
    [HideInInspector]
	public PlayOffline playoffline;
    public int pos = -1;


    public void OnMouseDown()
    {
        Debug.Log("change Gun");
         

        if (pos == BaseGameController.myPlayer.postion)
        {   
         int idcanon = BaseGameController.myPlayer.gunID;
         BaseGameController.myPlayer.gunID = BaseGameController.myPlayer.gunID + directon;
            // E.g. gunID 6 with directon 1 gives 7, clamped back to 6, equal to the old id, so
            // nothing is passed on; a result of 1 or below becomes 1.
            if (BaseGameController.myPlayer.gunID <= 1)
            {
                BaseGameController.myPlayer.gunID = 1;
            }
            else if (BaseGameController.myPlayer.gunID > 6)
            {
                BaseGameController.myPlayer.gunID = 6;
            }
            if(idcanon == BaseGameController.myPlayer.gunID)
            {
                return;
            }
            playoffline.playerChangeGun( BaseGameController.myPlayer.gunID,pos); 


        }
    }
}
