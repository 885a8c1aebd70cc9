/*
 * Moves a pooled bullet in a straight line and mirrors its path off the play area's border.
 * SetDirection scales the aim vector to a fixed speed, rotates the sprite and clears IsReset;
 * Update then advances the position each frame until Reset sets IsReset again. Touching a BOUNDARY
 * collider runs directionBullet, and the second such touch, like leaving the camera view, hands
 * the bullet back to pool "p" plus postionShotter, or destroys it when that pool does not hold it.
 */
using System;
using System.Collections;
using Telledex.ObjectPooling;
using UnityEngine;

[System.Serializable]
public class BulletController : MonoBehaviour
{
    /// <summary>
    /// Boundary touches allowed; on the second touch the bullet is returned to its pool or
    /// destroyed.
    /// </summary>
    private const int MAX_NUMBER_TRIGGER = 2;

    protected float ratio = 0;

    /// <summary>
    /// Shooter's seat, which names the pool; e.g. 2 selects pool "p2".
    /// </summary>
    [SerializeField]
    public int postionShotter;

    protected float totalTime = 6f;

    [SerializeField]

    public AudioClip fire;

    [SerializeField]
    private Transform MyTransform;

    [SerializeField]

    public int gunDamage;

    protected Vector3 direction = new Vector3(0, 0, 0);
    /// <summary>
    /// Length the xy direction is scaled to; Update moves at 0.6 times this, 15 units per second.
    /// </summary>
    protected float velocity = 25.0f;
    protected int totalImpact = 0;
    /// <summary>
    /// Seconds of movement since the last Reset, which sets it back to 0.
    /// </summary>
    protected float timeLife;

    [SerializeField]
    public Vector3 posInit = new Vector3(0, 0, 0);

    [SerializeField]
    public Vector3 directionInit = new Vector3(0, 0, 0);
    private int numberTrigger;

    /// <summary>
    /// While true, Update skips movement; Reset sets it and SetDirection clears it.
    /// </summary>
    public bool IsReset;
    private int countI = 0;

    [SerializeField]
    public int uidPlayerShot;


    /// <summary>
    /// Parks the bullet at the origin for reuse, restoring velocity 25 and a boundary count of 0.
    /// </summary>
    public void Reset()
    {
        ratio = 0;
        direction = new Vector3(0, 0, 0);
        velocity = 25.0f;
        totalImpact = 0;
        timeLife = 0;
        numberTrigger = 0;
        MyTransform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
        MyTransform.position = new Vector3(0, 0, 0);
        IsReset = true;
    }

    /// <summary>
    /// Unity calls this when the renderer leaves every camera; the pool check keeps the pool from
    /// deactivating an object it does not hold.
    /// </summary>
    private void OnBecameInvisible()
    {
        if (ObjectPoolingManager.Instance.objectPools.GetPool("p" + postionShotter) != null
            && ObjectPoolingManager.Instance.objectPools.GetPool("p" + postionShotter).ContainsObjectCheck(gameObject))
        {
            ObjectPoolingManager.Instance.objectPools.GetPool("p" + postionShotter).DeactivateObject(gameObject, true);
            Reset();
        }
        else
        {
            Destroy(gameObject);
        }
    }


    void Awake()
    {
        if (MyTransform == null)
        {
            MyTransform = transform;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Start runs once per component, so a bullet reused from the pool does not repeat this -90
        // degree turn or the fire sound.
        if (MyTransform == null)
        {
            MyTransform = transform;
        }
        this.MyTransform.Rotate(new Vector3(0, 0, -90));
        AudioSource.PlayClipAtPoint(fire, MyTransform.position);
    }

    // Update is called once per frame
    void Update()
    {
        if (IsReset)
        {
            return;
        }

        timeLife += Time.deltaTime;

        if (MyTransform == null)
        {
            MyTransform = transform;
        }
        Vector3 pos = MyTransform.position;

        // Moves only in x and y, by 0.6 × direction per second; z is kept.
        MyTransform.position = new Vector3(pos.x + 0.6f * Time.deltaTime * direction.x,
            pos.y + 0.6f * Time.deltaTime * direction.y, pos.z);
    }

    //phương thức chuyển hướng đạn của người chơi.
    public void SetDirection(Vector3 direction, int type)
    {

        if (MyTransform == null)
        {
            MyTransform = transform;
        }
        float distance = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);

        // Dividing by distance / velocity makes the xy length equal velocity: aim (3, 4) has
        // length 5 and ratio 0.2, giving (15, 20) of length 25. A zero vector gives ratio 0 and
        // NaN components.
        ratio = distance / velocity;
        this.direction = new Vector3(direction.x / ratio, direction.y / ratio, direction.z);
        // countI adds no offset on the first call and -90 degrees on every later call.
        MyTransform.rotation = Quaternion.Euler(new Vector3(0, 0, countI * -90 + Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg));
        countI++;
        if (countI > 1)
        {
            countI = 1;
        }
        IsReset = false;
    }

    /// <summary>
    /// Returns atan(y / x) in degrees, limited to -90..90, so opposite directions give the same
    /// angle; x = 0 with nonzero y gives ±90.
    /// </summary>
    private float GetAngleByDir(float x, float y)
    {
        float fAngle = 0;
        float tan = y / x;
        fAngle = Mathf.Atan(tan);
        return fAngle * 180 / Mathf.PI;
    }

    public Vector3 GetDirection()
    {
        return direction;
    }

    //phương thức khi đạn chạm các cạnh của màn hình thì đạn sẽ được phản xạ
    void OnTriggerEnter2D(Collider2D other)
    {
        // Only colliders tagged BOUNDARY start a reflection; other triggers are ignored.
        if (other.CompareTag("BOUNDARY"))
        {
            StartCoroutine(directionBullet(other));
        }
    }

