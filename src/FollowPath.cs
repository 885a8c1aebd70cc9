/*
 * Moves the object along the points of a Bezier curve. setLinePath instantiates the prefab
 * "prefab/Line" plus the number and takes its Bezier. Start reads curvePath only once, so a path
 * assigned after Start has run is never followed. Each FixedUpdate steps toward the current point
 * shifted by the starting offset and turns to face the motion. It advances to the next point once
 * the object is close enough.
 */
using UnityEngine;
using System.Collections.Generic;

public class FollowPath : MonoBehaviour
{

    public enum FollowType
    {
        MoveTowards,
        lerp
    }

    public FollowType type = FollowType.MoveTowards;
    public PathDefition Path;
    public float speed = 1.5f;
    public float MaxDistanceToGoal = .1f;
    //cau truc tuyen
    public Bezier curvePath;


    private Vector3 movePath;
    private Vector3 spacePath;
    private IEnumerator<Vector3> _currentPoints;
    public void setLinePath(int line)
    {

        GameObject objClone = Instantiate(Resources.Load("prefab/Line" + line)) as GameObject;
        curvePath = objClone.GetComponent<Bezier>();

    }
    public void getPostionFromTime(float time)
    {
        float dis = 0;
        for (int i = 1; i < curvePath.bezierPoint.Count - 1; i++)
        {
            Vector3 p1 = curvePath.bezierPoint[i - 1];
            Vector3 p2 = curvePath.bezierPoint[i];
            float dx = p2.x - p1.x;
            float dy = p2.y - p1.y;
            dis += Mathf.Sqrt(dx * dx + dy * dy);
        }
    }


    public void Start()
    {
        if (curvePath == null)
        {
            return;
        }
        _currentPoints = curvePath.GetPathsEnumerator();
        _currentPoints.MoveNext();
        movePath = _currentPoints.Current;
        // spacePath keeps the object's starting offset from the first point, so the whole path is
        // translated to begin where the object already stands instead of snapping onto the curve.
        spacePath = transform.position - movePath;
    }



    public void FixedUpdate()
    {
        if (_currentPoints == null)
        {
            return;
        }
        Vector3 preoldPointPostion = transform.position;
        var targetPoint = new Vector3(_currentPoints.Current.x, _currentPoints.Current.y, _currentPoints.Current.z);
        targetPoint = targetPoint + spacePath;
        if (type == FollowType.MoveTowards)
        {
            // The object moves at most speed times fixedDeltaTime per step. With speed 1.5 and a
            // 0.02 s step, that is 0.03 units.
            transform.position = Vector3.MoveTowards(transform.position, targetPoint, Time.fixedDeltaTime * speed);

        }
        else if (type == FollowType.lerp)
        {
            // The object covers a fixed fraction of the remaining distance each step (0.03 with
            // the defaults), so it slows as it nears a point.
            movePath = Vector3.Lerp(movePath, _currentPoints.Current, Time.fixedDeltaTime * speed);
            transform.position = movePath + spacePath;
        }
        // Heading comes from this step's actual displacement. If the object did not move, Atan2(0,
        // 0) is 0 and it faces angle 0.
        Vector3 dir = transform.position - preoldPointPostion;
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

        gameObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));

        // Squared distance is compared with the squared threshold to avoid a square root; the
        // default 0.1 becomes 0.01.
        var d = (transform.position - targetPoint).sqrMagnitude;
        if (d < MaxDistanceToGoal * MaxDistanceToGoal)
        {
            _currentPoints.MoveNext();
        }
    }
}
