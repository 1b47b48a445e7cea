/*
 * Runs a soldier-against-soldier clash between two army units. When the attacker starts moving,
 * MatchSoldierforAttack pairs each live attacker soldier with a defender soldier based on which
 * side has more soldiers, and starts one SoldierAttackExecutor per attacker. In melee, when the
 * attacker side is smaller, the unpaired defenders either run out to meet attackers or strike back
 * directly. Each finished soldier attack reports to OnSoldierAttackFinishedCallback. Once every
 * attacker soldier in lstNoReadyforDeathSoldiers is idle after attacking, that callback updates
 * the defenders, sets bBackMoveStarted and starts the return move. Ranged attacks also turn the
 * defenders toward the attacker in a defence pose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/******************************************************************************************/
/// <summary>
/// Army 攻击单位 人人交战
/// </summary>
public class BaseAttackUnitSoldiersExecutor : Base3DAttackExcutor
{
    /// <summary>
    /// Set to the attacker's live soldier count when the move starts, and lowered by one for each
    /// finished soldier attack.
    /// </summary>
    protected int iAttackerActiveCounter = 0;
    /// <summary>
    /// Makes sure the return move starts only once per attack. Later soldier callbacks see it set
    /// and return at once, and MovingStartBeforAttack clears it again.
    /// </summary>
    private bool bBackMoveStarted = false;
    /// <summary>
    /// Passes a zero delay to the base executor.
    /// </summary>
    protected BaseAttackUnitSoldiersExecutor(BaseBehavior attacker, BaseBehavior defencer, ZentafenCommand command) : base(attacker, defencer, command, 0.0f)
    {

    }

    protected override void DoStartAttack()
    {
        // The inherited RandomDeathSoldiers runs before base.DoStartAttack, so whatever it changes
        // is already in place when the base start sequence runs.
        RandomDeathSoldiers(false);
        base.DoStartAttack();
    }

    //远程攻击中的变战
    protected override void DoPlayRemoteAttack()
    {
        base.DoPlayRemoteAttack();
        // Runs after the base remote attack, so the defenders react once the shot is under way.
        TemTargetsDefend();
    }

    //远程攻击，更新被攻击着状态
    private void TemTargetsDefend()
    {
        // Soldiers with no trans are skipped completely, so they neither turn nor enter the
        // defence state.
        List<Soldier> lssL = _defBehavior.director3D.lstLiveSoldiers;
        for (int i = 0; i < lssL.Count; i++)
        {
            Soldier s = lssL[i];
            if (s.trans != null)
            {
                s.trans.LookAt(_atkBehavior.transform.position);
                s.DoDefenceState(0);
            }
        }
    }

    protected override void MovingStartBeforAttack(List<int> lstPath)
    {
        base.MovingStartBeforAttack(lstPath);
        // The counter and the guard are both reset before matching, because matching creates the
        // executors whose finish callbacks read them.
        iAttackerActiveCounter = _atkBehavior.director3D.lstLiveSoldiers.Count;
        bBackMoveStarted = false;
        MatchSoldierforAttack(lstPath);
    }

