/*
 * Writes the player's money, level (as "Lv n") and diamonds into the header labels; UserName and
 * Avatar are not updated here.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomePlayerController : MonoBehaviour
{
    [SerializeField]
    public GameObject UserName, Level, Money, Avatar;

    [SerializeField]
    public Text LblLevel, LblDiamon;

    public void updateData(User playerData)
    {
        Money.GetComponent<Text>().text = MPHelper.FormatMoney(playerData.Money);
        LblLevel.text = "Lv " + playerData.level.ToString();
        LblDiamon.text = MPHelper.FormatMoney(playerData.diamon);
    }
}
