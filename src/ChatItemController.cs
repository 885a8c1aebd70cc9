/*
 * Renders one chat line. Any message containing "emotion" is treated as an emoticon name: its
 * sprite is loaded asynchronously from Resources under Image/Emotion/ and the message text is
 * cleared. Other messages show as "name: message", and the local player's name is coloured green
 * in both cases.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ChatItemController : MonoBehaviour
{
    [SerializeField]
    private Text lblUserName;

    [SerializeField]
    private Text lblMsg;

    [SerializeField]
    private GameObject imgEmoticon;

    public void LoadChatData(ChatModel _chatData)
    {
        if (_chatData.msg.Contains("emotion"))
        {
            imgEmoticon.SetActive(true);
            lblUserName.text = _chatData.userName;
            StartCoroutine(setEmotion(_chatData.msg));
            lblMsg.text = string.Empty;
            if (_chatData.userName.Equals(BaseGameController.myPlayer.UserName))
            {
                lblUserName.color = Color.green;
            }
            lblUserName.alignment = TextAnchor.MiddleLeft;
        }
        else
        {
            imgEmoticon.SetActive(false);
            lblUserName.text = _chatData.userName;
            if (_chatData.userName.Equals(BaseGameController.myPlayer.UserName))
            {
                lblUserName.color = Color.green;
            }
            lblMsg.text = _chatData.userName + ": " + _chatData.msg;
        }
    }

    private IEnumerator setEmotion(string emotion)
    {
        // The whole message is the resource path, e.g. "emotion3" loads Image/Emotion/emotion3; if
        // nothing loads, the cast yields a null sprite.
        ResourceRequest request = Resources.LoadAsync("Image/Emotion/" + emotion, typeof(Sprite));
        yield return request;
        imgEmoticon.GetComponent<Image>().sprite = (Sprite)request.asset;
    }
}
