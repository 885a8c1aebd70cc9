/*
 * Computes six gun slots on the round sprite of this container, in its local space.
 * CalculatePositionGun runs from Start and places the slots 30 degrees apart on a half circle,
 * with the object's name or tag flipping the axes. DestroyAllGunItem removes every child object.
 */
using UnityEngine;

public class BulletContainController : MonoBehaviour
{
    private int index;

    private Vector3[] positionGuns = new Vector3[6];
    /// <summary>
    /// One step of 2π/24 radians, 15 degrees; slot angles are odd multiples of it: 15, 45, 75, 105,
    /// 135 and 165 degrees.
    /// </summary>
    private float angleRotationUnit = 2 * Mathf.PI / 24;
    private float sizeBulletItem;
    private float[] angles = new float[6]; // Hướng của đạn

    void Start()
    {
        CalculatePositionGun();
    }

    void Update()
    {

    }

    public void SetIndex(int index)
    {
        this.index = index;
    }

    public int GetIndex()
    {
        return index;
    }

    public void CalculatePositionGun()
    {
        // World width over twice the local x scale gives the sprite's radius in local units; e.g.
        // width 4 at scale 2 gives 1.
        float distance = gameObject.GetComponent<SpriteRenderer>().bounds.size.x/(2 * gameObject.transform.localScale.x);
        float angle = 0;
        int isXNegative = 1;
        int isYNegative = 1;
        // Chord spanned by one 15-degree step at that radius, 2r·sin(7.5°), about 0.26r.
        sizeBulletItem = 2*distance *Mathf.Sin( angleRotationUnit / 2);

        // Default signs put the slots in the upper half; BulletContain2 flips both axes,
        // BulletContain1 flips only y, and the GUN_CONTAIN_4 tag flips only x.
        if (name == "BulletContain2")
        {
            isXNegative = -1;
            isYNegative = -1;
        }
        else if (name == "BulletContain1")
        {
            isXNegative = 1;
            isYNegative = -1;
        }
        else if (gameObject.CompareTag("GUN_CONTAIN_4"))
        {
            isXNegative = -1;
        }

        for (int j = 0; j < 6; j++)
        {
            // With radius 1, slot 0 sits at (cos 15°, sin 15°) ≈ (0.97, 0.26) before the sign
            // flips.
            angle = (2 * j + 1) * angleRotationUnit;
            positionGuns[j].x = isXNegative * distance * Mathf.Cos(angle);
            positionGuns[j].y = isYNegative * distance * Mathf.Sin(angle);
            positionGuns[j].z = -1;
            angles[j] = angle;
        }
    }

    public void DestroyAllGunItem()
    {
        // Unity's Destroy takes effect at the end of the frame, so the child enumeration is not
        // disturbed mid-loop.
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }
}
