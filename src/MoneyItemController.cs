/*
 * Fills one shop entry from a MoneyModel. When the app config's client type is 1, the label shows
 * the item name; otherwise it shows the formatted money amount. The price always shows the
 * formatted virtual money followed by the main currency suffix.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoneyItemController : MonoBehaviour {

    [SerializeField]
    public Text price;

    [SerializeField]
    public Text value;

    [SerializeField]
    public Button btnClick;

    [SerializeField]
    public MoneyModel moneyModel;

    public void setMoneyData(MoneyModel _moneyModel)
    {
        moneyModel = _moneyModel;
        if(BaseGameController.appConfig.ClientType==1)
        {
            value.text = moneyModel.name;
            price.text = MPHelper.FormatMoney(moneyModel.virualMoney) + BaseGameController.appConfig.gameConFig.MAIN_CURRENCY;
        }
        else
        {
            value.text = MPHelper.FormatMoney(moneyModel.money);
            price.text = MPHelper.FormatMoney(moneyModel.virualMoney) + BaseGameController.appConfig.gameConFig.MAIN_CURRENCY;
            
        }
       
    }

    

}
