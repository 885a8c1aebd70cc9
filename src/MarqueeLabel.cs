/*
 * Holds a message, a scroll speed that defaults to 50 and a private rectangle, with no behaviour
 * of its own.
 */
using UnityEngine;

public class MarqueeLabel : MonoBehaviour
{
	private Rect messageRect;
	public string message = string.Empty;
	public float scrollSpeed = 50f;
}
