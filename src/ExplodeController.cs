/*
 * Plays a short explosion pulse with NGUI tweens: scale up to 2.1 in 0.2 seconds, hold for 0.15
 * seconds, shrink to 1 in 0.2 seconds, then destroy the object 0.25 seconds later.
 */
using System.Collections;
using UnityEngine;

public class ExplodeController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        TweenScale tScale = TweenScale.Begin(gameObject, 0.2f, new Vector3(2.1f, 2.1f, 2.1f));
        // Clearing first leaves OnFinishScale as the only callback.
        tScale.onFinished.Clear();
        EventDelegate.Add(tScale.onFinished, OnFinishScale);

    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator shrinkExplode()
    {
        yield return new WaitForSeconds(0.15f);
        TweenScale tScale = TweenScale.Begin(gameObject, 0.2f, new Vector3(1, 1f, 1));
        tScale.onFinished.Clear();
        EventDelegate.Add(tScale.onFinished, DestroyExplode);
    }

    void OnFinishScale()
    {
        StartCoroutine(shrinkExplode());
    }

    void DestroyExplode()
    {
        Destroy(gameObject, 0.25f);
    }
}
