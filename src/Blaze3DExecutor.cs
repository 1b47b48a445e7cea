/*
 * Applies burn damage from a BlazeCommand to one army unit. The unit's life and anger values and
 * bars are updated first. Soldiers are then marked for death to match the new life value, and the
 * hurt animation and damage number are shown. It then finishes in one of three ways: the unit is
 * destroyed, no soldier was marked, or soldiers were marked and the unit's display is refreshed
 * first. Every path ends in _EcWaittingforFinishHandler, which waits for the soldiers to settle
 * and then notifies the scheduler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/******************************************************************************************/
/// <summary>
/// 灼烧伤害执行器：扣血、怒气、散伍表现
/// </summary>
public class Blaze3DExecutor : BaseBlazeExecutor
{

    public Blaze3DExecutor(ZentafenCommand command)
        : base(command)
    {

    }

    /// <summary>
    /// The burn is applied only when base.Execute accepts the command.
    /// </summary>
    public override bool Execute()
    {
        if (base.Execute())
        {
            StartExecute();
            return true;
        }
        return false;
    }

    public void StartExecute()
    {
        BlazeCommand c = command as BlazeCommand;
        // The unit is looked up by the command's actorID.
        ArmyUnit unit = HubDataUtil.Get_ArmyUnit(c.actorID);

        //基本生命值表现
        unit.behavior.UpdateLife(c.hurtVal);
        unit.behavior.UpdateLifeBar(0, true);

        //基本怒气值表现
        unit.behavior.UpdateNuqiVal(c.angerVal);
        unit.behavior.UpdateNuqiBar();

        //计算和散伍
        bool atkIsSacking = RandomDeathSoldiers(unit.behavior, unit.behavior.GetAttribute<ComAttribute>().lifeValue);

        //播放伤害 及 显示伤害值
        unit.behavior.DoPlayHurt(0);
        unit.behavior.ShowDamage(c.hurtVal);

        // For a destroyed unit, the wait coroutine finds IsDestroied true, skips the wait and
        // finishes straight away.
        if (unit.behavior.IsDestroied())
        {
            ComAttribute atkCom = unit.behavior.GetAttribute<ComAttribute>();

            unit.Destroy();
			new Task(BattleManager.Instance(), _EcWaittingforFinishHandler(unit));
            Debug.Log("--->Destory attacker unit [" + atkCom.clientID + "] on Blaze3DExecutor Finished!!!!");
        }
        else if (!atkIsSacking)
        {
			new Task(BattleManager.Instance(), _EcWaittingforFinishHandler(unit));
        }
        else
        {
            //静止动画锁,销毁死亡士兵后
            unit.behavior.RefreshUnitMovingPerfomImmediately(false, 0.8f, bh =>
            {
				new Task(BattleManager.Instance(), _EcWaittingforFinishHandler(unit));
            });
        }
    }

    /// <summary>
    /// 根据目标洗兵信息决定己方是否散伍
    /// </summary>
    /// <param name="behavior"></param>
    /// <param name="newlife"></param>
    /// <returns></returns>
    private bool RandomDeathSoldiers(BaseBehavior behavior, int newlife)
    {
        bool bHasdeath = false;
        FightAttribute fightattri = behavior.GetAttribute<FightAttribute>();
        List<Soldier> lstNoReadyforDeathSoldiers = behavior.director3D.lstNoReadyforDeathSoldiers;

        // A FightFacility counts as 1 soldier with a target of 1, so nothing is marked. Otherwise,
        // for example, 6 soldiers with a matched count of 4 gives iSacCount 2.
        int iSoldierAmount = (fightattri.belongType == BelongType.FightFacility) ? 1 : lstNoReadyforDeathSoldiers.Count;
        int targetSoldierNum = (fightattri.belongType == BelongType.FightFacility) ? 1 : HPCountMatcher.MatchMemberCount(behavior, newlife);
        int iSactIndex = 0;
        int iSacCount = iSoldierAmount - targetSoldierNum;
        // Only indices below iSacCount are checked. An already marked soldier there is skipped
        // without counting, so fewer than iSacCount soldiers can end up marked.
        for (int i = 0; i < lstNoReadyforDeathSoldiers.Count; i++)
        {
            if (i < iSacCount)
            {
                Soldier s = lstNoReadyforDeathSoldiers[i];
                if (s.bReadyforDeath) continue;

                iSactIndex += 1;
                bHasdeath = true;
                s.bReadyforDeath = true;

                // A marked soldier stops attacking: its attack counter is set to the limit.
                s.controller.isAttacker = false;
                s.controller.mCurAttackCounter = s.controller.mAttackLimitCount;

                if (iSactIndex >= iSacCount) break;
            }
        }
        return bHasdeath;
    }
    
	/// <summary>
	/// Checks every frame until each remaining soldier reports IsMayHasAttackedIdle. An empty list
	/// or a null or destroyed unit ends the wait at once, before the executor is made inactive and
	/// the scheduler is notified.
	/// </summary>
	IEnumerator _EcWaittingforFinishHandler(ArmyUnit unit)
	{
		//保证销毁攻击状态之前，完成当前攻击动作
		if (unit != null && !unit.behavior.IsDestroied())
		{
			List<Soldier> lssL = unit.behavior.director3D.lstNoReadyforDeathSoldiers;
			while (true)
			{
				bool breakout = true;

				if (lssL.Count == 0) break;
				for (int i = 0; i < lssL.Count; i++)
				{
					if (!lssL[i].IsMayHasAttackedIdle())
					{
						breakout = false;
						break;
					}
				}
				if (breakout)break;
				
				yield return null;
			}
		}

		InActiveExecutor();
		ExecuteFinishNotifyCommandScheduler(command.actorID);
	}
}
