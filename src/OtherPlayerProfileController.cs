/*
 * Shows another player's profile from a server response. pasterDataResponse ignores replies whose
 * "1" entry is missing or zero. For message type 94, it queues PasterDataGetUserInfo on Unity's
 * main thread through UnityMainThreadDispatcher. That coroutine reads fields by short keys and
 * fills the name, money, diamond, level, sex and boss-kill texts and the experience bar. It loads
 * the avatar only on a local-network connection.
 */
using System;
using System.Collections;
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;
using UIWidgetsSamples;

public class OtherPlayerProfileController : MonoBehaviour {
    [SerializeField]
    public Text UserName, UserName2, Money, killBoss,sex,Level;

    [SerializeField]
    public GameObject Avatar;

    [SerializeField]
    public Progressbar progressLevel;

    [SerializeField]
    public Text numbDiamond, numbGold;
    private IEnumerator PasterDataGetUserInfo(IDictionary response)
    {
        string _avatar = response["d"].ToString();
        string exp = response["h"].ToString();
        string level = response["e"].ToString();
        string _sex = response["a"].ToString();
        string userName = response["b"].ToString();
        string _killBoss = response["l"].ToString();
        string name = response["4"].ToString();

        UserName2.text = name;
        
        double _money = double.Parse(response["5"].ToString());
        numbGold.text = MPHelper.FormatMoney(_money);
        Money.text = MPHelper.FormatMoney(_money);
        double diamon = double.Parse(response["m"].ToString());

        numbDiamond.text = MPHelper.FormatUnsignedMoney(diamon);
        
        Level.text = "Level: " + level;
        // The sex and killBoss fields are optional, so a layout can leave them out. Sex code 0
        // shows "Nam", 1 shows "Nữ", and any other code shows dashes.
        if (sex != null)
        {
            if (int.Parse(_sex) == 0)
            {
                sex.text = "Nam";
            }
            else if (int.Parse(_sex) == 1)
            {
                sex.text = "Nữ";
            }
            else
            {
                sex.text = "----";
            }
        }
        UserName.text = name;
        if (killBoss != null)
        killBoss.text = _killBoss;
        // The experience string must parse as an int to set the bar.
        progressLevel.Value = int.Parse(exp);

        // ReachableViaLocalAreaNetwork covers Wi-Fi or cable, so on mobile data no avatar is
        // requested and the old image stays.
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            ListViewImagesComponent _image = Avatar.GetComponent<ListViewImagesComponent>();
            ListViewImagesItem avatar = new ListViewImagesItem();
            avatar.Url = MPHelper.GetAvatarUrl(_avatar);
            // The height is set to the image's preferred layout width.
            avatar.Height = _image.Image.GetComponent<LayoutElement>().preferredWidth;
            _image.SetData(avatar);
        }
        yield return null;
    }

    public void pasterDataResponse(IDictionary response)
    {
        // Indexing a non-generic IDictionary returns null for a missing key, so a reply without
        // "1" is skipped here.
        if (response["1"] == null)
        {
            return;
        }
        string _mesType;

        _mesType = response["0"].ToString();

        // Any nonzero value counts as success.
        int isSuccess = Convert.ToInt32(response["1"].ToString());

        if (isSuccess == 0)
        {
            return;
        }

        int _messType = int.Parse(_mesType);
        switch (_messType)
        {
            
            case 94:
                UnityMainThreadDispatcher.Instance().Enqueue(() =>
                {
                    StartCoroutine(PasterDataGetUserInfo(response));
                });
                break;
            default:
                break;
        }
    }
}
