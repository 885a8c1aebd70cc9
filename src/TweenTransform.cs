/*
 * Moves, scales and turns an object's local transform together: Begin takes the object's current
 * values as the start, and each tween step lerps all three by one shared factor.
 */
using UnityEngine;

namespace Custom
{
	/// <summary>
	/// Tweens local position, scale and angles together (the gun picker's icons).
	/// </summary>
	public class TweenTransform : UITweener
	{
		Vector3 fromPos, toPos, fromScale, toScale, fromEuler, toEuler;

		protected override void OnUpdate (float factor)
		{
			transform.localPosition = Vector3.Lerp (fromPos, toPos, factor);
			transform.localScale = Vector3.Lerp (fromScale, toScale, factor);
			// Angles are lerped number by number, so a turn from 350 to 10 degrees sweeps back
			// through 180 rather than 20 degrees.
			transform.localEulerAngles = Vector3.Lerp (fromEuler, toEuler, factor);
		}

		public static TweenTransform Begin (GameObject go, float duration, Vector3 pos, Vector3 scale, Vector3 euler)
		{
			TweenTransform tween = Begin<TweenTransform> (go, duration);
			tween.fromPos = go.transform.localPosition;
			tween.fromScale = go.transform.localScale;
			tween.fromEuler = go.transform.localEulerAngles;
			tween.toPos = pos;
			tween.toScale = scale;
			tween.toEuler = euler;
			return tween;
		}
	}
}
