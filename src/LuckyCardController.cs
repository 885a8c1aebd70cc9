/*
 * Lets the player pick one of three mobile carriers and request a lucky card for an amount set
 * from outside. setData stores the amount and the title text. The Choose methods show only the
 * chosen button's image and record that carrier's code. GetCardInfo sends the code and the amount
 * to the server through UDPConnection.
 */
using UnityEngine;
using UnityEngine.UI;

public class LuckyCardController : MonoBehaviour
{

	public const int VIETEL = 1, VINA = 2, MOBI = 3;
	[SerializeField]
	public GameObject btnVinaPhone, btnViettel, btnMobiphone;

    [SerializeField]
    public Text Title;


    long money = 0;
    /// <summary>
    /// Start also resets this to VIETEL, so if no button is pressed, GetCardInfo sends carrier code
    /// 1.
    /// </summary>
    int type = VIETEL;
	void Start()
	{
        money = 0;
        type = VIETEL;
	}

	public void setData(long money,string msg)
	{
		this.money = money;
		Title.text = msg;
	}


    public void GetCardInfo()
    {
        UDPConnection.getInstance().sendRequest(RequestDataModel.GetCardLucky(type, money));
    }

	public void ChooseVT()
	{
		btnVinaPhone.GetComponent<Image>().enabled = false;
		btnViettel.GetComponent<Image>().enabled = true;
		btnMobiphone.GetComponent<Image>().enabled = false;
		type = VIETEL;
	}
	public void ChooseVN()
	{
		btnVinaPhone.GetComponent<Image>().enabled = true;
		btnViettel.GetComponent<Image>().enabled = false;
		btnMobiphone.GetComponent<Image>().enabled = false;
		type = VINA;
	}
	public void ChooseMB()
	{
		btnVinaPhone.GetComponent<Image>().enabled = false;
		btnViettel.GetComponent<Image>().enabled = false;
		btnMobiphone.GetComponent<Image>().enabled = true;
		type = MOBI;
	}
}
