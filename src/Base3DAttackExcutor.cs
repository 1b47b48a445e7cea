/*
 * Stages the 3D side of an attack between two units: it turns damage totals into which soldiers
 * die, how each lost life value is cut into per-hit slices, and when AOE (area) and siege effects
 * play out. RandomDeathSoldiers compares each side's soldiers not yet marked for death against the
 * count HPCountMatcher allows for the unit's life value, then marks the excess and slices the hurt
 * values. AOE handling runs in stages driven by the command's aoeData: the strike skill release,
 * the life and rage updates with hurt animation, and a final flush that refreshes bars and
 * destroys dead units. Two flags make the first two stages run once per executor.
 */
using UnityEngine;
using System.Collections.Generic;

public class Base3DAttackExcutor:BaseAttackExecutor
{    
    /// <summary>
    /// Guard for DoAttackAoeHurtUpdate: once set, later calls return at once, so AOE damage is
    /// applied to units a single time.
    /// </summary>
    protected bool _aoePerform = false;
    /// <summary>
    /// Guard for NotifyAOEStrikeReleaseSkillEvent, set before the aoeData check, so even a call
    /// with no AOE data blocks later releases.
    /// </summary>
    protected bool _relaseAOEStrike = false;
    /// <summary>
    /// Soldiers marked to die on the attacking side; entries are only appended in this class,
    /// across RandomDeathSoldiers and ReRandomDeathSoldiers.
    /// </summary>
    protected List<Soldier> lstMyDeath = new List<Soldier>();
    protected List<Soldier> lstEnemyDeath = new List<Soldier>();
	/// <summary>
	/// Per-hit damage slices from RandomLoseLifeValue, rebuilt each time RandomDeathSoldiers runs.
	/// </summary>
	protected List<int> attackerLoseHurtValue = new List<int>();
	protected List<int> defencerLoseHurtValue = new List<int>();

	protected Base3DAttackExcutor(BaseBehavior attacker, BaseBehavior defencer, ZentafenCommand command, float delaytime = 0f) 
        : base(attacker, defencer, command, delaytime)
    {

    }

	protected override void DoStartAttack(){
        base.DoStartAttack();
        
	}

    protected override void MovingStartBeforAttack(List<int> lstPath){
        base.MovingStartBeforAttack(lstPath);
    }
	/// <summary>
	/// Both sides are cast to FightUnitBehavior, so this path assumes neither behaviour is another
	/// BaseBehavior subtype.
	/// </summary>
	protected override void MovingStartAfterAttack(){
        base.MovingStartAfterAttack();
        (this._atkBehavior as FightUnitBehavior).RefreshUnitPerform(false);
        (this._defBehavior as FightUnitBehavior).RefreshUnitPerform(false);
	}
    protected override void OnAoeTriPerform(ExecuteArgs args)
	{
        base.OnAoeTriPerform(args);
        // Both directors are restored before the attacker's deaths are recomputed and movement
        // starts from the path passed under "lstPath".
        this._atkBehavior.director3D.RecoverStatus();
        this._defBehavior.director3D.RecoverStatus();
        ReRandomDeathSoldiers(this._atkBehavior, _atkHurtVal);
        MovingStartBeforAttack(args.hsArgs["lstPath"] as List<int>);
	
	}
	
	protected virtual void TargetsDefend()
	{		
		// Soldiers with no transform are skipped; the rest turn toward the attacker's position and
		// enter the defence state with no delay.
		List<Soldier> lstTargetEnemy = this._defBehavior.director3D.lstLiveSoldiers;
        for (int i = 0; i < lstTargetEnemy.Count; i++)
        {
            Soldier soldier = lstTargetEnemy[i];
			if(soldier.trans != null){
				soldier.trans.LookAt(this._atkBehavior.transform.position);
	            soldier.DoDefenceState(0f);				
			}
        }
	}

