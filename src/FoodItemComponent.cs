/*
 * Runs the bait button. OnFoodPlace receives the dropped icon. If the player has bait, it starts a
 * 10-second cooldown fill and spends one bait from both this counter and the player's numbMoiCau.
 * It also spawns a food object that is destroyed after 10 s, then snaps the icon back. When the
 * fill finishes, the offline controller's usedFoodPower flag is cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class FoodItemComponent : MonoBehaviour
{
    [SerializeField]
    GameObject ImgBg;
    [SerializeField]
    Text LblNumbFood;
    [SerializeField]
    GameObject food;
    public int numbFood;
    protected int timeFood = 10;

    public void setNumbetFood(int _count)
    {
        numbFood = _count;
        LblNumbFood.text = numbFood.ToString();
    }
    public void StartFoodFishsing()
    {
        ImgBg.GetComponent<Image>().fillAmount = 1;

        // The fill drains from 1 to 0 over timeFood seconds. Clearing onFinished first keeps
        // finishedLoading callbacks from stacking on a reused tween.
        TweenFillAmount twFill = TweenFillAmount.Begin(ImgBg, timeFood, 0);
        twFill.onFinished.Clear();

        numbFood -= 1;
        LblNumbFood.text = numbFood.ToString();

        EventDelegate.Add(twFill.onFinished, finishedLoading);
    }
    public void finishedLoading()
    {
        if (FishController.playOffline != null)
        {
            FishController.playOffline.usedFoodPower = false;
        }
        ImgBg.GetComponent<Image>().fillAmount = 1;
    }

    public void OnFoodPlace(GameObject _food)
    {
        // With zero or fewer baits nothing is spent and the icon returns to its slot.
        if (BaseGameController.myPlayer.numbMoiCau <= 0)
        {
            _food.transform.localPosition = new Vector3(0, 0, 0);
            return;
        }

        StartFoodFishsing();
        BaseGameController.myPlayer.numbMoiCau--;
        FishController.playOffline.UpdateItemCount();

        var objFood = Instantiate(food, _food.transform.position, Quaternion.identity);
        Destroy(objFood, 10);
        _food.transform.localPosition = new Vector3(0, 0, 0);
        objFood.transform.localScale = new Vector3(1, 1, 1);
    }
}
