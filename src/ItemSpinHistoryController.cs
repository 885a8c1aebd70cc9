/*
 * Fills one spin-history row. The model's date string is split into a dd/MM/yyyy day label and an
 * HH:mm:ss time label, beside the user name, and the model's name goes into the Money label.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

//Tin tức sự kiện vòng quay
public class ItemSpinHistoryController : MonoBehaviour
{

    [SerializeField]
    public Text Day;

    [SerializeField]
    public Text Time;

    [SerializeField]
    public Text UserName;

    [SerializeField]
    public Text Money;

    public void UpdateData(ItemSpinHistoryModel roomModel)
    {
        // Parsed with the current culture.
        DateTime _date = System.Convert.ToDateTime(roomModel.date);
        String day = String.Format("{0:dd/MM/yyyy}", _date);
        String time = String.Format("{0:HH:mm:ss}", _date);
        Day.text = day;
        Time.text = time;
        this.UserName.text = roomModel.userName;
        this.Money.text = roomModel.name;
    }
}