    protected virtual void RandomDeathSoldiers(bool isAlreadyUpdateData = false)
    {
        ComAttribute atkCom = this._atkBehavior.GetAttribute<ComAttribute>();
        ComAttribute defCom = this._defBehavior.GetAttribute<ComAttribute>();
        FightAttribute atkFight = this._atkBehavior.GetAttribute<FightAttribute>();
        FightAttribute defenceFight = this._defBehavior.GetAttribute<FightAttribute>();

        // A unit with belongType FightFacility always counts as one soldier, both for live count
        // and allowed count, so its death count is always zero.
        int iMyLifeSoldierCount = (atkFight.belongType == BelongType.FightFacility ? 1 : this._atkBehavior.director3D.lstNoReadyforDeathSoldiers.Count);
        int iEnemyLifeSoldierCount = (defenceFight.belongType == BelongType.FightFacility ? 1 : this._defBehavior.director3D.lstNoReadyforDeathSoldiers.Count);

        // Unless the caller says life is already updated, the pending hurt value is added to
        // lifeValue before matching; the result is clamped at zero so MatchMemberCount never sees
        // a negative life.
        int curAtkLifeVal = isAlreadyUpdateData ? atkCom.lifeValue : atkCom.lifeValue + _atkHurtVal;
        curAtkLifeVal = curAtkLifeVal > 0 ? curAtkLifeVal : 0;
        int iMaxAttackerLiveSoldierCounts = (atkFight.belongType == BelongType.FightFacility ? 1: HPCountMatcher.MatchMemberCount(_atkBehavior, curAtkLifeVal));

        int curDefLifeVal = isAlreadyUpdateData ? defCom.lifeValue : defCom.lifeValue + _defHurtVal;
        curDefLifeVal = curDefLifeVal > 0 ? curDefLifeVal : 0;
        int iMaxDefenceLiveSoldierCounts = (defenceFight.belongType == BelongType.FightFacility ? 1 : HPCountMatcher.MatchMemberCount(_defBehavior, curDefLifeVal));

        // Example: 10 soldiers not yet marked and MatchMemberCount giving 7 means 3 deaths; a zero
        // or negative difference marks nobody, since RandomSoldierDeath needs a count above zero.
        int iMyDeathCount = iMyLifeSoldierCount - iMaxAttackerLiveSoldierCounts;
        int iEnemyDeathCount = iEnemyLifeSoldierCount - iMaxDefenceLiveSoldierCounts;

        _isAkSoldierDamaged = RandomSoldierDeath(this._atkBehavior, ref lstMyDeath, iMyDeathCount);
        _isDeSoldierDamaged = RandomSoldierDeath(this._defBehavior, ref lstEnemyDeath, iEnemyDeathCount);

        // When the attacker is a facility, the defender's slices are spread over the defender's
        // live soldiers instead of the attacker's.
        int counts = atkFight.belongType == BelongType.FightFacility ? _defBehavior.director3D.lstLiveSoldiers.Count : _atkBehavior.director3D.lstLiveSoldiers.Count;
        attackerLoseHurtValue = RandomLoseLifeValue(_atkHurtVal, _atkBehavior.director3D.lstLiveSoldiers.Count, this.lstMyDeath.Count,BattleUtil.GetDefencerCountLimint(defenceFight.armyType));
        // A strike attack spreads the defender's loss over one slice per soldier; otherwise the
        // attacker army type sets how many slices each soldier gets.
        int limintCount = this._bstrikeAttack ? 1 : BattleUtil.GetAttackerCountLimit(atkFight.armyType);
        defencerLoseHurtValue = RandomLoseLifeValue(_defHurtVal, counts, this.lstEnemyDeath.Count,limintCount);
		
        RandomAoeSoldiersDeath(isAlreadyUpdateData);
    }
    
    /// <summary>
    /// Same death-count rule as RandomDeathSoldiers, applied to each unit hit by the AOE: isBuiling
    /// stands in for the facility check, and lifeValue plus the item's hurtVal is not clamped.
    /// Units not found by ID are skipped.
    /// </summary>
    protected void RandomAoeSoldiersDeath(bool isAlreayforUpdateData = false)
    {
        AttackCommand attackCmd = this.command as AttackCommand;
                
        if (attackCmd.aoeData != null && attackCmd.aoeData.lstAoeitems != null)
        {
            for (int i=0;i<attackCmd.aoeData.lstAoeitems.Count;i++ )
            {
                Aoeitem aoeitem = attackCmd.aoeData.lstAoeitems[i];
                ArmyUnit unit = HubDataUtil.Get_ArmyUnit(aoeitem.unitID);                
                if (unit != null)
                {
                    ComAttribute unitCom = unit.behavior.GetAttribute<ComAttribute>();
                    int iLifeSoldierCount = unitCom.isBuiling ? 1 : unit.behavior.director3D.lstNoReadyforDeathSoldiers.Count;
                    int iMaxLiveSoldierCounts = unitCom.isBuiling ? 1 : HPCountMatcher.MatchMemberCount(unit.behavior, unitCom.lifeValue  + aoeitem.hurtVal);
                    int iMyDeathCount = iLifeSoldierCount - iMaxLiveSoldierCounts;
                    RandomDeadSoldier(unit, iMyDeathCount);
                }
            }
        }
    }

