/*
 * Drives a list of GameObjects from a Swarm. Start builds the swarm with a boundary of 320. Each
 * Update advances every boid once, then copies each boid's position and heading onto the
 * GameObject at the same index.
 */
using System.Collections.Generic;
using UnityEngine;

public class Fish : MonoBehaviour
{
    public List<GameObject> Fishs;
    Swarm swarm;
    int boundary = 320;

    // Start is called before the first frame update
    void Start()
    {
        swarm = new Swarm(boundary);
    }

    // Update is called once per frame
    void Update()
    {
        swarm.MoveBoids();
        int count = 0;
        foreach (Boid boid in swarm.Boids)
        {
            var theta = 0f;
            if (boid.dX == 0)
            {
                theta = boid.dY < 0 ? -90 : 90;
            }
            else
            {
                // Atan returns radians between -90 and 90 degrees, and 57.3 converts that to
                // degrees.
                theta = (float)(Mathf.Atan(boid.dY / boid.dX) * 57.3);
            }
            // For leftward movement, adding 180 turns the heading around so it points the way the
            // boid travels.
            if (boid.dX < 0)
            {
                theta += 180f;
            }

            // Boids beyond the end of Fishs are skipped, but count still advances.
            if (count < Fishs.Count)
            {
                var fish = Fishs[count];
                fish.transform.eulerAngles = new Vector3(0, 0, theta);
                fish.transform.position = boid.Position;
            }
            count++;
        }
    }
}
