using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One fish of a Swarm, in a square of side boundary. Each Move it steers by the others it sees:
/// toward their middle, along their heading and away from any too close. A hunter (the flag) chases
/// the nearest other fish instead, and the others flee the hunters they see. Near an edge it turns
/// back, and it never leaves the square. dX and dY are its step a frame.
/// </summary>
public class Boid
{
    const float SIGHT = 60f;
    const float SPACE = 15f;
    const float SPEED = 3f;
    const float MARGIN = 30f;

    public float dX;
    public float dY;
    public Vector3 Position;
    public bool Hunter;
    int boundary;

    public Boid(bool hunter, int boundary)
    {
        Hunter = hunter;
        this.boundary = boundary;
        Position = new Vector3(Random.Range(0f, boundary), Random.Range(0f, boundary), 0);
        dX = Random.Range(-SPEED, SPEED);
        dY = Random.Range(-SPEED, SPEED);
    }

    public void Move(List<Boid> boids)
    {
        if (Hunter)
        {
            Hunt(boids);
        }
        else
        {
            Flock(boids);
        }
        // turning back near the edges
        if (Position.x < MARGIN) dX += 1f;
        if (Position.x > boundary - MARGIN) dX -= 1f;
        if (Position.y < MARGIN) dY += 1f;
        if (Position.y > boundary - MARGIN) dY -= 1f;
        float speed = Mathf.Sqrt(dX * dX + dY * dY);
        if (speed > SPEED)
        {
            dX = dX * SPEED / speed;
            dY = dY * SPEED / speed;
        }
        Position = new Vector3(Mathf.Clamp(Position.x + dX, 0, boundary), Mathf.Clamp(Position.y + dY, 0, boundary), 0);
    }

    void Flock(List<Boid> boids)
    {
        int seen = 0;
        float midX = 0, midY = 0, headX = 0, headY = 0;
        foreach (Boid other in boids)
        {
            float x = other.Position.x - Position.x;
            float y = other.Position.y - Position.y;
            float distance = Mathf.Sqrt(x * x + y * y);
            if (other == this || distance > SIGHT)
            {
                continue;
            }
            if (other.Hunter)
            {
                dX -= x / distance;
                dY -= y / distance;
                continue;
            }
            seen++;
            midX += x;
            midY += y;
            headX += other.dX;
            headY += other.dY;
            if (distance < SPACE)
            {
                dX -= x * 0.1f;
                dY -= y * 0.1f;
            }
        }
        if (seen > 0)
        {
            dX += midX / seen * 0.01f + (headX / seen - dX) * 0.05f;
            dY += midY / seen * 0.01f + (headY / seen - dY) * 0.05f;
        }
    }

    void Hunt(List<Boid> boids)
    {
        Boid prey = null;
        float nearest = float.MaxValue;
        foreach (Boid other in boids)
        {
            float distance = (other.Position - Position).sqrMagnitude;
            if (!other.Hunter && distance < nearest)
            {
                nearest = distance;
                prey = other;
            }
        }
        if (prey != null)
        {
            dX += (prey.Position.x - Position.x) * 0.02f;
            dY += (prey.Position.y - Position.y) * 0.02f;
        }
    }
}
