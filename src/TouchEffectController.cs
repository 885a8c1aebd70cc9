/*
 * A touch effect that destroys its own GameObject 0.2 s after Init is called.
 */
using UnityEngine;
using System.Collections;

public class TouchEffectController : BaseController {
	void Start () {
	}
	
	void Update () {
	
	}
	public override void Init() {
		// The base initialization runs before the self-destruct timer is started.
		base.Init ();
		StartCoroutine (DestroyEffectTouch (0.2f));
	}
	IEnumerator DestroyEffectTouch(float lifeTime)
	{
		yield return new WaitForSeconds (lifeTime);
		Destroy (gameObject);
	}
}
