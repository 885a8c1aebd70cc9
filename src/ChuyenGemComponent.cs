/*
 * Shows a player's name, balance and join date from a server response keyed by short codes, where
 * a null entry leaves its field unchanged, and opens an external game page from that response's
 * URL only once one was received.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ChuyenGemComponent : MonoBehaviour
{
    [SerializeField]
    private Text txtUserName;

    [SerializeField]
    private Text txtMoney;

    [SerializeField]
    private Text txtJoinDay;

    private string urlSolrenex = string.Empty;

    // Use this for initialization
    private void Start()
    {
    }

    public void SetPlayerinfo(IDictionary respone)
    {
        if (respone["5"] != null)
        {
            // Key "5" is parsed as a double and shown as signed money followed by the main
            // currency; a non-numeric value makes double.Parse throw.
            txtMoney.text = MPHelper.FormatSignedMoney(double.Parse(respone["5"].ToString())) + " " + BaseGameController.appConfig.gameConFig.MAIN_CURRENCY;
        }
        if (respone["4"] != null)
        {
            txtUserName.text = respone["4"].ToString();
        }
        if (respone["d"] != null)
        {
            txtJoinDay.text = respone["d"].ToString();
        }
        if (respone["u"] != null)
        {
            urlSolrenex = respone["u"].ToString();
        }
    }
    

    public void ChuyenGemAction()
    {
        // Shows a fixed notice only; no transfer request is sent.
        BaseGameController.topController.showNotificationmsg("Chuyển gem chỉ được thực hiện trên phiên bản web.");
    }

    public void OpenGameSolrenex()
    {
        if (urlSolrenex.Length > 0)
        {
            // Appends the client type as a query parameter: url + "?client=" + type.
            Application.OpenURL(urlSolrenex + "?client="+ BaseGameController.appConfig.ClientType);
        }
    }
}
