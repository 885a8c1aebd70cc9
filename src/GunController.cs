/*
 * A player's gun at one seat. Init stores the seat, turns the gun 180° for seats 1 and 2, and
 * records the rest position. GunShot aims along a direction and kicks the gun back 0.2 units, then
 * tweens it back to rest. Clicking the local player's own gun opens or closes the ChangeGun panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GunController : BaseController
{

    [SerializeField]
    protected float rotator;
    [SerializeField]
    public int listGunState;
    [SerializeField]
    public int uidPlayer;
    [SerializeField]
    public int position = -1;

    [SerializeField]
    public GameObject ChangeAnimation;
    [SerializeField]
    public GameObject Bullet;
    [SerializeField]
    public int gunID;

    [SerializeField]
    Vector3 currentPos;

    public ChangeGun ChangeGun;

    GunComponent gunComponent = new GunComponent();

    void Start()
    {

    }

    /// <summary>
    /// Must run before GunShot, because currentPos is the rest position that every recoil returns
    /// to.
    /// </summary>
    public void Init(int position)
    {
        base.Init();
        this.position = position;
        if (position == 1 || position == 2)
        {
            this.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 180));
        }
        currentPos = this.gameObject.transform.localPosition;
    }

    public void GRotate(float z)
    {
        // Turns the gun to the absolute angle z by rotating only the difference. For example, a
        // stored 30 and z=45 rotate the gun by 15.
        float a = z - rotator;
        this.gameObject.transform.Rotate(new Vector3(0, 0, a));
        rotator = z;
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnMouseDown()
    {

        // Clicks that land on UI elements are ignored.
        if (EventSystem.current.IsPointerOverGameObject())
            return;

        if (BaseGameController.myPlayer.postion == position)
        {
            if (ChangeGun.isShow)
            {
                ChangeGun.hide();
            }
            else
            {
                // The panel takes a zero-based index, while gunID starts at 1.
                ChangeGun.show(gunID - 1);
            }
        }
    }

    public GunComponent GetGunComponent()
    {
        return gunComponent;
    }

    public void SetGunComponent(GunComponent gunComponent)
    {
        this.gunComponent = gunComponent;
    }

    public void GunShot(Vector3 dir)
    {
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        // Converts a +x-based angle to a rotation where 0 points up. For example, dir (0,1) gives
        // 0° and dir (1,0) gives -90°.
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, -(90 - angle)));
        // The recoil target is 0.2 units from the rest position, opposite to the shot direction.
        Vector3 newPos = new Vector3(currentPos.x - 0.2f * Mathf.Cos(angle * Mathf.Deg2Rad), currentPos.y - 0.2f * Mathf.Sin(angle * Mathf.Deg2Rad), 0);
        TweenPosition tw = TweenPosition.Begin(gameObject, 0.1f, newPos);
        tw.onFinished.Clear();
        EventDelegate.Add(tw.onFinished, OnFinishScaleGun);
    }

    void OnFinishScaleGun()
    {
        TweenPosition tw = TweenPosition.Begin(gameObject, 0.1f, currentPos);
        tw.onFinished.Clear();

    }
}