    /// <summary>
    /// Recounts deaths for one behaviour from its current life plus val, without clamping, and
    /// appends any new deaths to lstMyDeath whichever side the behaviour is on.
    /// </summary>
    protected virtual void ReRandomDeathSoldiers(BaseBehavior behavior, int val)
    {
        ComAttribute atkCom = behavior.GetAttribute<ComAttribute>();
        FightAttribute atkFight = behavior.GetAttribute<FightAttribute>();
        int iLifeSoldierCount = (atkFight.belongType == BelongType.FightFacility ? 1 : behavior.director3D.lstNoReadyforDeathSoldiers.Count);

        int curAtkLifeVal = atkCom.lifeValue + val;
        int iMaxAttackerLiveSoldierCounts = (atkFight.belongType == BelongType.FightFacility ? 1 : HPCountMatcher.MatchMemberCount(behavior, curAtkLifeVal));
        int iMyDeathCount = iLifeSoldierCount - iMaxAttackerLiveSoldierCounts;
        RandomSoldierDeath(behavior, ref lstMyDeath, iMyDeathCount);
    }

    /// <summary>
    /// Clears every soldier's hurt values, then deals the slices round robin. Example: 3 soldiers
    /// and 5 values give soldier 0 the values at 0 and 3, soldier 1 those at 1 and 4, soldier 2 the
    /// one at 2. If either list is null or empty nothing is cleared.
    /// </summary>
    protected void AllockSoldiersHurtValues(List<Soldier> lstSoldier, List<int> lstDamageValues) {
        if (lstSoldier != null && lstSoldier.Count > 0 && lstDamageValues != null && lstDamageValues.Count > 0) {
            int takeIdx = 0;
            for (int i = 0; i < lstSoldier.Count; i++) {
                lstSoldier[i].ClearHurtVal();
            }
            for (int i = 0; i < lstDamageValues.Count; i++) {
                takeIdx = takeIdx >= lstSoldier.Count ? 0 : takeIdx;
                lstSoldier[takeIdx].AddHurtValue(lstDamageValues[i]);
                takeIdx++;
            }
        }
    }

    /// <summary>
    /// Replaces the unit controller's hurt values with the slices in order; a null or empty list
    /// leaves the old values in place.
    /// </summary>
    protected void AllockUnitHurtValues(BaseBehavior behavior, List<int> lstDamageValues) {
        if (lstDamageValues != null && lstDamageValues.Count > 0) {
            UnitController controller = behavior.transform.GetComponent<UnitController>();
            controller.ClearHurtValues();
            for (int i = 0; i < lstDamageValues.Count; i++) {
                controller.AddHurtValue(lstDamageValues[i]);
            }
        }
    }

    /// <summary>
    /// Walks lstNoReadyforDeathSoldiers in list order and marks up to iDeathCount soldiers not
    /// already flagged or already in lstDeath. Returns true if at least one was marked; facilities
    /// and counts of zero or less mark nothing.
    /// </summary>
    private bool RandomSoldierDeath(BaseBehavior behavior, ref List<Soldier> lstDeath, int iDeathCount)
    {
        bool hasReady = false;
        if (behavior.GetAttribute<FightAttribute>().belongType != BelongType.FightFacility && iDeathCount > 0) {            
            int random = 0;            
            List<Soldier> soldiers = behavior.director3D.lstNoReadyforDeathSoldiers;
            for (int i = 0; i < soldiers.Count; i++) {
                Soldier soldier = soldiers[i];
                if(soldier.bReadyforDeath){ continue;}
                if (random < iDeathCount && !lstDeath.Contains(soldier)) {
                    hasReady = true;
                    soldier.bReadyforDeath = true;
                    lstDeath.Add(soldier);
                    random++;
                    if (random >= iDeathCount)
                        break;
                }
            }            
        }
        return hasReady;
    }

