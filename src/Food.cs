/*
 * Pulls tagged fish into a band around this object for five seconds after FoodActive is called.
 * FoodActive enables the circular trigger for that window. While a fish overlaps the trigger,
 * OnTriggerStay2D turns the fish's FishController direction and shifts its position so it stays
 * between 0.3 and 0.8 of the radius. It also sets the controller's acceleration.
 */
using System.Collections;
using UnityEngine;

public class Food : MonoBehaviour
{
    Vector3 default_pos;
    float radius = 0.1f;

    // Start is called before the first frame update
    void Start()
    {
        // The collider radius is used later to normalise the fish's distance from the centre.
        radius = GetComponent<CircleCollider2D>().radius;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void FoodActive()
    {
        StartCoroutine(OnTriggerEnable());
    }

    IEnumerator OnTriggerEnable()
    {
        GetComponent<CircleCollider2D>().enabled = true;
        // Each FoodActive call starts its own coroutine, so an earlier call can disable the
        // collider before a later window ends.
        yield return new WaitForSeconds(5);

        GetComponent<CircleCollider2D>().enabled = false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {

    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("FISH_0"))
        {
            FishController fishController = other.GetComponent<FishController>();
            if (fishController == null || fishController.fishData.fishType >= 100)
                return;

            // On first contact the fish switches to direction mode. Its direction is scaled by 90
            // and its speed taken as that length, with a floor of 2.
            if (!fishController.moveWithDir)
            {
                fishController.moveWithDir = true;
                fishController.dir = fishController.dir * 90;
                fishController.v = fishController.dir.magnitude;
                if (fishController.v < 2)
                {
                    fishController.v = 2;
                
                }
            }
            fishController.dir = Vector3.ClampMagnitude(fishController.dir, fishController.v);
            Vector3 toTarget = this.transform.position - other.transform.position;
            float angle = Mathf.Abs(Vector2.Angle(fishController.dir, toTarget));
            // Under 1 degree the direction turns toward its clockwise perpendicular. From 1 to 30
            // degrees, the negative step turns it away from the centre. Past 90 degrees it turns
            // toward the centre. Angles from 30 to 90 degrees are left alone.
            if (angle < 1)
            {
                Vector3 newdir = new Vector3(fishController.dir.y, -fishController.dir.x, fishController.dir.z);
                fishController.dir = Vector3.RotateTowards(fishController.dir, newdir, 0.01f, 0);
            }
            else if (angle < 30)
            {
                fishController.dir = Vector3.RotateTowards(fishController.dir, toTarget, -0.01f, 0);
            }
            else if (angle > 90)
            {
                fishController.dir = Vector3.RotateTowards(fishController.dir, toTarget, 0.01f, 0);
            }

            // For example, with radius 0.5 and an offset of 0.45, distance is 0.9, so the fish
            // moves 0.01 toward the centre.
            float distance = toTarget.magnitude / radius;

            if (distance > 0.8f)
            {
                other.transform.position = Vector3.MoveTowards(other.transform.position, this.transform.position, 0.01f); ;
            }
            else if (distance < 0.3f)
            {
                other.transform.position = Vector3.MoveTowards(other.transform.position, this.transform.position, -0.01f); ;
            }


            // For example, a direction of length 2 at distance 0.4 gives 4/0.4 = 10, and at 45
            // degrees 5. ClampMagnitude only shortens, so toTarget keeps its 0.4 length.
            float sinAngle = fishController.dir.sqrMagnitude / toTarget.magnitude;
            sinAngle = sinAngle * angle / 90f;
            fishController.a = Vector3.ClampMagnitude(toTarget, sinAngle);
            if (angle < 90)
            {
                fishController.a *= -1;
            }


        }
    }

    void OnTriggerExit2D(Collider2D other)
    {

    }
}
