/*
 * Animates a chat bubble on its own once it exists. Start collapses it to zero height, waits 0.4 s
 * and grows it over 0.2 s. When that tween finishes, it waits 2 s and shrinks back to zero height
 * over 0.4 s. ShowChatMsg only sets the text.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ChatItemConponent : MonoBehaviour {
	[SerializeField]
	Text lblMsg;
	// Use this for initialization
	void Start () {
		StartCoroutine (showNotification ());
	}

	IEnumerator showNotification(){

		// A y scale of 0 hides the bubble, and every tween keeps x and z unchanged.
		gameObject.transform.localScale= new Vector3(1,0,-2);
		yield return new WaitForSeconds (0.4f);

		TweenScale twscale = TweenScale.Begin(gameObject, 0.2f, new Vector3(1,1,-2));
		// The onFinished list is cleared before hideNotification is added, so callbacks left on a
		// reused tween do not run.
		twscale.onFinished.Clear();
		EventDelegate.Add(twscale.onFinished, hideNotification);
	}

	void hideNotification(){
		StartCoroutine (autoHideNotification ());
	}

	IEnumerator autoHideNotification(){

		yield return new WaitForSeconds (2f);

		TweenScale twscale = TweenScale.Begin(gameObject, 0.4f, new Vector3(gameObject.transform.localScale.x,0,-2));
		// The list is cleared so the shrink's end does not fire hideNotification again and restart
		// the cycle.
		twscale.onFinished.Clear();
	}

	public void ShowChatMsg(ChatModel _chat){
		
		lblMsg.text = _chat.msg;
	}
}
