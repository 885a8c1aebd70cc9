using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One arena room in the list: its number in the list, id, bet and seat icons.
/// </summary>
public class RoomCellController : MonoBehaviour
{
    [SerializeField]
    public Text Stt;

    [SerializeField]
    public Text RoomID;

    [SerializeField]
    public Text RoomBet;

    [SerializeField]
    public RoomNumberPlay NumbPlay;

    public void UpdateData(RoomModel roomModel)
    {
        Stt.text = roomModel.stt.ToString();
        RoomID.text = roomModel.roomID.ToString();
        RoomBet.text = MPHelper.FormatMoney(roomModel.roomBet);
        NumbPlay.UpdateNumbPlay(roomModel);
    }
}
