/*
 * Moves an object across a sphere by lerping between two points, projecting each sample onto the
 * radius and keeping up along the normal while facing the target. Duration is distance divided by
 * moveSpeed, and the factor advances as in NGUI tweens. OnArriveTarget fires once the factor
 * passes 1.
 */
using UnityEngine;

public class SphereMove : MonoBehaviour
{
    public float radius = 30;
    private Transform mCacheTrans;
    public float moveSpeed = 1;
    public OnVoidHandler OnArriveTarget;
    #region NGUI 动画代码来自TweenColor 稍做修改
    /// <summary>
    /// Duration of the tween, in seconds.
    /// </summary>
    private float _Duration = 1f;
    private float _DurationCache = 0f;
    private float _Factor = 0f;

    public float Duration
    {
        get
        {
            return _Duration;
        }
        set
        {
            _Duration = value;
        }
    }
    private float _AmountPerDelta = 1000f;
    /// <summary>
    /// Recomputed only when Duration has changed: 1/Duration per second, or 1000 when Duration is
    /// not positive; Duration 4 gives 0.25 per second.
    /// </summary>
    float AmountPerDelta
    {
        get
        {
            if (_DurationCache != _Duration)
            {
                _DurationCache = _Duration;
                _AmountPerDelta = Mathf.Abs(_Duration > 0f ? 1f / _Duration : 1000f) * Mathf.Sign(_AmountPerDelta);
            }
            return _AmountPerDelta;
        }
    }
    bool ignoreTimeScale = false;
    Vector3 _from = Vector2.zero;
    Vector3 _to = Vector2.zero;
    bool _Finish = true;
    #endregion
    // Use this for initialization
    void Awake()
    {
        mCacheTrans = transform;
    }

    /// <summary>
    /// Uses the straight-line chord, not the arc, so with moveSpeed 1 a chord of 6 takes 6 seconds;
    /// the object snaps to src first.
    /// </summary>
    public void MoveTo(Vector3 src, Vector3 target)
    {
        _Finish = false;
        _Factor = 0;
        _from = src;
        _to = target;
        OnValueChange(src);
        this.Duration = Vector3.Distance(_from, _to) / moveSpeed;
    }

    void Update()
    {
        if (!_Finish)
            UpdateMove();
    }
    #region NGUI 动画代码来自TweenColor 稍做修改
    /// <summary>
    /// Advance the sampling factor and update the tweened value property.
    /// </summary>

    public void UpdateMove()
    {
        float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        _Factor += AmountPerDelta * delta;

        // Once the factor leaves 0–1, or Duration is 0, the value is clamped, so the last sample
        // lands exactly on the target before OnFinish runs.
        if (_Duration == 0f || _Factor > 1f || _Factor < 0f)
        {
            OnUpdate(Mathf.Clamp01(_Factor), true);
        }
        else
        {
            OnUpdate(_Factor, false);
        }
    }

    private void OnUpdate(float factor, bool finished)
    {
        Vector3 value = Vector3.Lerp(_from,_to ,factor);
        OnValueChange(value);
        if (finished)
            OnFinish();
    }

    public void OnFinish()
    {
        _Finish = true;
        if (OnArriveTarget != null)
            OnArriveTarget();
    }
    #endregion
    public virtual void OnValueChange(Vector3 value)
    {
        mCacheTrans.position = value.normalized * radius;
        // At the target, the normal and the target direction coincide and their cross product is
        // zero, so the rotation update is skipped and the last heading is kept.
        if (value != _to)
        {
            Vector3 n = value.normalized;
            Vector3 axis = Vector3.Cross(n, _to.normalized);
            mCacheTrans.rotation = Quaternion.LookRotation(Vector3.Cross(axis, n), n);
        }
    }
}
