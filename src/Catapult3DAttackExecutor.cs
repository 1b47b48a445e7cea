/*
 * Plays a catapult strike. DoStart turns the catapult's soldiers into the attack and makes every
 * army target hit by the command defend. Each rock that hits an army unit either plays the
 * facility's hurt reaction or marks soldiers for death and plays hurt and death states. Hits that
 * cause deaths also start a display refresh, and that refresh is tracked in dicTem. DoFinishd
 * waits until every tracked refresh has finished, then depletes the catapult, hides it under fog
 * and signals completion.
 */
using System.Collections;
using System.Collections.Generic;

/******************************************************************************************/
//新增投石机，战斗非士兵攻击，新增

public class Catapult3DAttackExecutor : BaseCatapultAttackExecutor
{
    /// <summary>
    /// Keyed by target clientID: false while that target's refresh is pending, true once it is
    /// done. An empty dictionary lets the finish coroutine end on its first check.
    /// </summary>
    Dictionary<int, bool> dicTem = new Dictionary<int, bool>();

    public Catapult3DAttackExecutor(BaseBehavior behavior, ZentafenCommand command, float delaytime) : base(behavior, command, delaytime)
    {

    }

    public override void DoStart()
    {
        base.DoStart();

        mBehavior.HideMoveRange();
        mBehavior.HideAttackRange();

        List<Soldier> lssL = mBehavior.director3D.lstLiveSoldiers;
        for (int i = 0; i < lssL.Count; i++)
        {
            // Each live catapult soldier plays the attack using the base executor's delay and
            // strike flag.
            lssL[i].DoErectAttack(delaytime, bStrikeAttack);
        }

        TargetsDefend();
    }

    protected override void DoFinishd()
    {
		new Task(BattleManager.Instance(), _EcWaittingforFinishHandler());
    }

    /// <summary>
    /// Checks every frame until every entry in dicTem is true.
    /// </summary>
    IEnumerator _EcWaittingforFinishHandler()
    {
        while (true)
        {
            bool tem = true;

            Dictionary<int, bool>.Enumerator enumerator = dicTem.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (!enumerator.Current.Value) { tem = false; break; }
            }
            if (tem) break;

            yield return null;
        }

        //携带炸毁
        mBehavior.DoDeplete(false);
        mBehavior.HideUnderFog();

        InActiveExecutor();
        ExecuteFinishNotifyCommandScheduler(mBehavior.GetAttribute<ComAttribute>().clientID);
        ExecuteFinishCallback();
    }

    protected override void OnRockHitTarget(AtomAttack atomAttack)
    {
        base.OnRockHitTarget(atomAttack);
        // Only hits with a positive clientID are handled. Building hits go to
        // DoOnHitTargetOnBuildUnit.
        if (atomAttack.clientID > 0)
        {
            if (atomAttack.type == editor_object_type.ARMY)
            {
                DoOnHitTargetArmyUnit(atomAttack.clientID,  atomAttack.hurtVal);
            }
            else if (atomAttack.type == editor_object_type.BUILDING)
            {
                DoOnHitTargetOnBuildUnit(atomAttack.clientID, atomAttack.hurtVal);
            }
        }
    }

    private void DoOnHitTargetArmyUnit(int insID, int damageValue)
    {
        ArmyUnit unit = HubDataUtil.Get_ArmyUnit(insID);
        if (unit != null)
        {
            //机关攻击机关直接表现的
            FightAttribute fightAtt = unit.behavior.GetAttribute<FightAttribute>();
            // A facility has no soldier deaths to mark. A destroyed main city opens all fog, and
            // any other facility plays its controller's hurt reaction.
            if (fightAtt.belongType == BelongType.FightFacility)
            {
                if (unit.behavior != null)
                {
                    //死亡拉开视野
                    if (unit.behavior.IsDestroied() && fightAtt.armyType == CArmyType.Zhucheng)
                    {
                        WorldFogUtil.FogAllOpen();
                    }
                    else
                    {
                        unit.behavior.transform.GetComponent<UnitController>().DoHurt();
                    }
                }

                return;
            }


            //士兵
            bool bSoldierDeath = RandomDeathSoldiers(unit.behavior);
            List<Soldier> lssL = unit.behavior.director3D.lstLiveSoldiers;
            for (int i = 0; i < lssL.Count; i++)
            {
                Soldier s = lssL[i];

                if(!s.bReadyforDeath)
                    s.DoHurtState(0);
                else
                    s.DoDeathState(0);     
            }

            // Nothing is tracked when no soldier was newly marked, so the finish does not wait for
            // this unit.
            if (!bSoldierDeath) return;

            // The same army may be hit twice in one strike with deaths both times; its entry is
            // then reset until the latest refresh finishes.
            dicTem[insID] = false;
            // The callback marks done the entry for the clientID of the behavior it receives.
            unit.behavior.RefreshUnitMovingPerfomImmediately(false, 0.8f, (bBhv) =>
            {
                dicTem[bBhv.GetAttribute<ComAttribute>().clientID] = true;
            });
        }
    }

    public void DoOnHitTargetOnBuildUnit(int insID, int damageValue)
    {

    }

    /// <summary>
    /// Every live soldier of each army target is put in the defence state. Soldiers with a trans
    /// also turn to face the catapult.
    /// </summary>
    private void TargetsDefend()
    {
        CatapultAttackCommand c = command as CatapultAttackCommand;
        if (c.lstAtomAttack != null)
        {
            for (int i = 0; i < c.lstAtomAttack.Count; i++)
            {
                AtomAttack na = c.lstAtomAttack[i];
                // Entries that are null, have clientID 0, or are not armies are skipped.
                if (na != null && na.clientID != 0 && na.type == editor_object_type.ARMY)
                {
                    ArmyUnit unit = HubDataUtil.Get_ArmyUnit(na.clientID);
                    if (unit != null)
                    {
                        List<Soldier> lssL = unit.behavior.director3D.lstLiveSoldiers;
                        for (int j = 0; j < lssL.Count; j++)
                        {
                            Soldier s = lssL[j];
                            if (s.trans != null)
                            {
                                s.trans.LookAt(mBehavior.transform.position);
                            }
                            s.DoDefenceState(0);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 根据目标洗兵信息决定己方是否散伍
    /// </summary>
    /// <param name="behavior"></param>
    /// <returns></returns>
    private bool RandomDeathSoldiers(BaseBehavior behavior)
    {
        bool bHasdeath = false;
        List<Soldier> lstNoReadyforDeathSoldiers = behavior.director3D.lstNoReadyforDeathSoldiers;

        int iSoldierAmount = lstNoReadyforDeathSoldiers.Count;
        ComAttribute atkCom = behavior.GetAttribute<ComAttribute>();

        // The target count comes from the unit's current life value, so this relies on that value
        // already holding the damage.
        int targetSoldierNum = HPCountMatcher.MatchMemberCount(behavior, atkCom.lifeValue);
        int iSacCount = iSoldierAmount - targetSoldierNum;

        int iSactIndex = 0;
        // Unlike the burn version, this scans the whole list and marks the first iSacCount
        // unmarked soldiers. For example, with 5 soldiers, a target of 3 and soldier 0 already
        // marked, soldiers 1 and 2 get marked. A zero or negative iSacCount marks none.
        for (int i = 0; i < lstNoReadyforDeathSoldiers.Count; i++)
        {
            Soldier s = lstNoReadyforDeathSoldiers[i];
            if (!s.bReadyforDeath && iSactIndex < iSacCount)
            {
                bHasdeath = true;
                s.bReadyforDeath = true;
                iSactIndex += 1;
            }
        }

        return bHasdeath;
    }
}
