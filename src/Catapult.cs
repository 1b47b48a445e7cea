using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Catapult controller: once readied (erected) it takes the scene touches; the stone dragged to a
/// hex within its range throws at that hex, dragged elsewhere it gives up (a tap only calls the
/// hook). The throw itself flies one rock per target and reports each hit, then the end.
/// </summary>
public class Catapult : MonoBehaviour, ITouchHandle
{
    /// <summary>
    /// Rock speed, in units per second.
    /// </summary>
    public float rockSpeed = 6f;
    /// <summary>
    /// Height of the curve's control points over the shot point.
    /// </summary>
    public float curveHeight = 2f;

    static bool _viewAdjusting;

    int _unitID;
    int _minAttackRange;
    int _maxAttackRange;
    bool _openLockTarget;
    bool _openAllCurveDraw;
    bool _erected;
    int _rocksFlying;

    OnVoidHandler _finishedHandler;
    OnVoidHandler<AtomAttack> _hitTargetHandler;
    OnVoidHandler _failtureHandler;

    public event OnVoidHandler _hookTouchClickHandler;

    #region setup

    public void SetBlongUnitID(int unitID)
    {
        _unitID = unitID;
    }

    public void SetAttackRange(int min, int max)
    {
        _minAttackRange = min;
        _maxAttackRange = max;
    }

    /// <summary>
    /// With the lock on, any hex in range may be aimed at; without it only a hex holding a unit.
    /// </summary>
    public void SetOpenLockTarget(bool open)
    {
        _openLockTarget = open;
    }

    /// <summary>
    /// With it on, readying shows every hex in range.
    /// </summary>
    public void SetOpenAllCurveDraw(bool open)
    {
        _openAllCurveDraw = open;
    }

    public void SetCatapultAttackFinishedDelegate(OnVoidHandler handler)
    {
        _finishedHandler = handler;
    }

    public void SetCatapultAttackHitTargetDelegate(OnVoidHandler<AtomAttack> handler)
    {
        _hitTargetHandler = handler;
    }

    public void SetCatapultAttackFailtureDelegate(OnVoidHandler handler)
    {
        _failtureHandler = handler;
    }

    #endregion

    #region aiming

    public bool IsErected()
    {
        return _erected;
    }

    /// <summary>
    /// Readies the throw: the view turns to the catapult and its range shows.
    /// </summary>
    public void DoReadyforErect()
    {
        if (_erected)
            return;
        _erected = true;
        if (_openAllCurveDraw)
            ShowAttackRange();
        if (!IBtInitializer.IsReport())
        {
            _viewAdjusting = true;
            BattleViewController.ForcursToVec(transform.position, 0.2f, delegate() { _viewAdjusting = false; });
        }
    }

    public void DoUnReadyforErect()
    {
        if (!_erected)
            return;
        _erected = false;
        WorldAttackUtil.HideRegion();
        if (TouchManager.Instance != null && TouchManager.Instance.GetTouchHandler() == (ITouchHandle)this)
            TouchManager.Instance.SetTouchHandle(new BattleTouchHandler());
    }

    public void ShowAttackRange()
    {
        ArmyUnit unit = HubDataUtil.Get_ArmyUnit(_unitID);
        if (unit != null)
        {
            WorldAttackUtil.ShowCatapultRegion(_unitID, unit.GetAttribute<ComAttribute>().curPosIdx, _minAttackRange, _maxAttackRange);
        }
    }

