/*
 * Animates this object's child coins as a burst: each coin flies from `from` to its cached layout
 * spot, bounces in place, then flies to `to` and is destroyed. StartInit must run first, because
 * it caches the scaled layout positions that the show methods index by child order, and it parks
 * the coins off-screen. ShowCoins moves all coins together through three chained stages driven by
 * coroutine waits. ShowCoins_2 starts the same per-coin chain every 0.1 s, using tween finish
 * callbacks, and plays a sound at each stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CoinAnim : MonoBehaviour {
	#region Variable 

	public float scale;
	public GameObject from;
	public GameObject to;
	public float timeJump = 2; 
	public float heightJump = 50;
	List<Vector3> cache_localPosition = new List<Vector3>();
	#endregion	
	
	#region Unity function
	void Start () {

	}

	void Update () {

	}
	#endregion
	#region support function
	public void StartInit(float scale) {
		this.scale = scale;
		CachePos();
		// Multiplies rather than assigns, so each further StartInit call scales heightJump again.
		heightJump *= scale;
		HideCoins(false);
	}

	[ContextMenu("Show Coins")]
	public void ShowCoins() {
		// Each stage's callback starts the next one, so the stages run in order: spread out (0.3
		// s), bounce (timeJump), collect (0.2 s), then destroy every coin.
		StartCoroutine(showCoins(() => {
			StartCoroutine(coinsJump(() => {
				StartCoroutine(collectCoins(() => {
					HideCoins(true);
				}));
			}));
			
		}));
	}

	[ContextMenu("Show Coins 2")]
	public void ShowCoins_2_() {
		StartCoroutine(ShowCoins_2());
	}

	public IEnumerator ShowCoins_2() {
		int i = 0;
		foreach(Transform child in transform) {
			yield return new WaitForSeconds(0.1f);
			ShowCoin(child.gameObject, i);
			i++;
		}
		// The whole object is destroyed 3 s after the last coin starts, whether or not every coin
		// chain has finished.
		Destroy(this.gameObject, 3f);
	}
	public void ShowCoin(GameObject gOb, int index) {
		ShowCoin(gOb, index, () => {
			HideCoin(gOb, true);
		});
	}
	public void CachePos() {
		cache_localPosition.Clear();
		foreach(Transform child in transform) {
			// The index in this list matches the child order, which the show methods depend on
			// when they look up positions with i or index.
			cache_localPosition.Add(child.localPosition * scale);
		}
	}
	public void HideCoin(GameObject gOb, bool isDestroy) {
		if (isDestroy) {
			Destroy(gOb);
		}
		else gOb.transform.position = new Vector3(-100 * scale, -100 * scale, 0);
	}
	public void HideCoins(bool isDestroy) {
		foreach(Transform child in transform) {
			HideCoin(child.gameObject, isDestroy);
		}
	}
	public IEnumerator showCoins(EventDelegate.Callback onFinish) {
		yield return new WaitForSeconds(0f);
		int i = 0;
		foreach(Transform child in transform) {
			// The target is the cached offset added to the current world position, so the burst
			// follows wherever the object now stands.
			TweenPosition twP = TweenPosition.Begin(child.gameObject, 0.3f, transform.position + cache_localPosition[i]);
			twP.from = from.transform.position;
			twP.worldSpace = true;
			i++;
		}
		yield return new WaitForSeconds(0.3f);
		if (onFinish != null) onFinish();
	}
	
	public IEnumerator coinsJump(EventDelegate.Callback onFinish) {
		foreach(Transform child in transform) {
			TweenPosition twP = TweenPosition.Begin(child.gameObject, 0.2f, child.transform.position + new Vector3(0, heightJump, 0));
			// PingPong keeps the coin bouncing until a later tween on the same object changes its
			// style; collectCoins sets Once for that reason.
			twP.style = UITweener.Style.PingPong;
			twP.method = UITweener.Method.EaseInOut;
		}
		yield return new WaitForSeconds(timeJump);
		if (onFinish != null) onFinish();
	}

	public IEnumerator collectCoins(EventDelegate.Callback onFinish) {
		foreach(Transform child in transform) {
			TweenPosition twP = TweenPosition.Begin(child.gameObject, 0.2f, to.transform.position);
			twP.style = UITweener.Style.Once;
			twP.method = UITweener.Method.EaseIn;
		}
		yield return new WaitForSeconds(0.2f);
		if (onFinish != null) onFinish();
	}

	public void ShowCoin(GameObject gOb, int index, EventDelegate.Callback onFinish) {
		// Each stage's tween finish callback starts the next stage, so one coin goes out, bounces
		// for timeJump, then is collected and finally destroyed by ShowCoin's callback.
		showCoin(gOb, index, () => {
			StartCoroutine(coinJump(gOb, () => {
				collectCoin(gOb, onFinish);
			}));
		});
	}
	public void showCoin(GameObject gOb, int index, EventDelegate.Callback onFinish) {
		PlaySound(gOb);
		TweenPosition pos = TweenPosition.Begin(gOb, 0.2f, transform.position + cache_localPosition[index]);
		pos.from = from.transform.position;
		pos.method = UITweener.Method.Linear;
		pos.worldSpace = true;
		if (onFinish != null)
			pos.SetOnFinished(onFinish);
		else pos.onFinished.Clear();
	}
	
	public IEnumerator coinJump(GameObject gOb, EventDelegate.Callback onFinish) {
		PlaySound(gOb);
		TweenPosition twP = TweenPosition.Begin(gOb, 0.2f, gOb.transform.position + new Vector3(0, heightJump, 0));
		twP.style = UITweener.Style.PingPong;
		twP.method = UITweener.Method.EaseInOut;
		yield return new WaitForSeconds(timeJump);
		if (onFinish != null) onFinish();
		else twP.style = UITweener.Style.Once;
	}
	
	public void collectCoin(GameObject gOb, EventDelegate.Callback onFinish) {
		PlaySound(gOb);
		TweenPosition pos = TweenPosition.Begin(gOb, 0.2f, to.transform.position);
		pos.style = UITweener.Style.Once;
		pos.method = UITweener.Method.EaseIn;
		if (onFinish != null)
			pos.SetOnFinished(onFinish);
		else pos.onFinished.Clear();
	}

	public static void PlaySound(GameObject gOb) {
		// Every coin needs an AudioSource component, because the result of GetComponent is used
		// without a check.
		gOb.GetComponent<AudioSource>().Play();
	}
	#endregion
}
