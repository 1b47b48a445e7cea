/*
 * Runs an army attack on a tower defender without soldier duels. Each live soldier runs a
 * SoldierAttackFacilityExecutor, and when the activityCount countdown reaches zero the return move
 * starts. If the tower survives, the soldiers walk back to their home cell and the same counter
 * tracks the walk. Unless damage is avoided, the tower then strikes back once.
 * MovingEndAfterAttack starts a coroutine that waits for the tower and the soldiers to settle, and
 * _flag makes sure ExecuteFinishCallback runs only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/******************************************************************************************/


/// <summary>
/// 战斗攻击器  [攻击 远程/近战] [销毁] [并未进入人人战]
/// </summary>
public class Near3DAttackTowerExecutor : Base3DAttackExcutor
{
    /// <summary>
    /// Counts down first the soldier attacks and then the return-move callbacks.
    /// </summary>
    protected int activityCount;
    /// <summary>
    /// Makes sure the tower strikes back only once.
    /// </summary>
    private bool _backAttack;
    bool _flag;

    public Near3DAttackTowerExecutor(BaseBehavior attacker, BaseBehavior defencer, ZentafenCommand command)
        : base(attacker, defencer, command, 0.0f)
    {

    }

    protected override void DoStartAttack()
    {
        _atkBehavior.HideOutline();
        _defBehavior.HideOutline();

        RandomDeathSoldiers(false);

        base.DoStartAttack();
    }

    protected override void MovingStartBeforAttack(List<int> lstPath)
    {
        base.MovingStartBeforAttack(lstPath);

        // This counts live soldiers, matching the one executor started per live soldier.
        activityCount = _atkBehavior.director3D.lstLiveSoldiers.Count;

        //设置防提攻方血量
        AllockUnitHurtValues(_defBehavior, defencerLoseHurtValue);

        List<Soldier> lssL = _atkBehavior.director3D.lstLiveSoldiers;
        for (int j = 0; j < lssL.Count; j++)
        {
            Soldier s = lssL[j];
            float delaytime = Random.Range(0f, 0.25f);
            SoldierAttackFacilityExecutor animS = new SoldierAttackFacilityExecutor(s, _defBehavior, lstPath, delaytime, _bstrikeAttack, _isAoeValid);

            Hashtable ht = new Hashtable();
            ht.Add("soldier", s);
            animS.SetFinsihCallbackArgs(ht);
            animS.SetFinishCallback(OnStep_1_AttackFinsihCallback);

            if (_isAoeValid) animS.SetNotifyReleaseStrikeSkillEvent(NotifyAOEStrikeReleaseSkillEvent);
            animS.Execute();
        }
    }

    protected void OnStep_1_AttackFinsihCallback(ExecuteArgs args)
    {
        activityCount--;
        // Each finished soldier triggers an AOE hurt update with a 0.3 second delay.
        DoAttackAoeHurtUpdate(0.3f);
        if (activityCount <= 0)
        {
            DoStartBackMove();
        }
    }

    /// <summary>
    /// 攻击方 需要/士兵回归
    /// </summary>
    /// <param name="args"></param>
    protected override void OnAfterAttackerMovingFinishCallback(ExecuteArgs args)
    {
        // Decrements the same counter as each soldier's move-back. With N soldiers, the check
        // passes only after N + 1 decrements in total.
        activityCount--;
        _CheckMovingBackFinishHandler();

    }

    protected override void MovingStartAfterAttack()
    {
        //当源攻击着未全部死亡时需重返官城阵地；
        List<Soldier> lssL = _atkBehavior.director3D.lstLiveSoldiers;
        if (!_defBehavior.IsDestroied())
        {
            // For example, 4 soldiers give 5 expected callbacks.
            activityCount = lssL.Count + 1;
            // The home position comes from the unit's cell index at height 0.01, and each
            // soldier's target adds its own x and z offset.
            Vector3 posTmp = MathCaUtil.ToVector3(_atkBehavior.GetAttribute<ComAttribute>().curPosIdx, 0.01f);
            for (int j = 0; j < lssL.Count; j++)
            {
                Soldier s = lssL[j];

                PathNode moveBackPos = new PathNode(posTmp.x + s.offset.x, posTmp.z + s.offset.z);

                SoldierMoveExecutor animS = new SoldierMoveExecutor(s, null, moveBackPos, 0f, false, false, false);

                Hashtable ht = new Hashtable();
                ht.Add("soldier", s);
                animS.SetFinsihCallbackArgs(ht);
                animS.SetFinishCallback(OnStep_2_MoveBackFinishCallback);
                animS.Execute();
            }
        }
        else
        {
            // When the tower is destroyed, no one walks back. Dying soldiers play death, the unit
            // display is refreshed, and the attack ends directly.
            for (int i = 0; i < lssL.Count; i++)
            {
                Soldier s = lssL[i];
                if (s != null)
                {
                    if (s.bReadyforDeath || s.bRealforDeath)
                    {
                        s.DoDeathState(0);
                    }
                }
            }
            _atkBehavior.RefreshUnitPerform(false);
            MovingEndAfterAttack();
        }
    }

