using UnityEngine;

/// <summary>
/// A thrown rock or bomb flying a cubic Bezier curve; it reports just before it lands and when it
/// lands, then removes itself.
/// </summary>
public class CurveRock : MonoBehaviour
{
    /// <summary>
    /// Part of the flight left when the "will hit" report is made.
    /// </summary>
    public float willHitRate = 0.9f;

    Vector3[] _points;
    AtomAttack _atomAttack;
    float _duration;
    float _elapsed;
    bool _willHitSent;
    OnVoidHandler<AtomAttack> _hitHandler;
    OnVoidHandler _willHitHandler;

    /// <summary>
    /// points are the curve's start, two control points and end; speed is in units per second.
    /// </summary>
    public void DoPlayCurveRock(Vector3[] points, AtomAttack atomAttack, float speed, OnVoidHandler<AtomAttack> hitHandler, OnVoidHandler willHitHandler)
    {
        _points = points;
        _atomAttack = atomAttack;
        _hitHandler = hitHandler;
        _willHitHandler = willHitHandler;
        _elapsed = 0f;
        _willHitSent = false;
        float length = Vector3.Distance(points[0], points[1]) + Vector3.Distance(points[1], points[2]) + Vector3.Distance(points[2], points[3]);
        _duration = speed > 0f ? length / speed : 0f;
        transform.position = points[0];
    }

    void Update()
    {
        if (_points == null)
            return;
        _elapsed += Time.deltaTime;
        float t = _duration > 0f ? Mathf.Clamp01(_elapsed / _duration) : 1f;
        transform.position = Bezier(t);
        if (!_willHitSent && t >= willHitRate)
        {
            _willHitSent = true;
            if (_willHitHandler != null)
                _willHitHandler();
        }
        if (t >= 1f)
        {
            _points = null;
            if (_hitHandler != null)
                _hitHandler(_atomAttack);
            Destroy(gameObject);
        }
    }

    Vector3 Bezier(float t)
    {
        return new global::Bezier(_points[0], _points[1], _points[2], _points[3]).GetPointAtTime(t);
    }
}
