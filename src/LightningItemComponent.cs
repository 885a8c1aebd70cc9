/*
 * Runs the lightning power button. StartLight spends one charge, shows the new count and drains
 * the cooldown fill over 10 seconds. When the fill finishes, the offline controller's
 * usedLightPower flag is cleared and the fill resets to full.
 */
using UnityEngine;
using UnityEngine.UI;

public class LightningItemComponent : MonoBehaviour
{
    [SerializeField]
    GameObject ImgBg;
    [SerializeField]
    Text LblNumbLight;
    public int numbLight;
    protected int timeLight = 10;

    public void setNumbetLight(int _count)
    {
        numbLight = _count;
        LblNumbLight.text = numbLight.ToString();
    }

    public void StartLight()
    {
        ImgBg.GetComponent<Image>().fillAmount = 1;

        // Clearing onFinished before adding finishedLoading keeps callbacks from a reused tween
        // from stacking.
        TweenFillAmount twFill = TweenFillAmount.Begin(ImgBg, timeLight, 0);
        twFill.onFinished.Clear();

        numbLight -= 1;
        LblNumbLight.text = numbLight.ToString();

        EventDelegate.Add(twFill.onFinished, finishedLoading);
    }
    public void finishedLoading()
    {
        if (FishController.playOffline != null)
        {
            FishController.playOffline.usedLightPower = false;
        }
        ImgBg.GetComponent<Image>().fillAmount = 1;
    }

}