    private void OnSoldierAttackFinishedCallback(ExecuteArgs args)
    {
        // The first callback that finds every attacker idle starts the return move, so any
        // callbacks that arrive later must do nothing.
        if (bBackMoveStarted) return;
        iAttackerActiveCounter -= 1;
        // The AOE hurt update runs once per finished soldier, before the idle check, with no
        // delay.
        DoAttackAoeHurtUpdate(0f);
        // breakout stays true only if every soldier in the list reports IsMayHasAttackedIdle. An
        // empty list leaves it true, so the return move starts at once.
        bool breakout = true;
        List<Soldier> lssL = _atkBehavior.director3D.lstNoReadyforDeathSoldiers;
        for (int i = 0; i < lssL.Count; i++)
        {
            if (!lssL[i].IsMayHasAttackedIdle())
            {
                breakout = false;
                break;
            }
        }
        if (!breakout) return;
        // Set before any of the work below, so a callback raised during that work cannot start a
        // second return move.
        bBackMoveStarted = true;
        // A ranged attack leaves the defenders in their defence pose, so they are put back to
        // idle. In melee, the life bars on both sides are updated from each soldier's allocated
        // hurt value instead, defenders first.
        if (_atkBehavior.GetAttackType() == AttackType.AttackType_Remote)
        {
            lssL = _defBehavior.director3D.lstLiveSoldiers;
            for (int i = 0; i < lssL.Count; i++)
            {
                lssL[i].DoIdleState(0);
            }
        }

        else
        {
            lssL = _defBehavior.director3D.lstNoReadyforDeathSoldiers;
            for (int i = 0; i < lssL.Count; i++)
            {
                Soldier s = lssL[i];
                s.parent.behavior.UpdateLifeBar(s.GetHurtValue(), false);
            }

            lssL = _atkBehavior.director3D.lstNoReadyforDeathSoldiers;
            for (int i = 0; i < lssL.Count; i++)
            {
                Soldier s = lssL[i];
                s.parent.behavior.UpdateLifeBar(s.GetHurtValue(), false);
            }
        }

        DoStartBackMove();
    }

    IEnumerator Test()
    {
        while (true)
        {
            if (iAttackerActiveCounter == 0) break;
            bool breakOut = true;
            List<Soldier> lssL = _atkBehavior.director3D.lstNoReadyforDeathSoldiers;
            for (int i = 0; i < lssL.Count; i++)
            {
                if (!lssL[i].IsIdle())
                {
                    breakOut = false;
                    break;
                }
            }
            if (breakOut) break;
            yield return null;
        }

        if (_atkBehavior.GetAttackType() == AttackType.AttackType_Remote)
        {
            List<Soldier> lssL = _defBehavior.director3D.lstLiveSoldiers;
            for (int i = 0; i < lssL.Count; i++)
            {
                lssL[i].DoIdleState(0);
            }
        }
        DoStartBackMove();
    }