    protected override void MovingEndAfterAttack()
    {
        base.MovingEndAfterAttack();

        _atkBehavior.HideUnderFog();
        _atkBehavior.ShowOutline();
        _atkBehavior.DoPlayDefence(0);

        _defBehavior.ShowOutline();
		new Task(BattleManager.Instance(), _EcWaittingforFinsihHandler());
    }

    private void OnStep_2_MoveBackFinishCallback(ExecuteArgs args)
    {
        activityCount--;
        _CheckMovingBackFinishHandler();
    }

    private void _CheckMovingBackFinishHandler()
    {
        if (activityCount > 0) return;

        // With damage avoided, the tower's counterattack is skipped.
        if (_atkDamageAvoid)
        {
            MovingEndAfterAttack();
        }
        else
        {
            ArcherTowerBehavior towerBhv = _defBehavior as ArcherTowerBehavior;
			new Task(BattleManager.Instance(), _EcWaittingforBeatingBackHandler(towerBhv));
        }
    }

    IEnumerator _EcWaittingforBeatingBackHandler(ArcherTowerBehavior twBehavior)
    {
        while (true)
        {
            // Checks every frame until the tower is idle for attack before it fires back.
            if (twBehavior.IsIdleforAttack())
            {
                break;
            }
            yield return null;
        }

        if (!_backAttack)
        {
            _backAttack = true;
            twBehavior.SetOnHitTargetSoldierCallback(OnHitSoldierTargetCall);

            List<Aoeitem> lstitems = new List<Aoeitem>();
            // The counterattack has a single target: the attacker's clientID and current cell.
            lstitems.Add(new Aoeitem(_atkBehavior.GetAttribute<ComAttribute>().clientID, _atkBehavior.GetAttribute<ComAttribute>().curPosIdx, 0, 0));
            _defBehavior.DoPlayAttack(lstitems, 0f, false, null, () =>
            {
                // If soldiers were damaged, the attacker's display is refreshed over 1 second
                // before the move ends.
                if (_isAkSoldierDamaged)
                {
                    _atkBehavior.RefreshUnitMovingPerfomImmediately(false, 1f, bh =>
                    {
                        MovingEndAfterAttack();
                    });        
                }
                else
                {
                    MovingEndAfterAttack();
                }
            });


        }
    }

    protected void OnHitSoldierTargetCall(Soldier s)
    {
        if (s != null)
        {
            // A soldier hit by the tower stops attacking, then plays death if marked, otherwise
            // hurt.
            s.controller.isAttacker = false;
            s.controller.mCurAttackCounter = s.controller.mAttackLimitCount;
            if (s.bReadyforDeath)
            {
                s.DoDeathState(0);
            }
            else
            {
                s.DoHurtState(0);
            }
        }
    }

    protected IEnumerator _EcWaittingforFinsihHandler()
    {
        while (true)
        {
            bool breakOut = true;
            //士兵打了第一步，等待回归
            if (!_atkBehavior.IsDestroied())
            {
                // A destroyed attacker ends the wait at once. Otherwise the wait needs the tower
                // to be destroyed or idle, and every remaining soldier to report
                // IsMayHasAttackedIdle. An empty list counts as done.
                breakOut = false;
            }
            if (!breakOut)
            {
                //基地敌人打完第一步，等到保证回归后, 等待强制放弃攻击状态
                breakOut = ((ArcherTowerBehavior)(_defBehavior)).IsDestroied() || ((ArcherTowerBehavior)(_defBehavior)).IsIdleforAttack();
                if (breakOut)
                {
                    List<Soldier> lss = _atkBehavior.director3D.lstNoReadyforDeathSoldiers;
                    if (lss.Count == 0) { breakOut = true; break; }
                    for (int i = 0; i < lss.Count; i++)
                    {
                        if (!lss[i].IsMayHasAttackedIdle())
                        {
                            breakOut = false;
                            break;
                        }
                    }
                }
            }

            if (breakOut)
            {
                break;
            }
            yield return null;
        }
        //退回防守标示态
        if (!_flag)
        {
            _flag = true;
            ExecuteFinishCallback();
        }
    }
}
