/*
 * A cubic Bézier curve over four control points; GetPointAtTime evaluates it in Bernstein form,
 * starting at p0 when t is 0 and ending at p3 when t is 1, with p1 and p2 pulling the curve
 * between them.
 */
using UnityEngine;

/// <summary>
/// Serializable lets Unity save the public control points on fields of this type.
/// </summary>
[System.Serializable]
public class Bezier
{
    public Vector3 p0;
    public Vector3 p1;
    public Vector3 p2;
    public Vector3 p3;

    public Bezier(Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3)
    {
        SetBezierPoint(v0, v1, v2, v3);
    }

    public Bezier()
    {
        this.p0 = this.p1 = this.p2 = this.p3 = Vector3.zero;
    }

    public void SetBezierPoint(Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3)
    {
        this.p0 = v0;
        this.p1 = v1;
        this.p2 = v2;
        this.p3 = v3;
    }

    public Vector3 GetPointAtTime(float t)
    {
        float oneMinusT = 1f - t;
        float squaredT = t * t;
        float squaredOneMinusT = oneMinusT * oneMinusT;
        float cubedOneMinusT = squaredOneMinusT * oneMinusT;
        float cubedT = squaredT * t;

        // The point is the sum of the four weighted control points; e.g. t 0.5 gives (p0 + 3p1 +
        // 3p2 + p3) / 8. t is not clamped, so values outside 0 to 1 extrapolate.
        Vector3 point = cubedOneMinusT * p0;
        point += 3f * squaredOneMinusT * t * p1;
        point += 3f * oneMinusT * squaredT * p2;
        point += cubedT * p3;

        return point;
    }
}