    //关卡人数匹配
    protected void MatchSoldierforAttack(List<int> lstPath)
    {
        // Both lists are live soldier lists. Nothing happens, and no executor is created, if
        // either side has no live soldiers.
        List<Soldier> lstEnemys = _defBehavior.director3D.lstLiveSoldiers;
        List<Soldier> lstSelfs = _atkBehavior.director3D.lstLiveSoldiers;
        if (lstEnemys.Count > 0 && lstSelfs.Count > 0)
        {
            List<Soldier> lstMatched = new List<Soldier>();
            // For example, 3 attackers against 5 defenders gives mode 0, 5 against 5 gives mode 1,
            // and 5 against 3 gives mode 2.
            int matchMode = this.GetMatchWay(lstSelfs.Count, lstEnemys.Count);
            // Hurt values are shared out over both sides before any executor is created, because
            // the finish callback later reads them through GetHurtValue.
            AllockSoldiersHurtValues(lstSelfs, attackerLoseHurtValue);
            AllockSoldiersHurtValues(lstEnemys, defencerLoseHurtValue);
            // i is declared outside the loop so that the melee branch below can carry on from the
            // first defender index that no attacker was paired with.
            int i = 0;
            for (; i < lstSelfs.Count; i++)
            {
                Soldier self = lstSelfs[i];
                Soldier enemy = this.RandomMatchEnemey(i, lstEnemys, lstEnemyDeath, ref lstMatched, matchMode);
                // Each attacker starts after a random delay of 0 to 0.3 seconds, so the soldiers
                // do not all move in step.
                SoldierAttackExecutor anim = new SoldierAttackExecutor(
                        self,
                        enemy, lstPath, Random.Range(0f, 0.3f),
                        _bstrikeAttack, _isAoeValid, _atkDamageAvoid);

                // The callback receives this table under the key "soldier" to find the attacker
                // soldier.
                Hashtable ht = new Hashtable();
                ht.Add("soldier", self);

                anim.SetFinsihCallbackArgs(ht);
                anim.SetFinishCallback(OnSoldierAttackFinishedCallback);
                if (_isAoeValid) anim.SetNotifyReleaseStrikeSkillEvent(NotifyAOEStrikeReleaseSkillEvent);
                anim.Execute();
            }

            // This branch runs only when the attackers are fewer than the defenders and the
            // attacker fights in melee.
            if (matchMode == 0 && _atkBehavior.GetAttackType() == AttackType.AttackType_Melee)
            {
                //专属 激境状态偷袭
                if (_defBehavior.GetAttackBehavior() != AttackBehavior.RemoteAttack)
                {
                    // With 3 attackers and 5 defenders, i starts at 3, so defenders 3 and 4 each
                    // move toward a randomly chosen attacker. The defender's FightAttribute is
                    // used for the path calculation.
                    FightAttribute atkTemOwnerFight = _defBehavior.GetAttribute<FightAttribute>();
                    for (; i < lstEnemys.Count; i++)
                    {
                        Soldier enemyOne = lstEnemys[i];

                        Hashtable ht = new Hashtable();
                        ht.Add("soldier", enemyOne);

                        PathNode newMoveEndPos = null;
                        PathNode newMoveBackPos = null;

                        // Random.Range with int arguments leaves out the upper bound, so any
                        // attacker can be picked.
                        Soldier temTargetSelfMatchOne = lstSelfs[Random.Range(0, lstSelfs.Count)];

                        // The meeting point is the attacker's position, or the last node of the
                        // path when there is one, kept at the attacker's height and shifted by the
                        // chosen attacker soldier's offset.
                        Vector3 atkAroundDes = _atkBehavior.transform.position;
                        if (lstPath != null && lstPath.Count > 0)
                        {
                            // The hex node's 2D world position maps x to x and y to z.
                            Vector2 wpos = WorldUtil.GetHexNode(lstPath[lstPath.Count - 1]).GetWorldPos();
                            atkAroundDes = new Vector3(wpos.x, _atkBehavior.transform.position.y, wpos.y);
                        }
                        atkAroundDes += temTargetSelfMatchOne.offset;

                        //## 根据目标建筑所占格子块数来取相关的偏移值 [Begin]
                        //##将战斗设计大小配置+模型显示大小配置分开，两种模型显示大小一致
						ExecutorUtil.CaculateSoldierAttackPathNode2(enemyOne, atkAroundDes, null, atkTemOwnerFight, ref newMoveEndPos, ref newMoveBackPos);
                        //## 根据目标建筑所占格子块数来取相关的偏移值 [End]

                        Vector2 movInitPos = new Vector2(newMoveEndPos.value.x, newMoveEndPos.value.y);
                        // The delay is the path length times the per-move time plus up to 0.5
                        // seconds. For example, 4 path nodes give 4 times GetPerMoveTime, plus the
                        // random part.
                        float delayTime = lstPath != null ? lstPath.Count * BattleConf.GetPerMoveTime() : 0;
                        delayTime += Random.Range(0f, 0.5f);

                        // The defender moves to the end node worked out for it, and the callback
                        // then makes it attack.
                        SoldierMoveExecutor animEnemy = new SoldierMoveExecutor(enemyOne, null, new PathNode(movInitPos), delayTime, true, false, _isAoeValid);
                        animEnemy.SetFinsihCallbackArgs(ht);
                        animEnemy.SetFinishCallback(OnEnemyAssistMoveExecuteOver);
                        animEnemy.Execute();
                    }

                }
                //## 专属 激境状态偷袭 
                else
                {
                    // When a ranged defender faces an AOE attack, no defender strikes back here.
                    if (_isAoeValid) return;
                    // i is reset to 0, so every defender, not only the unpaired ones, picks a
                    // random attacker to strike.
                    i = 0;
                    for (; i < lstEnemys.Count; i++)
                    {
                        Soldier enemy = lstEnemys[i];
                       
                        if(lstEnemyDeath.Contains(enemy)) continue;

                        int ranIndex = Random.Range(0, lstSelfs.Count);

                        Soldier self = lstSelfs[ranIndex];
                        enemy.LookAt(self.trans);
                        SoldierAttackExecutor anim = new SoldierAttackExecutor(
                               enemy,
                                self,
                                null,
                                Random.Range(0f, 0.3f), _bstrikeAttack, _isAoeValid, _atkDamageAvoid);
                        // No finish callback is set, so these counterattacks never reach
                        // OnSoldierAttackFinishedCallback or the return move check.
                        anim.Execute();
                    }
                }

            }
        }
    }

