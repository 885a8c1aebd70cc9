using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tweens an Image's fill amount (an item's cooldown dial), as the NGUI tweens do their values.
/// </summary>
public class TweenFillAmount : UITweener
{
	public float from, to;

	protected override void OnUpdate (float factor)
	{
		GetComponent<Image> ().fillAmount = Mathf.Lerp (from, to, factor);
	}

	public static TweenFillAmount Begin (GameObject go, float duration, float fill)
	{
		TweenFillAmount tween = Begin<TweenFillAmount> (go, duration);
		tween.from = go.GetComponent<Image> ().fillAmount;
		tween.to = fill;
		return tween;
	}
}
