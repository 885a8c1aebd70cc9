/*
 * Drives one fish sprite along a timed path, handles bullet hits and removes the fish when its
 * life ends. Start derives startPos and an initial timeLife from fishData. FixedUpdate then counts
 * down the timeStart delay, advances timeLife and either places the fish on the FishDirection path
 * or integrates the velocity dir with the acceleration a, turning the sprite to face dir. The fish
 * is removed after 40 s of life, on leaving view after more than 5 s on screen, on touching
 * BOUNDARY after 10 s of life, or at the end of the changeAlpha fade. Each of these notifies the
 * static playOffline through RemoveFish when it is set. Hits are resolved locally when playOffline
 * is set; otherwise the shooter's own client sends FishHasShot over UDP.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class FishController : MonoBehaviour
{
    /// <summary>
    /// Shared by every fish. When it is non-null, hits and kills are handled locally and removals
    /// are reported to it; when it is null, kills are left to the server.
    /// </summary>
    [HideInInspector]
    public static PlayOffline playOffline;
    /// <summary>
    /// The parameters follow the easing functions below: elapsed time, start value, total change
    /// and duration.
    /// </summary>
    public delegate float Ease(float a, float b, float c, float d);

    /// <summary>
    /// In path mode this holds the displacement of the last step; in moveWithDir mode it is the
    /// velocity. Either way its angle sets the rotation.
    /// </summary>
    [HideInInspector]
    public Vector3 dir;
    [HideInInspector]
    public float v;
    [HideInInspector]
    public Vector3 a;
    /// <summary>
    /// When true, FixedUpdate skips the path and integrates dir and a instead.
    /// </summary>
    [HideInInspector]
    public bool moveWithDir = false;
    /// <summary>
    /// Compared with a on every step, so that an acceleration value is applied for a single step.
    /// </summary>
    [HideInInspector]
    public Vector3 old_a = Vector3.zero;

    [SerializeField]
    public bool isStop = false;
    [SerializeField]
    public bool isFree = true;
    [SerializeField]
    public int direction;
    [SerializeField]
    public int fishType;
    [SerializeField]
    public float speed = 1f;
    [SerializeField]
    public int loop;
    [SerializeField]
    public float delayLoop;
    [SerializeField]
    public int blood;
    [SerializeField]
    public int money;

    /// <summary>
    /// Seconds elapsed on the fish's own path timeline. The path position is computed from this
    /// value.
    /// </summary>
    [SerializeField]
    private float timeLife = 0f;
    /// <summary>
    /// A spawn delay in seconds. It decreases every fixed step, and movement waits until it is no
    /// longer positive.
    /// </summary>
    [SerializeField]
    public float timeStart;
    private bool seen;
    /// <summary>
    /// Counts only after the first OnBecameVisible. It decides whether leaving the screen destroys
    /// the fish.
    /// </summary>
    private float timeOnscreen = 0f;

    [SerializeField]
    public FishModel fishData;
    [SerializeField]
    public GameObject netsFish, fishCatched;

    /// <summary>
    /// An offset added to each position returned by FishDirection.getNextPos.
    /// </summary>
    private Vector3 startPos;
    private Transform MyTransform;
    public bool isFire = false;

    public void setFishData(FishModel _fishData)
    {
        fishData = _fishData;
    }

    /// <summary>
    /// Re-enables the component that OnBecameInvisible disabled, so FixedUpdate runs again while
    /// the fish can be seen.
    /// </summary>
    void OnBecameVisible()
    {
        seen = true;
        enabled = true;
        if (fishData.fishType >= 140)
        {
            gameObject.GetComponent<AudioSource>().enabled = true;
        }
    }

    void OnBecameInvisible()
    {
        // Disabling the component stops FixedUpdate, so an off-screen fish does not move.
        enabled = false;
        // A fish that was on screen for 5 s or less is only disabled here, not destroyed.
        if (seen && timeOnscreen > 5f)
        {
            if (playOffline != null)
            {
                playOffline.RemoveFish(this);
            }
            Destroy(gameObject);
        }
    }

    private void Awake()
    {
        MyTransform = transform;
    }

    public void clearFishWave()
    {
        // StartCoroutine cannot run on an inactive GameObject, so inactive fish are left as they
        // are.
        if (gameObject.activeSelf)
            StartCoroutine(changeAlpha(0f, 2f));
    }

    /// <summary>
    /// Offline only. It kills the fish outright and reports four times fishData.money; for example,
    /// money 25 reports 100.
    /// </summary>
    public void DieBecauseBoom(Vector3 pos, float radius)
    {
        if (playOffline != null)
        {
            fishData.blood = 0;
            if (fishData.blood <= 0)
            {
                FishShotModel fm = new FishShotModel();
                fm.fish_id = fishData.fishID;
                fm.fishType = fishData.fishType;
                fm.money = fishData.money * 4;
                // The kill is credited to the local player's seat.
                fm.pos = BaseGameController.myPlayer.postion;
                StartCoroutine(playOffline.FishShot(fm));
            }
        }

    }

    void Start()
    {
        if (MyTransform == null)
        {
            MyTransform = transform;
        }
        // A fish placed without a model builds one from its inspector speed and direction, with
        // serverTime 0.
        if (fishData == null)
        {
            fishData = new FishModel();
            fishData.speed = speed;
            fishData.direction = direction;
            fishData.serverTime = 0f;
        }
        startPos = FishDirection.getStartPosSpace(MyTransform.position, fishData.direction);

        // Fish that start on the right half get a y scale equal to the negated x scale. This flips
        // the sprite vertically for leftward travel, where the rotation is near 180°.
        if (MyTransform.position.x > 0)
        {
            MyTransform.localScale = new Vector3(MyTransform.localScale.x, -MyTransform.localScale.x, MyTransform.localScale.z);
        }

        speed = fishData.speed;
        // Lets a fish join mid-path. For example, serverTime 12 and timeStart 5 start it 7 s
        // along; a negative result is clamped to 0.
        timeLife = fishData.serverTime - fishData.timeStart;

        if (timeLife < 0)
            timeLife = 0;
    }

    void FixedUpdate()
    {
        if (MyTransform == null)
        {
            MyTransform = transform;
        }
        // A fish with no model cannot move, so it destroys itself.
        if (fishData == null)
        {
            Destroy(gameObject);
            return;
        }
        if (seen)
        {
            timeOnscreen += Time.fixedDeltaTime;
        }

        // The delay counts down before the isStop check, so it keeps running while the fish is
        // stopped.
        timeStart = timeStart - Time.fixedDeltaTime;
        if (isStop)
        {
            return;
        }
        if (timeStart > 0)
        {
            return;
        }

        timeLife = timeLife + Time.fixedDeltaTime;

        if (timeLife < 0)
        {
            return;
        }

        // Hard lifetime cap: after 40 s of path time the fish is removed wherever it is.
        if (timeLife > 40f)
        {
            if (playOffline != null)
            {
                playOffline.RemoveFish(this);
            }

            Destroy(gameObject);
            return;
        }

        if (!moveWithDir)
        {
            // Position is a function of timeLife rather than an accumulated step, so small timing
            // errors do not add up over the path.
            Vector3 prePos = MyTransform.position;
            Vector3 d_pos = FishDirection.getNextPos(fishData.direction, MyTransform.position.x, speed, timeLife);
            MyTransform.position = d_pos + startPos;

            Vector3 curPos = MyTransform.position;
            dir = curPos - prePos;
        }
        else
        {

            // A newly assigned a is applied for one step. For example, with a=(0,2,0) and old_a=0,
            // the first step adds a·dt and stores old_a; the next step finds them equal and zeroes
            // a.
            if (old_a == a)
            {
                a = Vector3.zero;
            }
            else
            {
                old_a = a;
            }
            dir = dir + (a * Time.fixedDeltaTime);
            MyTransform.position += dir * Time.fixedDeltaTime;
        }
        // When dir is zero, Atan2(0,0) gives 0, so the fish faces along +x.
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

        MyTransform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));

    }

    public float scaleTime(float time, float deltaTime, float scale)
    {
        // Splits time into whole deltaTime steps and a remainder. The remainder is scaled by a
        // factor that moves from scale to 1 across the step. For example, with time 2.5, deltaTime
        // 1 and scale 2: new_t=2, dt=0.5, factor=Lerp(2,1,0.5)=1.5, result 2.75.
        float new_t = (int)(time / deltaTime) * deltaTime;
        float dt = time - new_t;
        dt *= Mathf.Lerp(scale, 1, dt / deltaTime);
        return new_t + dt;
    }

    public float scaleTime(float time, float deltaTime, Ease ease)
    {
        float new_t = (int)(time / deltaTime) * deltaTime;
        float dt = time - new_t;
        // The whole-step part is passed as the start value and deltaTime as both change and
        // duration. For example, LINEAR(0.5, 2, 1, 1) returns 2.5, which is the input time
        // unchanged.
        time = ease(dt, new_t, deltaTime, deltaTime);
        return time;
    }

    /// <summary>
    /// Each easing function here maps t=0 to b and t=d to b+c, with a different curve between the
    /// two.
    /// </summary>
    public static float LINEAR(float a, float b, float c, float d)
    {
        return c * a / d + b;
    }

    public static float QUAD_EASEIN(float t, float b, float c, float d)
    {
        float tc = c;
        t /= d;
        float tt = t;
        return tc * tt * t + b;
    }

    public static float QUAD_EASEOUT(float t, float b, float c, float d)
    {
        float tc = -c;
        t /= d;
        float tt = t;
        return tc * tt * (tt - 2) + b;
    }

    public static float QUAD_EASEINOUT(float t, float b, float c, float d)
    {
        // t is rescaled to 0..2. The first half is a quadratic ease-in that reaches b+c/2 at t=1;
        // the second half eases out to b+c.
        if ((t /= d / 2) < 1) return c / 2 * t * t + b;

        float tc = -c / 2;
        float tt = t - 1;
        t = tt;
        return tc * (tt * (t - 2) - 1) + b;
    }

    public static float EXPO_EASEINOUT(float t, float b, float c, float d)
    {
        // The endpoints are returned exactly, because the power terms give 2^-10 instead of 0 at
        // the start.
        if (t == 0) return b;
        if (t == d) return b + c;
        if ((t /= d / 2) < 1) return c / 2 * Mathf.Pow(2, 10 * (t - 1)) + b;
        return c / 2 * (-Mathf.Pow(2, -10 * --t) + 2) + b;
    }

    protected Vector3 randomAPosition()
    {
        return new Vector3();
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("BULLET"))
        {
            // A fish that is fading (isFree false after changeAlpha) ignores bullets, and the
            // bullet is not consumed.
            if (isFree)
            {
                isFire = true;
                // Flashes the fish dark red for 0.15 s; OnFinishtwColor then restores its colour.
                // Clearing onFinished first keeps a single restore callback when repeated hits
                // reuse the tween.
                TweenColor tw = TweenColor.Begin(gameObject, 0.15f, new Color(0.5f, 0, 0, 1));
                tw.onFinished.Clear();
                EventDelegate.Add(tw.onFinished, OnFinishtwColor);
                Instantiate(netsFish, other.gameObject.transform.position, other.transform.rotation);
                if (playOffline != null)
                {
                    if (playOffline.usedLightPower)
                    {
                        playOffline.LightingFishMap(this);
                    }
                }

                BulletController bullet_controller = other.gameObject.GetComponent<BulletController>();

                MPHelper.DebugLog("uidPlayerShot: " + bullet_controller.uidPlayerShot.ToString() + " ==== " + BaseGameController.myPlayer.userId.ToString());

                if (playOffline != null)
                {
                    // Each bullet removes one blood. The kill reward is money times the bullet's
                    // gunDamage; for example, 10 × 3 reports 30.
                    fishData.blood--;
                    if (fishData.blood <= 0)
                    {
                        FishShotModel fm = new FishShotModel();
                        fm.fish_id = fishData.fishID;
                        fm.fishType = fishData.fishType;
                        fm.money = fishData.money * bullet_controller.gunDamage;
                        fm.pos = BaseGameController.myPlayer.postion;
                        StartCoroutine(playOffline.FishShot(fm));
                    }
                }
                else if (bullet_controller != null && bullet_controller.uidPlayerShot == BaseGameController.myPlayer.userId)
                {
                    UDPConnection.getInstance().sendRequest(RequestDataModel.FishHasShot(fishData.fishID));
                }

                // A bullet that belongs to its shooter's seat pool ("p" plus the seat) is returned
                // there and reset for reuse. Any other bullet is destroyed.
                if (Telledex.ObjectPooling.ObjectPoolingManager.Instance.objectPools.GetPool("p" + bullet_controller.postionShotter) != null && Telledex.ObjectPooling.ObjectPoolingManager.Instance.objectPools.GetPool("p" + bullet_controller.postionShotter).ContainsObjectCheck(other.gameObject))
                {
                    Telledex.ObjectPooling.ObjectPoolingManager.Instance.objectPools.GetPool("p" + bullet_controller.postionShotter).DeactivateObject(other.gameObject, true);
                    other.gameObject.GetComponent<BulletController>().Reset();
                }
                else
                {
                    Destroy(other.gameObject);
                }

            }

        }
        else if (other.CompareTag("BOUNDARY") && timeLife > 10)
        {
            if (playOffline != null)
            {
                playOffline.RemoveFish(this);
            }
            Destroy(gameObject);
        }
    }

    void OnFinishtwColor()
    {
        // Type 141 returns to red after a hit flash; every other type returns to white.
        if (fishData.fishType == 141)
        {
            TweenColor tw = TweenColor.Begin(gameObject, 0.1f, Color.red);
            tw.onFinished.Clear();

        }
        else
        {
            TweenColor tw = TweenColor.Begin(gameObject, 0.1f, Color.white);
            tw.onFinished.Clear();
        }

    }

    public IEnumerator fishShot()
    {
        // After 0.25 s the sprite colour is set back to opaque white.
        yield return new WaitForSeconds(0.25f);
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        yield return true;
    }

    public IEnumerator changeAlpha(float alpha, float duration)
    {
        // Stops movement and makes the fish ignore bullets for the whole fade.
        isStop = true;
        isFree = false;

        // Lowers alpha by 0.1 every 0.1 s while it is above the target. From 1 to 0 this takes
        // about ten steps, roughly 1 s.
        while (gameObject != null && GetComponent<SpriteRenderer>() != null && GetComponent<SpriteRenderer>().color.a > alpha)
        {
            GetComponent<SpriteRenderer>().color = GetComponent<SpriteRenderer>().color - new Color(0, 0, 0, 0.1f);
            yield return new WaitForSeconds(0.1f);
        }

        if (gameObject != null)
        {
            if (playOffline != null)
            {
                playOffline.RemoveFish(this);
            }
            // The fish is destroyed 0.5 s after playOffline is told that it is gone.
            Destroy(gameObject, 0.5f);
        }

        yield return true;
    }

    /// <summary>
    /// Offline only. Each lightning strike removes one blood, and a kill reports four times
    /// fishData.money.
    /// </summary>
    public void FishShotByLightning()
    {
        if (playOffline != null)
        {
            fishData.blood--;
            if (fishData.blood <= 0)
            {
                FishShotModel fm = new FishShotModel();
                fm.fish_id = fishData.fishID;
                fm.fishType = fishData.fishType;
                fm.money = fishData.money * 4;
                fm.pos = BaseGameController.myPlayer.postion;
                StartCoroutine(playOffline.FishShot(fm));
            }
        }

    }

    /// <summary>
    /// Returns per-instance fields to their spawn defaults. fishData, fishType, dir, a, old_a,
    /// moveWithDir and startPos are left unchanged.
    /// </summary>
    public void ResetData()
    {
        isFree = true;
        isStop = false;
        direction = 0;
        loop = 0;
        delayLoop = 0;
        blood = 0;
        money = 0;
        speed = 1;
        timeLife = 0;
        timeStart = 0;
        seen = false;
        timeOnscreen = 0;
        isFire = false;
    }

}