    /// <summary>
    /// Only the first iDeathCount entries are looked at, so an entry already flagged still uses up
    /// one of the count. Each newly marked soldier has its attack counter set to the limit and
    /// stops being an attacker.
    /// </summary>
    private void RandomDeadSoldier(ArmyUnit unit, int iDeathCount)
    {
        if (!unit.behavior.GetAttribute<ComAttribute>().isBuiling)
        {
            List<Soldier> soldiers = unit.behavior.director3D.lstNoReadyforDeathSoldiers;
            for (int i = 0; i < soldiers.Count && i < iDeathCount; i++)
            {
                Soldier soldier = soldiers[i];
                if (!soldier.bReadyforDeath) {
                    soldier.controller.mCurAttackCounter = soldier.controller.mAttackLimitCount;
                    soldier.controller.isAttacker = false;
                    soldier.bReadyforDeath = true;
                }
            }
        }
    }

    /// <summary>
    /// Cuts loseLife into iLiveSoldierCount times limintCount integer slices, each the remaining
    /// total divided by the slices left, truncated. Example: 10 over 3 slices gives 3 (7 left), 3
    /// (4 left), then 4. A fractional remainder is dropped, and a zero total gives an empty list.
    /// curTotal is at least 1 on every pass, so the division never uses zero.
    /// </summary>
    protected List<int> RandomLoseLifeValue(float loseLife,  int iLiveSoldierCount,int iDeathCount,int limintCount) {

        float allloseLife = loseLife;
        int total = iLiveSoldierCount * limintCount;
        int curTotal = total;
        List<int> lstLoseLifeValues = new List<int>();
        for (int i = 0; i < total; i++) {           
           
            int cl = (int)(allloseLife / curTotal);
            allloseLife -= cl;
            curTotal -= 1;
            lstLoseLifeValues.Add(cl);
            
        }
        return lstLoseLifeValues;
    }

    /// <summary>
    /// Chooses the attacker's hurt value when the unit shares the attacker's clientID, and the
    /// defender's otherwise.
    /// </summary>
    private float GetLoseLifeValue(ArmyUnit unit) {
        int unitClientID = unit.GetAttribute<ComAttribute>().clientID;
        if (unitClientID == _atkBehavior.GetAttribute<ComAttribute>().clientID) {
            return _atkHurtVal;
        }else
            return _defHurtVal;
    }

    protected override void SiegeAttackNotfiy(List<int> lstSiegeUnits, List<float> lstNuqis)
    {
        base.SiegeAttackNotfiy(lstSiegeUnits, lstNuqis);
        for (int i = 0; i < lstSiegeUnits.Count;i++ )
        {            
            int unitID = lstSiegeUnits[i];
            ArmyUnit unit = HubDataUtil.Get_ArmyUnit(unitID);
            if (unit != null)
            {
                // Each siege unit gets its own assist executor with a random start delay of 0 to
                // 0.2 seconds. Each one that finishes calls this executor's finish callback once.
                Unit3DAssistAttackExecutor ex = new Unit3DAssistAttackExecutor(_atkBehavior, unit.behavior, _defBehavior, UnityEngine.Random.Range(0.0f,0.2f), _bstrikeAttack);
                ex.testCommandID = command.Id;
                ex.SetFinishCallback(OnAssistAttackFinish);
                ex.Execute();

            }
        }
    }