    //敌方偷袭时的匹配[混战中，敌军选择性的匹配我军到达城池周边的]
    private void OnEnemyAssistMoveExecuteOver(ExecuteArgs args)
    {
        // Reads the defender stored under "soldier", updates its life bar, then switches it
        // straight into the attack state.
        Soldier enemySoldier = (Soldier)args.hsArgs["soldier"];
        enemySoldier.parent.behavior.UpdateLifeBar(enemySoldier.GetHurtValue(), false);
        enemySoldier.stateMachine.SetCurrentState(new SAttackState(0.0f, _bstrikeAttack));
    }

    /// <summary>
    /// Compares the soldier counts as attacker against defender: 2 when the attackers are more, 1
    /// when equal, 0 when fewer.
    /// </summary>
    protected int GetMatchWay(int myCount, int enemyCount)
    {
        if (myCount > enemyCount) return 2;
        else if (myCount == enemyCount) return 1;
        return 0;
    }

    /// <summary>
    /// mode = 0: myCount < enemyCount
    /// mode = 1: myCount == enemyCount
    /// mode = 2: myCount > enemyCount
    /// </summary>
    /// <param name="iIndex"></param>
    /// <param name="lstEnemys"></param>
    /// <param name="enemyDeadSoldiersList"></param>
    /// <param name="lstMatched"></param>
    /// <param name="matchMode"></param>
    /// <returns></returns>
    private Soldier RandomMatchEnemey(int iIndex, List<Soldier> lstEnemys, List<Soldier> enemyDeadSoldiersList, ref List<Soldier> lstMatched, int matchMode)
    {
        // enemy stays null only for a mode outside 0 to 2.
        Soldier enemy = null;
        if (matchMode == 0 || matchMode == 1)
        {
            // In mode 0, the first attackers target the soldiers in the death list, in order. For
            // example, with 3 attackers, 5 defenders and 2 soldiers in the death list, attackers 0
            // and 1 take death-list soldiers 0 and 1, and attacker 2 takes lstEnemys[2]. Mode 1
            // always pairs by index.
            if (matchMode == 0 && iIndex < enemyDeadSoldiersList.Count)
            {
                enemy = enemyDeadSoldiersList[iIndex];
            }
            else
            {
                enemy = lstEnemys[iIndex];
            }
            lstMatched.Add(enemy);
        }
        else if (matchMode == 2)
        {
            // In mode 2, attackers past the enemy count share an enemy already matched.
            if (iIndex > lstEnemys.Count - 1)
            {
                // lstMatched is never empty here, because index 0 always matches lstEnemys[0]
                // first. With 5 attackers and 3 defenders, attackers 3 and 4 each get a random one
                // of defenders 0 to 2.
                enemy = lstMatched[Random.Range(0, lstMatched.Count)];
            }
            else
            {
                enemy = lstEnemys[iIndex];
                lstMatched.Add(enemy);
            }
        }

        return enemy;
    }
}
