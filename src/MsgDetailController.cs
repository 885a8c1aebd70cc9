/*
 * A message detail popup: SetData shows the "a" entry of a response, and setMsg stores the message
 * and marks it read. The reply and delete buttons pass the stored message to the top controller
 * and close this dialog, so setMsg must run before either button is used.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MsgDetailController : MonoBehaviour {

    [SerializeField]
    private Text Content;

    private MsgModel _msgMode;

    public void SetData(IDictionary response)
    {
        Content.text = response["a"].ToString();
    }

    public void setMsg(MsgModel data)
    {
        _msgMode = data;
        _msgMode.IsRead = 1;
    }


    public void sendMsg()
    {
        FriendModel _friend = new FriendModel();
        _friend.avatar = _msgMode.Avatar;
        _friend.userName = _msgMode.UserName;
        _friend.uid = _msgMode.uid;
        BaseGameController.topController.ShowPopupSendMSg(_friend);
        gameObject.GetComponent<DialogManager>().CloseAction();
    }

    public void DeleteMsg()
    {
        BaseGameController.topController.ShowPopupMsgDetail(_msgMode, 2, gameObject);
        gameObject.GetComponent<DialogManager>().CloseAction();
    }

}
