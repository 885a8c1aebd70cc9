using UnityEngine;
using System.Collections.Generic;

public class PathDefition : MonoBehaviour
{
	//cau truc tuyen
	public Transform[] Points;
	
	public Bezier bezierPoin;

	/// <summary>
	/// Yields points back and forth forever, for example 0, 1, 2, 1, 0, 1 with three points. A null
	/// or empty array or a single point yields nothing.
	/// </summary>
	public IEnumerator<Transform> GetPathsEnumerator()
	{
		if (Points == null || Points.Length <= 1) {
			yield break;
		}
		
		var direction = 1;
		var index = 0;
		
		while (true)
		{
			yield return Points[index];
			
			if (Points.Length == 1)
			{
				continue;
			}
			if (index <= 0)
			{
				direction = 1;
			}
			else if (index >= Points.Length - 1)
			{
				direction = -1;
			}
			index += direction;
		}
	}
	/// <summary>
	/// Draws the path in the editor only when there are at least two points.
	/// </summary>
	public void OnDrawGizmos()
	{
		if (Points == null || Points.Length < 2)
			return;
		
		for (var i = 1; i < Points.Length; i++)
		{
			Gizmos.DrawLine(Points[i-1].position,Points[i].position);
		}
	}
	
	
}
