/*
 * Animates a reward coin with NGUI tweens: it pops up from its spawn point, bobs in place, then
 * flies to a target and destroys itself. Init starts the pop and schedules collectCoin one second
 * later. animationCoinDown and animationCoinUp start each other through onFinished until
 * collectCoin's position tween replaces the bob.
 */
using System.Collections;
using UnityEngine;

public class CoinController : MonoBehaviour
{
    float _duration;
    Vector3 _tarGetPosition = new Vector3();

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void Init(Vector3 position, Vector3 tarGetPosition, int place)
    {
        // Flight time grows with distance and place: start (0, 0), target (3, 4) and place 2 give
        // 0.075 × 5 + 0.1 = 0.475 seconds.
        float duration = 0.075f * Mathf.Sqrt((position.x - tarGetPosition.x) *
                (position.x - tarGetPosition.x) + (position.y - tarGetPosition.y) * (position.y - tarGetPosition.y)) +
            place * 0.05f;
        gameObject.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
        TweenScale tScale = TweenScale.Begin(gameObject, 0.2f + place * 0.05f, new Vector3(1.2f, 1.2f, 1.2f));
        // Clearing onFinished after Begin drops callbacks left by an earlier tween of the same
        // type on this object.
        tScale.onFinished.Clear();
        // Spreads coins sideways by place: places 0 to 3 land 1.2 or 0.4 left or right of the
        // start, all 1.2 higher.
        Vector3 tarGetPosition1 = new Vector3(position.x + (place - 1.5f) * 0.8f, position.y + 1.2f, position.z);
        TweenPosition tPosition = TweenPosition.Begin(gameObject, 0.4f, tarGetPosition1);
        tPosition.onFinished.Clear();

        this._duration = duration;
        this._tarGetPosition = tarGetPosition;

        // After the rise, animationCoinDown and animationCoinUp call each other, bobbing the coin
        // 0.1 down and up until collection.
        EventDelegate.Add(tPosition.onFinished, animationCoinDown);


        StartCoroutine(collectCoin(1f));

    }

    private IEnumerator collectCoin(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Begin reuses the tween components the bob runs on, so clearing onFinished here ends the
        // bob chain and leaves DestroyCoin as the only callback.
        TweenScale tScale = TweenScale.Begin(gameObject, _duration, new Vector3(0.5f, 0.5f, 0.5f));
        tScale.onFinished.Clear();
        TweenPosition tPosition = TweenPosition.Begin(gameObject, _duration, _tarGetPosition);
        tPosition.onFinished.Clear();
        EventDelegate.Add(tPosition.onFinished, DestroyCoin);
    }


    private void animationCoinDown()
    {
        // Scale settles at 1 over _duration while the position moves 0.1 down in 0.1 seconds.
        TweenScale tScale = TweenScale.Begin(gameObject, _duration, new Vector3(1f, 1f, 1f));
        tScale.onFinished.Clear();
        Vector3 tarGetPosition1 = new Vector3(gameObject.transform.position.x,
            gameObject.transform.position.y - 0.1f, gameObject.transform.position.z);
        TweenPosition tPosition1 = TweenPosition.Begin(gameObject, 0.1f, tarGetPosition1);
        tPosition1.onFinished.Clear();
        EventDelegate.Add(tPosition1.onFinished, animationCoinUp);
    }

    private void animationCoinUp()
    {
        TweenScale tScale = TweenScale.Begin(gameObject, _duration, new Vector3(1f, 1f, 1f));
        tScale.onFinished.Clear();
        Vector3 tarGetPosition1 = new Vector3(gameObject.transform.position.x,
            gameObject.transform.position.y + 0.1f, gameObject.transform.position.z);
        TweenPosition tPosition1 = TweenPosition.Begin(gameObject, 0.1f, tarGetPosition1);
        tPosition1.onFinished.Clear();
        EventDelegate.Add(tPosition1.onFinished, animationCoinDown);
    }

    private void DestroyCoin()
    {
        Destroy(gameObject);
    }


}
