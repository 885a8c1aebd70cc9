/*
 * Displays text on a TextMesh, cut to its first textSize characters when the text is longer.
 */
using UnityEngine;

public class TextSize : MonoBehaviour {

	public TextMesh textMesh;
	public int textSize;

	public void updateText(string text){
		Debug.Log("updateText: " + text);
		if (textSize >= text.Length)
			textMesh.text = text;
		else {
			string _sub = string.Empty;
			// With textSize 3 and "Hello", this builds "Hel".
			for (int i = 0; i < textSize; i++) {
				if (textSize < text.Length)
					_sub += text [i];
			}
			textMesh.text = _sub;
		}

	}
	void Update () {
	
	}
}
