/*
 * Holds the captcha label and input field; reloading clears the typed answer and asks the server
 * over UDP for a new captcha.
 */
using UnityEngine;
using UnityEngine.UI;

public class CapChaController : MonoBehaviour
{
    [SerializeField]
    public Text LblCapCha;

    [SerializeField]
    public InputField TxtCapCha;

    void Start()
    {

    }

    public void ReloadCapChaAction()
    {
        TxtCapCha.text = string.Empty;
        UDPConnection.getInstance().sendRequest(RequestDataModel.GetCapCha());
    }


}
