/*
 * A click counts only when pos matches the local player's seat and directon differs from the
 * current gun; it then hides the parent ChangeGun panel, stores directon as the gun id and sends
 * the change to the server.
 */
using UnityEngine;
public class ChangeGunController : MonoBehaviour
{
    public int directon;
    private ChangeGun ChangeGun;
    public int pos = -1;
    void Awake()
    {
        // Requires a ChangeGun component on the parent object.
        ChangeGun = transform.parent.gameObject.GetComponent<ChangeGun>();
    }
    void OnMouseDown()
    {
        Debug.Log("change Gun");
        if (pos == BaseGameController.myPlayer.postion)
        {
            if (BaseGameController.myPlayer.gunID == directon)
            {
            }
            else
            {
                ChangeGun.hide();
                BaseGameController.myPlayer.gunID = directon;
                UDPConnection.getInstance().sendRequest(RequestDataModel.ChangeGunID(BaseGameController.myPlayer.gunID));


            }
        }
    }
}
