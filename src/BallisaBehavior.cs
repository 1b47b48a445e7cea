/*
 * Drives a ballista unit by binding to the Ballista component fetched with GetChildAtIndex(-1) on
 * the director, and it receives that component's fire-ready and hit callbacks. While the player
 * aims, each logical hit the Ballista reports becomes an AtomAttack, grouped by level in
 * dictAtomAttacks. A building target is tried first, and only for a non-AI owner. If that fails,
 * an army unit on the opposite side is added. On fire-ready, the grouped attacks and the
 * Ballista's fire directions go to XCommandBuilder to build the attack command. The dictionary is
 * then cleared so the next volley starts empty, and RoundRecover also clears it along with both
 * flags.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战车
/// </summary>
public class BallisaBehavior : BaseSoldierBehavior
{
    protected Ballista bsa;

    protected bool mbAniming = false;        //开启发射
    protected bool mbReadyforAnimation = false;

    /// <summary>
    /// Key is the hit level reported by the Ballista. Each list holds the targets gathered since
    /// the last fire or round recovery.
    /// </summary>
    protected Dictionary<int, List<AtomAttack>> dictAtomAttacks = new Dictionary<int, List<AtomAttack>>();

    public override void DoAdapter()
    {
        base.DoAdapter();

        // Fetched after base.DoAdapter, which has already picked the 2D or 3D director for the
        // current view mode.
        bsa = ( director.GetChildAtIndex(-1) ).GetComponent<Ballista>();
        BindingEvent();

        // The Ballista's fire range is copied from the unit's FightAttribute each time the adapter
        // is rebuilt.
        bsa.fireRangeMin = GetAttribute<FightAttribute>().minAttackRan;
        bsa.fireRangeMax = GetAttribute<FightAttribute>().maxAttackRan;
    }

    public override void RoundRecover()
    {
        base.RoundRecover();
        mbAniming = false;
        mbReadyforAnimation = false;
        dictAtomAttacks.Clear();
    }

    public void BindingEvent()
    {
        if (bsa == null) {
            bsa = ( director.GetChildAtIndex(-1) ).GetComponent<Ballista>();
        }

        // The grid index is derived from the x and z of the world position; height is ignored.
        int idx = WorldCoordUtil.GetBelongsIdx(new Vector2(transform.position.x, transform.position.z));
        bsa.gridIdx = idx;
        bsa.SetFirReadyEvent(OnFireReadyEvent);
        bsa.SetHitEvent(OnHitTargetEvent);
    }

    public bool isAniming
    {
        get { return mbAniming; }
        set { mbAniming = value; }
    }

    public bool isReadyforAnimation
    {
        get { return mbReadyforAnimation; }
        set { mbReadyforAnimation = value; }
    }

    public void DoReadyforErectAttack(bool bReady)
    {
        this.HideMoveRange();
        this.ShowAttackRange(false);
        this.HideOutline();
        this.GetMergeCtrl().HideNeighborforMergeArmys();

        if (bsa != null) {
            int idx = WorldCoordUtil.GetBelongsIdx(new Vector2(transform.position.x, transform.position.z));
            bsa.isAiming = true;
            bsa.gridIdx = idx;

            // The aiming flag is only set when a Ballista exists, so with no component the unit
            // stays not animating.
            mbAniming = bReady;
        }
    }

    public Ballista ballisa
    {
        get { return bsa; }
    }

    bool OnHitBuildingTarget(int idx, int level)
    {
        PlaneHexMap.HexNode node = WorldUtil.GetHexNode(idx);
        PlaneHexMap.WorldBuilding building = PlaneHexMap.WorldBuildingUtil.GetBuilding(node);
        // AI-owned ballistas never record building hits. For them this returns false, and the army
        // check runs instead.
        if (!this.GetAttribute<ComAttribute>().isAI && building != null) {
            bool func = true;   //原子攻击需先初始化
            // Buildings are deduplicated per level by grid index. A second hit on idx 12 at level
            // 1 returns false, which lets the army check run on that tile.
            if (!dictAtomAttacks.ContainsKey(level)) {
                dictAtomAttacks[level] = new List<AtomAttack>();
            } else {
                for (int i = 0; i < dictAtomAttacks[level].Count; i++ ) {
                    AtomAttack atk = dictAtomAttacks[level][i];
                    if (atk.idx == idx) { func = false; break; }
                }
            }

            if (func) {
                dictAtomAttacks[level].Add(new AtomAttack(building.intanceID, 0,
                    idx, level, editor_object_type.BUILDING, 0, 0, 0));
                // Returning true stops OnHitTargetEvent from also treating the tile as an army
                // target.
                return true;
            }
        }
        return false;
    }

    void OnHitArmyUnitTarget(int idx, int level)
    {
        PlaneHexMap.HexNode node = WorldUtil.GetHexNode(idx);
        int targetInstID = PlaneHexMap.WorldArmyUtil.GetArmyID(node);
        if (targetInstID != 0)
        {
            ArmyUnit target = HubDataUtil.Get_ArmyUnit(targetInstID);

            // Only opposing units are recorded. Unlike buildings, repeated hits on the same army
            // at the same level add repeated entries.
            if (target.GetAttribute<ComAttribute>().isAI 
                != this.GetAttribute<ComAttribute>().isAI)
            {
                if (!dictAtomAttacks.ContainsKey(level)) {
                    dictAtomAttacks[level] = new List<AtomAttack>();
                }

                dictAtomAttacks[level].Add(new AtomAttack(targetInstID, targetInstID,
                        idx, level, editor_object_type.ARMY, 0, 0, 0));

            }
        }
    }

    void OnHitTargetEvent(GameObject attacker, int idx, int level, float delay, bool logic)
    {
        // Only hits flagged as logic produce attacks; the other calls are ignored.
        if (logic)
        {
            if (!OnHitBuildingTarget(idx, level))
            {
                OnHitArmyUnitTarget(idx, level);
            }
        }
    }

    void OnFireReadyEvent()
    {
        XCommandBuilder.Instance().MakeBallistaAttack(GetAttribute<ComAttribute>().clientID, 
            dictAtomAttacks, bsa.fireDirections);
        // Cleared after the command is built, so targets from this volley do not leak into the
        // next one.
        dictAtomAttacks.Clear();

        mbReadyforAnimation = false;

        // check touch event mask.
        if ( IBtInitializer.IsNormal() ) {
            TouchManager.Instance.SetUICameraEventMask("UI");
        }
    }

    /// <summary>
    /// 确认角度是否完成
    /// </summary>
    /// <returns></returns>
    public bool IsConfirmDirectionFinished()
    {
        if (bsa != null) {
            return bsa.IsConfirmFinished();
        }
        // With no Ballista this reports finished, so callers waiting on direction confirmation do
        // not stall.
        return true;
    }

    /// <summary>
    /// 根据点击发射角度1-8
    /// </summary>
    public void ConfirmErectAttackDirectionByClick()
    {
        if (bsa != null) {
            bsa.ConfirmDirection();
        }
    }

    public void ConfirmErectAttackDirectonByVector(ArmyUnit attacker, List<Vector3> lstVec)
    {
        BindingEvent();
        // BindingEvent sets gridIdx from the transform, and this line then overrides it with the
        // attacker's logical curPosIdx before AutoProcess runs.
        bsa.gridIdx = attacker.GetAttribute<ComAttribute>().curPosIdx;
        bsa.AutoProcess(lstVec);
    }
}