    /// <summary>
    /// 用于触发攻方AOE机制的效果发动
    /// </summary>
    protected virtual void NotifyAOEStrikeReleaseSkillEvent()
    {
        if (this._relaseAOEStrike)
            return;
        this._relaseAOEStrike = true;

        AttackCommand attackCmd = this.command as AttackCommand;
        if (attackCmd.aoeData == null || attackCmd.aoeData.lstAoeitems == null)
            return;
        Vector3 targetPos = Vector3.zero;

        PlaneHexMap.HexNode curNode = WorldUtil.GetHexNode(this._atkBehavior.GetAttribute<ComAttribute>().curPosIdx);
        Vector3 curPos = Vector3.zero;
        // The hex node's 2D world position maps to x and z, with the attacker's origin raised to
        // 0.3.
        curPos.Set(curNode.GetWorldPos().x, 0.3f, curNode.GetWorldPos().y);
        

        for (int i = 0; i < attackCmd.aoeData.lstAoeitems.Count; i++)
        {
            Aoeitem aoeitem = attackCmd.aoeData.lstAoeitems[i];
            PlaneHexMap.HexNode node = WorldUtil.GetHexNode(aoeitem.idxPos);
            CArmyType armyType = this._atkBehavior.GetAttribute<FightAttribute>().armyType;

            // Roubo targets sit at height 0.3, other army types at 0.
            targetPos.Set(node.GetWorldPos().x, armyType == CArmyType.Roubo ? 0.3f :0.0f, node.GetWorldPos().y);
            Vector3 dir = Vector3.zero;
            if (armyType == CArmyType.Changqiangbing)
            {
                // For Changqiangbing the direction runs from the midpoint between defender and
                // attacker to the AOE target. Other types aim from the attacker's hex node toward
                // the defender.
                dir = (targetPos - (this._defBehavior.transform.position + this._atkBehavior.transform.position)*0.5f).normalized;
            }
            else
            {
                dir = (this._defBehavior.transform.position - curPos).normalized;
            }                       
            SkillReleaseShow.DoReleaseStrikeAttackSkill(_atkBehavior.GetAttribute<FightAttribute>(), targetPos, dir);

        }       
    }

    /// <summary>
    /// Applies each AOE item's life and rage changes, updates the bars and starts the hurt
    /// animation after hitdelay seconds. Units that cannot be found, or that have no behaviour, are
    /// skipped.
    /// </summary>
    protected virtual void DoAttackAoeHurtUpdate(float hitdelay = 0.3f)
    {
        if (_aoePerform)
            return;
        _aoePerform = true;
        AttackCommand attackCmd = this.command as AttackCommand;
        if (attackCmd.aoeData == null || attackCmd.aoeData.lstAoeitems == null)
            return;

        for (int i = 0; i < attackCmd.aoeData.lstAoeitems.Count; i++) {
            Aoeitem aoeitem = attackCmd.aoeData.lstAoeitems[i];
            ArmyUnit unit = HubDataUtil.Get_ArmyUnit(aoeitem.unitID);
            if(unit == null || unit.behavior == null)
                continue;
            unit.behavior.ShowUnderBuilding();
            unit.behavior.UpdateLife(aoeitem.hurtVal);
            unit.behavior.UpdateNuqiVal(aoeitem.nuqiVal,null);
            unit.behavior.UpdateLifeBar(aoeitem.hurtVal, false);
            unit.behavior.UpdateNuqiBar();
            unit.behavior.DoPlayHurt(hitdelay,null);
        }

    }

    private void OnAssistAttackFinish(ExecuteArgs args) {
        base.ExecuteFinishCallback();
    }

    /// <summary>
    /// Final AOE pass with no run-once guard, so each call repeats the bar refresh, damage display
    /// and destroy check for every AOE item.
    /// </summary>
    protected override void OnAttackAoeFlush()
    {
        base.OnAttackAoeFlush();
        AttackCommand attackCmd = this.command as AttackCommand;
        if (attackCmd.aoeData == null || attackCmd.aoeData.lstAoeitems == null)
            return;

        for (int i = 0; i < attackCmd.aoeData.lstAoeitems.Count; i++) {
            Aoeitem aoeitem = attackCmd.aoeData.lstAoeitems[i];
            ArmyUnit unit = HubDataUtil.Get_ArmyUnit(aoeitem.unitID);
            if(unit == null)
                continue;
            unit.behavior.UpdateLifeBar(0f, true);
            unit.behavior.UpdateNuqiBar();
            // Moving performance is refreshed only when some soldiers are marked for death,
            // meaning fewer are unmarked than the unit has in total.
            bool isHaveToRefresh = !(unit.behavior.director3D.lstAllSoldiers.Count == unit.behavior.director3D.lstNoReadyforDeathSoldiers.Count);
            if (isHaveToRefresh)
            {
                unit.behavior.RefreshUnitMovingPerfomImmediately(false);
            }
            unit.behavior.ShowDamage(aoeitem.hurtVal);
            unit.behavior.ShowKilled();
            unit.behavior.HideUnderBuilding();
            unit.behavior.DoDeplete();
            if (unit.behavior.IsDestroied()){
                ComAttribute comAttri = unit.behavior.GetAttribute<ComAttribute>();
                unit.Destroy(0.0f);
                Debug.Log("--->Destory attacker unit ["+comAttri.clientID+"] on OnAttackAoeFlush!!!!");
            }
        }
    }
}
