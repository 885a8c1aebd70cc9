/*
 * Creates fifteen boids, flagging indices 13 and 14, and moves each in list order against the full
 * list.
 */
using System.Collections.Generic;

public class Swarm
{
    public List<Boid> Boids = new List<Boid>();
    public Swarm(int boundary)
    {
        for (int i = 0; i < 15; i++)
        {
            Boids.Add(new Boid(i > 12, boundary));
        }
    }

    public void MoveBoids()
    {
        foreach (Boid boid in Boids)
        {
            boid.Move(Boids);
        }
    }
}
