using UnityEngine;

/// <summary>
/// The paths fish swim by. A direction code is sector * 10 + kind (FishModel.createFish): the sector
/// 0..7 is the screen edge the fish comes in from, clockwise from the top left (0 and 1 top, 2 and 3
/// right, 4 and 5 bottom, 6 and 7 left), and the kind 0..4 the shape of the path: 0 straight across,
/// 1 straight and turned 25 degrees toward the middle, 2 bending toward the middle, 3 bending away
/// from it, 4 waving. A path is the way gone after timeLife seconds at speed units a second; it
/// starts at (0, 0), so the fish starts where it is placed.
/// </summary>
public class FishDirection
{
	// radians turned for every unit gone on a bending path
	const float TURN = 0.03f;

	public static Vector3 getStartPosSpace (Vector3 position, int direction)
	{
		return position - getNextPos (direction, position.x, 1, 0);
	}

	public static Vector3 getNextPos (int direction, float x, float speed, float timeLife)
	{
		int sector = (direction / 10) % 8;
		int kind = (direction % 10) % 5;
		// heading in from the edge, and which way (+1 counter-clockwise, -1 clockwise) the middle lies
		float heading = new float[] { -90, -90, 180, 180, 90, 90, 0, 0 } [sector] * Mathf.Deg2Rad;
		float middle = sector % 2 == 0 ? 1 : -1;
		float way = speed * timeLife;
		switch (kind) {
		case 1:
			return Along (heading + middle * 25 * Mathf.Deg2Rad, way);
		case 2:
			return Arc (heading, middle * TURN, way);
		case 3:
			return Arc (heading + middle * 35 * Mathf.Deg2Rad, -middle * TURN * 1.5f, way);
		case 4:
			Vector3 side = Along (heading + 90 * Mathf.Deg2Rad, Mathf.Sin (way / 2) * 1.2f);
			return Along (heading, way) + side;
		default:
			return Along (heading, way);
		}
	}

	static Vector3 Along (float angle, float length)
	{
		return new Vector3 (Mathf.Cos (angle) * length, Mathf.Sin (angle) * length, 0);
	}

	/// <summary>
	/// A circle's arc that starts at angle and turns by turn radians for every unit gone.
	/// </summary>
	static Vector3 Arc (float angle, float turn, float length)
	{
		float end = angle + turn * length;
		return new Vector3 ((Mathf.Sin (end) - Mathf.Sin (angle)) / turn, (Mathf.Cos (angle) - Mathf.Cos (end)) / turn, 0);
	}
}