    void Aim(Vector3 touchPos)
    {
        ArmyUnit unit = HubDataUtil.Get_ArmyUnit(_unitID);
        PlaneHexMap.HexNode node = WorldCoordUtil.GetBelongsHexNode(new Vector2(touchPos.x, touchPos.z));
        bool made = false;
        if (unit != null && node != null)
        {
            int curIdx = unit.GetAttribute<ComAttribute>().curPosIdx;
            int targetIdx = node.Index();
            bool targetOk = _openLockTarget || PlaneHexMap.WorldArmyUtil.GetArmyID(node) != 0 || PlaneHexMap.WorldBuildingUtil.HasBuilding(node);
            if (targetOk && IsInAttackRange(curIdx, targetIdx, _minAttackRange, _maxAttackRange))
            {
                Vector3 from = MathCaUtil.ToVector3(curIdx, 0f);
                Vector3 to = new Vector3(node.GetWorldPos().x, 0f, node.GetWorldPos().y);
                made = XCommandBuilder.Instance().MakeCatapultAttack(_unitID, targetIdx, GetShotPos(from, to), 0f, false);
            }
        }
        DoUnReadyforErect();
        if (made && _hookTouchClickHandler != null)
            TriggerGuideCheck2003Handler.SetGuideStoneRockFinsih(true);
        if (!made && _failtureHandler != null)
        {
            _failtureHandler();
        }
    }

    #endregion

    #region throwing

    /// <summary>
    /// Throws one rock from the shot point to each target's hex; the end is reported once every
    /// rock has landed (at once when there is no target).
    /// </summary>
    public void DoAttackActPerform(Vector3 shotPos, List<AtomAttack> lstAtomAttack, bool bStrikeAttack)
    {
        if (lstAtomAttack == null || lstAtomAttack.Count == 0)
        {
            OnFinished();
            return;
        }
        AudioManager.Play(ArmyUtil.GetAttackSound(CArmyType.Toushiche));
        _rocksFlying = lstAtomAttack.Count;
        for (int i = 0; i < lstAtomAttack.Count; i++)
        {
            AtomAttack atom = lstAtomAttack[i];
            PlaneHexMap.HexNode node = WorldUtil.GetHexNode(atom.idx);
            Vector3 target = node != null ? new Vector3(node.GetWorldPos().x, 0f, node.GetWorldPos().y) : shotPos;
            Vector3[] points = new Vector3[4];
            points[0] = shotPos;
            points[3] = target;
            points[1] = Vector3.Lerp(shotPos, target, 0.33f) + Vector3.up * curveHeight;
            points[2] = Vector3.Lerp(shotPos, target, 0.66f) + Vector3.up * curveHeight;
            GameObject rock = new GameObject("CurveRock");
            rock.AddComponent<CurveRock>().DoPlayCurveRock(points, atom, bStrikeAttack ? rockSpeed * 1.5f : rockSpeed, OnRockHit, null);
        }
    }

    void OnRockHit(AtomAttack atom)
    {
        if (_hitTargetHandler != null)
            _hitTargetHandler(atom);
        _rocksFlying--;
        if (_rocksFlying == 0)
            OnFinished();
    }

    void OnFinished()
    {
        if (_finishedHandler != null)
            _finishedHandler();
    }

    #endregion

    #region touch (while erected)

    public void OnClick()
    {
        if (_hookTouchClickHandler != null)
            _hookTouchClickHandler();
    }

    public void OnDoubleClick() { }
    public void OnDragStart()
    {
        // The view holds still while the stone is dragged.
        ViewController.GlobalTouchFilter = IsErected;
    }
    public void OnDragEnd()
    {
        if (_erected && !_viewAdjusting)
            Aim(TouchManager.GetTouchPosVec3(UICamera.currentTouch.pos));
    }
    public void OnDrag(Vector2 delta) { }
    public void OnLongPress() { }
    public void OnPress(bool isPress) { }

    #endregion

    #region statics

    public static bool IsInAttackRange(int curIdx, int idx, int min, int max)
    {
        int distance = WorldCoordUtil.GetDistance(curIdx, idx);
        return distance >= min && distance <= max;
    }

    /// <summary>
    /// True while the view is turning to a catapult being readied; touches wait for it.
    /// </summary>
    public static bool IsViewAdustingNow()
    {
        return _viewAdjusting;
    }

    /// <summary>
    /// Where the rock leaves the catapult: a little way toward the target, above the ground.
    /// </summary>
    public static Vector3 GetShotPos(Vector3 from, Vector3 to)
    {
        Vector3 dir = to - from;
        dir.y = 0f;
        return from + dir.normalized * 0.3f + Vector3.up * 0.5f;
    }

    #endregion
}