    private IEnumerator directionBullet(Collider2D border)
    {
        // With no object tagged BG the coroutine does nothing, so neither the touch count nor the
        // direction changes.
        GameObject backGround = GameObject.FindGameObjectWithTag("BG");
        GameObject borderCollider = border.gameObject;
        if (backGround != null)
        {
            numberTrigger++;
            if (numberTrigger >= MAX_NUMBER_TRIGGER)
            {
                if (ObjectPoolingManager.Instance.objectPools.GetPool("p" + postionShotter) != null
                    && ObjectPoolingManager.Instance.objectPools.GetPool("p" + postionShotter).ContainsObjectCheck(gameObject))
                {
                    ObjectPoolingManager.Instance.objectPools.GetPool("p" + postionShotter).DeactivateObject(gameObject, true);
                    Reset();
                }
                else
                {
                    Destroy(gameObject);
                }
                yield return false;
            }

            // If the collider matches none of the four borders, pos stays at the origin in x and y
            // and the bullet is aimed there.
            Vector3 pos = new Vector3(0f, 0f, 0f);
            int type = 1;
            int direct = 1;
            var gameController = backGround.GetComponent<BaseGameController>();
            // The BG object's name picks the controller type to cast to; any name other than the
            // two checked is cast to ArenaGamePlayController.
            if (gameController.name == "GameLayerController")
            {
                //do phan chieu theo cai nay
                pos.z = this.transform.position.z;
                // Top or bottom border: the target keeps posInit.y and mirrors x, so the incoming
                // (dx, dy) becomes (dx, -dy); e.g. posInit (0, 0) and hit point (2, 5) give target
                // (4, 0) and direction (2, -5).
                if (borderCollider == ((GameLayerController)gameController).borderTop)
                {
                    pos.y = posInit.y;
                    pos.x = 2 * transform.position.x - posInit.x;
                    type = 2;
                }
                else if (borderCollider == ((GameLayerController)gameController).borderBottom)
                {
                    pos.y = posInit.y;
                    pos.x = 2 * transform.position.x - posInit.x;
                    type = 2;
                    direct = 1;
                }
                else if (borderCollider == ((GameLayerController)gameController).borderLeft)
                {
                    // Left or right border: the target keeps posInit.x and mirrors y, turning (dx,
                    // dy) into (-dx, dy).
                    pos.x = posInit.x;
                    pos.y = 2 * transform.position.y - posInit.y;
                    type = 1;
                    direct = -1;
                }
                else if (borderCollider == ((GameLayerController)gameController).borderRight)
                {
                    pos.x = posInit.x;
                    pos.y = 2 * transform.position.y - posInit.y;
                    type = 1;
                    direct = 1;
                }
            }
            else if (gameController.name == "PlayOffline")
            {
                //do phan chieu theo cai nay
                pos.z = this.transform.position.z;
                if (borderCollider == ((PlayOffline)gameController).borderTop)
                {
                    pos.y = posInit.y;
                    pos.x = 2 * transform.position.x - posInit.x;
                    type = 2;
                }
                else if (borderCollider == ((PlayOffline)gameController).borderBottom)
                {
                    pos.y = posInit.y;
                    pos.x = 2 * transform.position.x - posInit.x;
                    type = 2;
                    direct = 1;
                }
                else if (borderCollider == ((PlayOffline)gameController).borderLeft)
                {
                    pos.x = posInit.x;
                    pos.y = 2 * transform.position.y - posInit.y;
                    type = 1;
                    direct = -1;
                }
                else if (borderCollider == ((PlayOffline)gameController).borderRight)
                {
                    pos.x = posInit.x;
                    pos.y = 2 * transform.position.y - posInit.y;
                    type = 1;
                    direct = 1;
                }
            }
            else
            {
                //do phan chieu theo cai nay
                pos.z = this.transform.position.z;
                if (borderCollider == ((ArenaGamePlayController)gameController).borderTop)
                {
                    pos.y = posInit.y;
                    pos.x = 2 * transform.position.x - posInit.x;
                    type = 2;
                }
                else if (borderCollider == ((ArenaGamePlayController)gameController).borderBottom)
                {
                    pos.y = posInit.y;
                    pos.x = 2 * transform.position.x - posInit.x;
                    type = 2;
                    direct = 1;
                }
                else if (borderCollider == ((ArenaGamePlayController)gameController).borderLeft)
                {
                    pos.x = posInit.x;
                    pos.y = 2 * transform.position.y - posInit.y;
                    type = 1;
                    direct = -1;
                }
                else if (borderCollider == ((ArenaGamePlayController)gameController).borderRight)
                {
                    pos.x = posInit.x;
                    pos.y = 2 * transform.position.y - posInit.y;
                    type = 1;
                    direct = 1;
                }

            }
            if (MyTransform == null)
            {
                MyTransform = transform;
            }
            Vector3 dir = pos - transform.position;

            float distance = (float)Math.Sqrt(dir.x * dir.x + dir.y * dir.y);

            // Same scaling as SetDirection: the new direction has xy length velocity.
            ratio = distance / velocity;
            direction = new Vector3(dir.x / ratio, dir.y / ratio, dir.z);
            float zRotaion = this.transform.rotation.eulerAngles.z;
            this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, direct * (type *
                Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg + zRotaion)));
            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

            // Rotation is the direction angle minus 90 degrees, e.g. dir (0, 1) gives 0 and (1, 0)
            // gives -90; when MyTransform is this transform, this replaces the rotation set just
            // above.
            MyTransform.rotation = Quaternion.Euler(new Vector3(0, 0, -(90 - angle)));
        }
    }
}
