/*
 * Moves a transform along a cubic Bézier curve from its current position to a target, one step per
 * frame inside a coroutine. Bezier stops any running move, stores speed, height, breadth and datum
 * values in fields, then starts BezierMovement. Each frame, GetPoint builds two control points
 * from those fields, and BezierPathCalculation evaluates the curve at the eased fraction of
 * elapsed time. MapManager.Speed is zeroed while moving and is restored after the completion
 * callback.
 */
using System.Collections;
using UnityEngine;

public class BezierMove : MonoBehaviour
{
    [Tooltip("이동속도")] private float moveSpeed;
    [Tooltip("곡선의 폭")] private float breadth;
    [Tooltip("곡선의 기준점")] private float datumPoint;
    [Tooltip("이동의 에니메이션 커브")]
    public AnimationCurve bezierAnimationCurve;

    [Range(1, 3)]
    [Tooltip("속도의 추가 속도 (DeltaTime * MoveSpeed * MoveSpeedBooster)")]
    private float moveSpeedBooster = 1;
    [Tooltip("올라가는 높이")] private float high = 1;

    Vector3 startPos;
    bool bezierMove;
    IEnumerator bezierMovement;

    /// <summary>
    /// Stopping here skips the completion callback and the MapManager speed restore at the end of
    /// BezierMovement.
    /// </summary>
    public void StopBezier()
    {
        if (bezierMovement != null)
        {
            StopCoroutine(bezierMovement);
            bezierMovement = null;
        }
    }

    public void Bezier(Transform from, Vector3 to, float speed, float h, float b = 0, float d = 0, System.Action complete = null)
    {
        if (bezierMovement != null)
        {
            StopCoroutine(bezierMovement);
            bezierMovement = null;
        }

        // Creating the iterator runs none of its body, so the fields assigned below are set before
        // StartCoroutine first advances it and reads moveSpeed.
        bezierMovement = BezierMovement(from, to, complete);

        moveSpeed = speed;

        high = h;
        breadth = b;
        datumPoint = d;

        StartCoroutine(bezierMovement);
    }

    IEnumerator BezierMovement(Transform from, Vector3 to, System.Action complete)
    {
        MapManager.Speed = 0;

        float time = 0;

        float z = from.position.z;

        Vector3 pos1 = Vector3.zero;
        Vector3 pos2 = Vector3.zero;

        Vector3 toPos = to;

        startPos = from.position;
        float totalDistance = Vector3.Distance(startPos, toPos);
        // Duration comes from straight-line distance, e.g. 10 units at speed 5 with booster 1
        // gives 2 seconds; with speed 0 the time is infinite and the loop never ends.
        float totalTime = totalDistance / (moveSpeed * moveSpeedBooster);

        bezierMove = true;

        while (bezierMove)
        {
            time += Time.deltaTime;

            if (time > totalTime)
            {
                time = totalTime;
                bezierMove = false;
            }

            GetPoint(startPos, toPos, out pos1, out pos2);

            from.position = BezierPathCalculation(startPos, pos1, pos2, toPos, bezierAnimationCurve.Evaluate(time / totalTime));
            z = from.position.z;

            yield return null;
        }

        if (complete != null)
            complete();

        MapManager.SetOriginSpeed();
    }

    /// <summary>
    /// Bernstein form of the cubic curve: t = 0 returns p0, t = 1 returns p3, and p1 and p2 only
    /// bend the path between them.
    /// </summary>
    Vector3 BezierPathCalculation(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        float t2 = t * t;
        float t3 = t2 * t;
        float oneMinusT = 1f - t;
        float oneMinusT2 = oneMinusT * oneMinusT;
        float oneMinusT3 = oneMinusT2 * oneMinusT;
        Vector3 spot = new Vector3();
        spot = oneMinusT3 * p0;
        spot += 3f * oneMinusT2 * t * p1;
        spot += 3f * oneMinusT * t2 * p2;
        spot += t3 * p3;
        return spot;
    }

    /// <summary>
    /// Both control points are lifted by high times half the distance, e.g. from (0,0,0) to
    /// (10,0,0) with high 0.2 gives y = 1. Breadth 0.1 alone then pulls them inward to (1,1,0) and
    /// (9,1,0), while datumPoint alone shifts both the same way toward the target.
    /// </summary>
    private void GetPoint(Vector3 from, Vector3 to, out Vector3 p0, out Vector3 p1)
    {
        Vector3 startPos = from;
        Vector3 endPos = to;

        float distance = Vector3.Distance(from, to);

        startPos.y += high * (distance * 0.5f);
        endPos.y += high * (distance * 0.5f);

        if (breadth != 0 && datumPoint != 0)
        {
            startPos += (to - from).normalized * distance * datumPoint;
            endPos += (from - to).normalized * distance * -datumPoint;

            float dis = Vector3.Distance(startPos, endPos) * breadth;

            p0 = startPos + (to - from).normalized * dis;
            p1 = endPos + (from - to).normalized * dis;
        }
        else if (breadth == 0 && datumPoint != 0)
        {
            p0 = startPos + (to - from).normalized * distance * datumPoint;
            p1 = endPos + (from - to).normalized * distance * -datumPoint;
        }
        else if (breadth != 0 && datumPoint == 0)
        {
            p0 = startPos + (to - from).normalized * breadth * distance;
            p1 = endPos + (from - to).normalized * breadth * distance;
        }
        else
        {
            p0 = startPos;
            p1 = endPos;
        }
    }
}
