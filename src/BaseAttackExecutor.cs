/*
 * Plays out one attack command between an attacker and a defender, in a fixed order of stages.
 * Execute copies the command's costs and damage and counts the assisters. DoStartAttack then picks
 * a near or a remote flow. Each flow chains move executors and callbacks until UpdateValues
 * applies the numbers and the hit is shown. Subclasses fill in the virtual hooks for moving before
 * and after the attack. ExecuteFinishCallback runs once per participant and does the shared
 * cleanup only when the last one reports.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseAttackExecutor : CmdExecutor
{
    protected BaseBehavior _atkBehavior;
    protected BaseBehavior _defBehavior;

    /// <summary>
    /// Action cost for this attack, copied from the command in Execute and subtracted from the
    /// attacker in UpdateValues.
    /// </summary>
    protected float _actionVal;
    protected bool _bsiegeAttack = false;

    /// <summary>
    /// Life changes copied from the command in Execute and passed unchanged to UpdateLife, so their
    /// sign comes from the command.
    /// </summary>
    protected int _atkHurtVal;
    protected int _defHurtVal;

    protected bool _bstrikeAttack = false;

    /// <summary>
    /// Number of participants that still have to report through ExecuteFinishCallback: 1 for the
    /// attacker plus one per assister, e.g. 2 assisters give 3.
    /// </summary>
    protected int _joinParter = 1;


    /// <summary>
    /// Set from cmd.IsAoeValid() in Execute; it decides whether a near attack without a path runs
    /// the AOE executor first.
    /// </summary>
    protected bool _isAoeValid;
    /// <summary>
    /// 吸取能量（群刑军团的被动技能）
    /// </summary>
    protected bool _atkDamageAvoid;
    /// <summary>
    /// Only _isDeSoldierDamaged is read here, in DoStartBackMove, to decide whether the defender's
    /// soldiers are refreshed; neither flag is set in this class.
    /// </summary>
    protected bool _isDeSoldierDamaged;
    protected bool _isAkSoldierDamaged;

    protected BaseAttackExecutor(BaseBehavior attacker, BaseBehavior defencer, ZentafenCommand command,float delaytime)
        : base(command,delaytime)
    {
        _atkBehavior = attacker;
        _defBehavior = defencer;

        // Looks up the attacker's buffs by its clientID and sets _atkDamageAvoid if any buff is
        // configured as a Suck type and still has roundCounter >= 0; int.Parse throws if the
        // configured eff_type is not numeric.
        AttackCommand cmd = (AttackCommand)command;
        List<AtomicBuff> atkbuffs = cmd.GetBuffs(this._atkBehavior.GetAttribute<ComAttribute>().clientID);

        if (atkbuffs != null)
        {
            for (int i = 0; i < atkbuffs.Count; i++)
            {
                AtomicBuff buff = atkbuffs[i];
                NuQiBuffType nuqiType = (NuQiBuffType)int.Parse(GameConfig.GeneralConfig[ConfigTableName.Buff][buff.id.ToString()][Buff_Conf.eff_type]);

                if (nuqiType == NuQiBuffType.Suck && buff.roundCounter >= 0)
                {
                    this._atkDamageAvoid = true;
                }
            }
        }
    }


    public override bool Execute()
    {
        if (base.Execute())
        {

            AttackCommand cmd = (AttackCommand)command;

            _actionVal      = cmd.actionCost;
            _atkHurtVal     = cmd.selfHurtValue;
            _defHurtVal     = cmd.defHurtValue;

            // The command's values are copied here, not in the constructor, so they come from the
            // command as it stands when the executor actually runs.
            this._isAoeValid= cmd.IsAoeValid();

            // Full anger is read before UpdateValues changes the anger value, so a strike attack
            // is decided by the state at the start of the attack.
            _bstrikeAttack  = _atkBehavior.IsFullAnger();
            // Adds one pending finish report per assister, so with 2 assisters _joinParter goes
            // from 1 to 3.
            _joinParter     += cmd.assistersList != null ? cmd.assistersList.Count : 0;
            _bsiegeAttack   = cmd.assistersList != null ? cmd.assistersList.Count > 0 : false;


            DoStartAttack();

            return true;
        }
        return false;
    }

    protected override bool IsCanExecute()
    {

        // A null command counts as runnable but skips ActiveExecutor.
        if (command == null)
        {
            return true;
        }

        // Runs only if the attacker is alive, the command's relations are not busy in the assist
        // scheduler, and no step of the path is occupied; only then is the executor activated.
        if (!_atkBehavior.IsDestroied() &&
            !ActivityAssistScheduler.Instance().IsActive(command.GetRelations()) &&
            !IsSomeActivityArmysOccupyTargetIdx())
        {
            ActiveExecutor();

            return true;
        }

        return false;

    } 


   /// <summary>
   /// Returns true at the first path index that ExecutorUtil reports as occupied for the attacker's
   /// clientID, and false for a null or empty path.
   /// </summary>
   protected bool IsSomeActivityArmysOccupyTargetIdx()
   {
       bool ret = false;
       AttackCommand cmd=command as AttackCommand;
       if (cmd.pathList == null)
           return ret;

       int clientId = this._atkBehavior.GetAttribute<ComAttribute>().clientID;
       for (int i = 0; i < cmd.pathList.Count; i++)
       {
           int idx=cmd.pathList[i];
           // isMe is true for a player-controlled attacker, i.e. one that is not AI.
           bool isMe = !this._atkBehavior.GetAttribute<ComAttribute>().isAI;

           if (ExecutorUtil.IsOcupyOnBehavior(clientId, idx, isMe))
           {
               ret=true;
               break;
           }                        
       }

       return ret;
    }

    protected virtual void DoStartAttack()
    {
        _atkBehavior.HideMoveRange();

        AttackCommand cmd = command as AttackCommand;
        // A copy of the path is taken before the near or remote flow starts, so
        // MovingStartBeforAttack receives the full path while the move executor's list only holds
        // the steps that are left.
        List<int> movPath = cmd.pathList != null && cmd.pathList.Count > 0 ?
          new List<int>(cmd.pathList.ToArray()) : null;

        // Every attack type other than Remote, not only Near, takes the near flow.
        if (_atkBehavior.GetAttackType() != AttackType.AttackType_Remote)
        {
            DoNearAttack(cmd.pathList);
        }
        else
        {
            DoRemoteAttack(cmd.pathList);
        }

        // Moves the camera to the two units; the last argument is true when the defender is not
        // AI.
        BattleViewController.FocusToRefInScreen(_defBehavior, _atkBehavior, 0.2f, !_defBehavior.GetAttribute<ComAttribute>().isAI);
        MovingStartBeforAttack(movPath);

    }

    protected virtual void DoStartBackMove()
    {
        _atkBehavior.adapter.ShowMySiegeAttackTip(false);

        MovingStartAfterAttack();

        // Picks how the units settle after the hit. A destroyed attacker either has the defender
        // refreshed and then ends after 0.8s, or the defender steps back. A living remote attacker
        // refreshes the defender and ends. A living near attacker either ends at once or steps
        // back, and if both units are alive both step back.
        if (_atkBehavior.IsDestroied())
        {
            if (_defBehavior.IsDestroied()
                || _defBehavior.GetAttribute<ComAttribute>().isBuiling
                || _defBehavior.GetAttackType() == AttackType.AttackType_Remote
                || _atkBehavior.GetAttackBehavior() == AttackBehavior.RushAttack
                || _atkBehavior.GetAttackBehavior()==AttackBehavior.RemoteAttack)
            {
                _defBehavior.RefreshUnitMovingPerfomImmediately(false,0.8f,(bh) =>
                {      
                    MovingEndAfterAttack();

                 
                });
            }
            else
            {
                DefencerMovingBack();
            }
        }
        else if (_atkBehavior.GetAttackType() == AttackType.AttackType_Remote)
        {
            _defBehavior.RefreshUnitMovingPerfomImmediately(false, 0.8f, (bh) =>
            {
                MovingEndAfterAttack();
            });
        }
        else
        {
            #region check defencer's death status

            if (_defBehavior.IsDestroied())
            {
                // A Near attacker whose target died ends at once without stepping back; other
                // non-remote attackers still step back first.
                if (_atkBehavior.GetAttackType() == AttackType.AttackType_Near)
                {
                    MovingEndAfterAttack();
                }
                else
                {
                    AttackerMovingBack();
                }
            } 
            else
            {
                AttackerMovingBack();
                DefencerMovingBack();

                // Against a remote defender or in a rush attack, the defender's soldiers are also
                // refreshed, but only if _isDeSoldierDamaged is set.
                if (    _defBehavior.GetAttackType() == AttackType.AttackType_Remote
                     || _atkBehavior.GetAttackBehavior() == AttackBehavior.RushAttack)
                {
                    if (this._isDeSoldierDamaged == true)
                    {
                        _defBehavior.RefreshUnitMovingPerfomImmediately(false, 0.0f, (bh) =>
                        {

                        });
                    }


                }
            }
            #endregion
        }
    }

    /// <summary>
    /// lstNuqis runs parallel to lstSiegeUnits by position: nuqiIdx moves on even when a unit is
    /// not found, so the anger values stay matched to their units, and lstNuqis needs at least as
    /// many entries.
    /// </summary>
    protected virtual void SiegeAttackNotfiy(List<int> lstSiegeUnits, List<float> lstNuqis)
    {
        int nuqiIdx = 0;
        AttackCommand cmd = command as AttackCommand;

        for (int i = 0; i < lstSiegeUnits.Count; i++)
        {
            int clientid = lstSiegeUnits[i];
            ArmyUnit unit = HubDataUtil.Get_ArmyUnit(clientid);
            if (unit != null)
            {

                unit.behavior.UpdateNuqiVal(lstNuqis[nuqiIdx], _defBehavior);
                unit.behavior.UpdateNuqiBar();

                ((FightUnitBehavior)unit.behavior).UpdateBuff(cmd.GetBuffs(unit.behavior.GetAttribute<ComAttribute>().clientID));
            }
            nuqiIdx++;
        }
    }

    /// <summary>
    /// Empty hooks for subclasses; MovingStartBeforAttack receives the copied path from
    /// DoStartAttack, and MovingEndAfterAttack is called when the attack's final movement is done.
    /// </summary>
    protected virtual void MovingStartBeforAttack(List<int> lstPath)
    { 
    }

    protected virtual void MovingEndBeforAtttack()
    {
    }

    protected virtual void MovingStartAfterAttack()
    {
    }

    protected virtual void MovingEndAfterAttack()
    {
    }

    /// <summary>
    /// Reacts to the move executor's AoeTriPerform event; a move only goes back when the attacker
    /// was destroyed.
    /// </summary>
    protected virtual void OnAoeTriPerform(ExecuteArgs args)
    {
        if (_atkBehavior.IsDestroied())
        {
            DoStartBackMove();
        }
    }

    /// <summary>
    /// Executors the finish callback.
    /// </summary>
    public override void ExecuteFinishCallback()
    {
        // Each participant reports here; with 3 participants the first two calls only count down
        // and the third one does the cleanup.
        --_joinParter;

        if (_joinParter != 0)
        {
            return;
        }

        AttackCommand cmd = (AttackCommand)command;

        ArmyUnit atkUnit = HubDataUtil.Get_ArmyUnit(cmd.actorID);
        ArmyUnit defUnit = HubDataUtil.Get_ArmyUnit(cmd.defencerID);


        // Hook for subclasses, called before any life bars are refreshed.
        OnAttackAoeFlush();


        atkUnit.behavior.UpdateLifeBar(0f, true);
        // Only the first entry of lstLimitRoundsCD is used for the attacker's cooldown.
        atkUnit.behavior.SetRoundsCDforAttack(cmd.lstLimitRoundsCD[0]);
        atkUnit.behavior.ShowDamage(cmd.selfHurtValue,1f);
        atkUnit.behavior.HideUnderFog();
        atkUnit.behavior.HideUnderBuilding();
        atkUnit.behavior.DoDeplete(false,false);
        atkUnit.behavior.ShowMoveRange();


        defUnit.behavior.UpdateLifeBar(0f, true);
        defUnit.behavior.ShowDamage(cmd.defHurtValue,1f);
        defUnit.behavior.ShowKilled();
        defUnit.behavior.HideUnderBuilding();
        defUnit.behavior.DoDeplete(false,false);

        // Every live soldier that is flagged for death is sent into its death state at once, so
        // none are left standing after the hit.
        List<Soldier> solders = defUnit.behavior.director3D.lstLiveSoldiers;
        for (int i = 0; i < solders.Count; i++)
        {
            Soldier soldier = solders[i];
            if (soldier.bReadyforDeath || soldier.bRealforDeath)
            {
                soldier.DoDeathState(0.0f);
            }
        }

       GlobalBuffsMono.Instance().General(defUnit.behavior.GetAttribute<ComAttribute>().curPosIdx, cmd.globalBuff);


        // Units marked destroyed are removed here; because this is an else-if, the defender is
        // only removed in a call where the attacker is not.
        if (atkUnit != null && atkUnit.behavior.IsDestroied())
        {
            ComAttribute comAttr = atkUnit.behavior.GetAttribute<ComAttribute>();
            atkUnit.Destroy(0.0f, true, true, true); UnityEngine.Debug.Log("--->Destory attacker unit [" + comAttr.clientID + "] on BaseAttackExecutor ExecuteFinishCallback!!!!");
        }
        else if (defUnit != null && defUnit.behavior.IsDestroied())
        {
            ComAttribute comAttr = defUnit.behavior.GetAttribute<ComAttribute>();
            defUnit.Destroy(0.0f, true, true, true); UnityEngine.Debug.Log("--->Destory defencer unit [" + comAttr.clientID + "] on BaseAttackExecutor ExecuteFinishCallback!!!!");
        }

        // The scheduler is notified and the executor deactivated before the base callback runs.
        ExecuteFinishNotifyCommandScheduler(cmd.actorID);
        InActiveExecutor();

        base.ExecuteFinishCallback();
    }

    protected void DoNearAttack(List<int> lstPath)
    {
        PathNode atkStepNode = null;
        PathNode defStepNode = null;
        PathNode movStepNode = null;

        // The last path index is where the attacker stops; with no path movStepNode stays null and
        // the units are treated as already adjacent.
        if (lstPath != null && lstPath.Count > 0)
        {
            int posIdx = lstPath[lstPath.Count - 1];
            PlaneHexMap.HexNode hexNode = WorldUtil.GetHexNode(posIdx);

            movStepNode = new PathNode(hexNode.GetWorldPos());
        }

        // Fills atkStepNode and defStepNode, the points where the two units meet; the attacker's
        // move executor ends at atkStepNode.
        ExecutorUtil.CaculateUnitAttackPathNode(this._atkBehavior, this._defBehavior, movStepNode, ref atkStepNode, ref defStepNode);

        BaseBattleMoveExecutor moveExecutor = new BaseBattleMoveExecutor(_atkBehavior, command, lstPath, atkStepNode, 0.0f, 0.0f);
        moveExecutor.SetFinishCallback(new Executor.OnExecuteFinishCallback(OnBeforAttackMovingFinishCallback));

        // With a path, the hit is applied in OnNearAttackMovePathNodeFinished once the last step
        // is reached, and the same args give it the step nodes.
        if (movStepNode != null)
        {

            Hashtable hash = new Hashtable();
            hash["defStepNode"] = defStepNode;
            hash["atkStepNode"] = atkStepNode;
            hash["lstPath"]     = moveExecutor.lstPath;

            ExecuteArgs args = new ExecuteArgs(hash);

            moveExecutor.SetEventCallback(Executor_Evt.OnPathNodeMoveFinished, new Executor.OnExecuteFinishCallback(OnNearAttackMovePathNodeFinished), args);
            moveExecutor.SetEventCallback(Executor_Evt.AoeTriPerform, new Executor.OnExecuteFinishCallback(OnAoeTriPerform), args);
            moveExecutor.Execute();
        }
        else
        {
            // Adjacent attack with a valid AOE: values are applied first, then the siege notice,
            // the defender's move and the attacker's move wait until the AOE executor's callback.
            if (this._isAoeValid)
            {                
                UpdateValues();

                AttackCommand cmd = command as AttackCommand;
                new NodeTriAoeExecutor(_atkBehavior, _defBehavior, cmd.aoeData, () =>
                    {
                        NotiySiegeAttack();
                        EnemyUnitMoveNotify(defStepNode);                        
                        moveExecutor.Execute();
                    }
                ).Execute();
 
            }
            else
            {
                // Adjacent attack without AOE: siege notice, values and both moves happen right
                // away, in that order.
                NotiySiegeAttack();

                UpdateValues();

                EnemyUnitMoveNotify(defStepNode);
                moveExecutor.Execute();
            }
        }
    }

    /// <summary>
    /// Does nothing unless at least one assister joined; otherwise it shows the siege tips, hands
    /// each assister its anger value and buffs, and plays the siege sound.
    /// </summary>
    void NotiySiegeAttack()
    {
        if (_bsiegeAttack)
        {
            AttackCommand cmd = command as AttackCommand;

            _atkBehavior.adapter.ShowMySiegeAttackTip(true);
            _atkBehavior.adapter.ShowSiegeAttackTip(false);

            SiegeAttackNotfiy(cmd.assistersList, cmd.lstAssistNuqiVals);

            AudioManager.Play(aduio_name.siege.ToString());
        }
    }

    /// <summary>
    /// With a path the remote attacker first walks it, and the hit is played when the move ends.
    /// With no path, values are applied and the hit is played at once.
    /// </summary>
    protected virtual void DoRemoteAttack(List<int> lstPath)
    {
        if (lstPath != null && lstPath.Count > 0)
        {
            // 1. 构建行军节点,以及和目标碰撞的节点
            PathNode atkStepNode = null;
            PathNode defStepNode = null;
            PlaneHexMap.HexNode hexNode = WorldUtil.GetHexNode(lstPath[lstPath.Count - 1]);

            ExecutorUtil.CaculateUnitAttackPathNode(this._atkBehavior, this._defBehavior,
                new PathNode(hexNode.GetWorldPos()), ref atkStepNode, ref defStepNode);


            // 1.2  firstly, do the moving, then show the attacking state..
            BaseBattleMoveExecutor moveExecutor = new BaseBattleMoveExecutor(_atkBehavior, command, lstPath, null, 0.0f, 0.0f);
  
            Hashtable hash = new Hashtable();
            hash["lstPath"] = moveExecutor.lstPath;
            moveExecutor.SetFinishCallback(new Executor.OnExecuteFinishCallback(OnRemoteAttackMovingFinishedCallback));
            moveExecutor.SetEventCallback(Executor_Evt.OnPathNodeMoveFinished, new Executor.OnExecuteFinishCallback(OnRemoteAttackMovePathNodeFinished), new ExecuteArgs(hash));
            moveExecutor.Execute();

        }
        else
        {
            UpdateValues();
            DoPlayRemoteAttack();
        }
    }

    /// <summary>
    /// Remote flow: plays the attack once the approach move finishes.
    /// </summary>
    void OnRemoteAttackMovingFinishedCallback(ExecuteArgs args)
    {
        DoPlayRemoteAttack();
    }

    protected virtual void DoPlayRemoteAttack()
    {
        DoSubStartAttack();
        _atkBehavior.ShowUnderFog();
        _atkBehavior.ShowUnderBuilding();

        _defBehavior.ShowUnderBuilding();

        //(２)战斗单位将战斗状态标示在执行单元当中
        ArmyUnit armyUnit = HubDataUtil.Get_ArmyUnit(_atkBehavior.GetAttribute<ComAttribute>().clientID);
        // Marks the attacker's army unit as being in battle once the remote attack has been
        // played.
        armyUnit.state = State.Battle;
    }

    /// <summary>
    /// Near flow: the attacker has reached its step node, so the hit effects are shown and the
    /// subclass hook runs.
    /// </summary>
    void OnBeforAttackMovingFinishCallback(ExecuteArgs args)
    {
        DoSubStartAttack();
        MovingEndBeforAtttack();
    }

    protected virtual void OnAfterAttackerMovingFinishCallback(ExecuteArgs args)
    {
        MovingEndAfterAttack();
    }

    protected virtual void OnAfterDefencerMovingFinishCallback(ExecuteArgs args)
    {
    }

    /// <summary>
    /// Applies the command's numbers to both units: the action cost is negated before UpdateAction,
    /// and life, anger and buffs use the command's values as given.
    /// </summary>
    protected void UpdateValues()
    {
        AttackCommand cmd = (AttackCommand)command;

        _atkBehavior.UpdateAction(-(_actionVal));
        _atkBehavior.UpdateLife(_atkHurtVal);
        _defBehavior.UpdateLife(_defHurtVal );
        _atkBehavior.UpdateNuqiVal(cmd.atkNuqiVal, _defBehavior);
        _defBehavior.UpdateNuqiVal(cmd.defNuqiVal, _atkBehavior);//内气(能量)减的值

        List<AtomicBuff> atkBuffs = cmd.GetBuffs(_atkBehavior.GetAttribute<ComAttribute>().clientID);

        ((FightUnitBehavior)_atkBehavior).UpdateBuff(atkBuffs);
        ((FightUnitBehavior)_defBehavior).UpdateBuff(cmd.GetBuffs(_defBehavior.GetAttribute<ComAttribute>().clientID));

        // For scout units only, the attacker's effect plays once if any of its buffs is configured
        // as a Suck type; unlike the constructor, roundCounter is not checked here.
        if (atkBuffs != null && _atkBehavior.GetAttribute<FightAttribute>().isScoutUnit == true)
        {
            for (int i = 0; i < atkBuffs.Count; i++)
            {
                NuQiBuffType nuqiType = (NuQiBuffType)int.Parse(GameConfig.GeneralConfig[ConfigTableName.Buff][atkBuffs[i].id.ToString()][Buff_Conf.eff_type]);

                if (nuqiType == NuQiBuffType.Suck)
                {
                    string pszEffName = BattleUtil.GetBuff0(_atkBehavior.GetAttribute<FightAttribute>().armyType);
                    BattleEffectManager.Instance().PlayEff(pszEffName, _atkBehavior.transform.position, 1.0f, 0.2f, 1.3f);
                    break;
                }
            }
        }
    }

    protected void OnNearAttackMovePathNodeFinished(ExecuteArgs args)
    {
        // Fires after every path node; only the event with no steps left goes on to the hit.
        List<int> lstPath = args.hsArgs["lstPath"] as List<int>;   // 如果该项不为空则表示还有剩余的步骤..

        if (lstPath.Count != 0)
        {
            return;
        }

        InternalNearNotifyAttack(args);

    }
    void InternalNearNotifyAttack(ExecuteArgs args)
    {

        // The siege notice is sent even when the attacker died on the way; the values, the attack
        // and the defender's move are skipped in that case.
        NotiySiegeAttack();

        if (_atkBehavior.IsDestroied())
        {            
            return;
        }
       
        PathNode defStepNode = args.hsArgs["defStepNode"] as PathNode;
        PathNode atkStepNode = args.hsArgs["atkStepNode"] as PathNode;

        UpdateValues();
        OnNearReStartAttack(atkStepNode);

        EnemyUnitMoveNotify(defStepNode);
    }

    protected virtual void OnNearReStartAttack(PathNode stepNode)
    {

    }

    void OnRemoteAttackMovePathNodeFinished(ExecuteArgs args)
    {

        List<int> lstPath = args.hsArgs["lstPath"] as List<int>;   // 如果该项不为空则表示还有剩余的步骤..

        if (lstPath.Count != 0 || this._atkBehavior.IsDestroied())
        {
            return;
        }

        UpdateValues();
        DoPlayRemoteAttack();
    }

    /// <summary>
    /// Moves the defender, with no path, to defStepNode, its meeting point with the attacker.
    /// </summary>
    protected virtual void EnemyUnitMoveNotify(PathNode stepNode)
    {
        _atkBehavior.ShowUnderBuilding();
        _defBehavior.ShowUnderBuilding();

        BaseBattleMoveExecutor moveExector = new BaseBattleMoveExecutor(_defBehavior, command, null, stepNode, 0.0f, 0.0f);
        moveExector.Execute();
    }

    /// <summary>
    /// Returns the attacker to the world position of its current cell index and calls
    /// OnAfterAttackerMovingFinishCallback when it arrives.
    /// </summary>
    protected virtual void AttackerMovingBack_1()
    {
        ComAttribute attr = _atkBehavior.GetAttribute<ComAttribute>();


        Vector3 vec3 = MathCaUtil.ToVector3(attr.curPosIdx, 0.01f);
        PathNode stepNode = new PathNode(vec3.x, vec3.z);

        BaseBattleMoveExecutor moveExector = new BaseBattleMoveExecutor(_atkBehavior, command, null, stepNode, 0.0f, 0.1f);
        moveExector.SetFinishCallback(new Executor.OnExecuteFinishCallback(OnAfterAttackerMovingFinishCallback));
        moveExector.Execute();
    }
    
    void AttackerMovingBack()
    {
        if (_atkBehavior != null && !this._atkBehavior.IsDestroied())
        {
            AttackerMovingBack_1(); 
        }
          
    }

    /// <summary>
    /// Returns the defender to the world position of its current cell index and calls
    /// OnAfterDefencerMovingFinishCallback when it arrives.
    /// </summary>
    protected virtual void DefencerMovingBack_1()
    {
        ComAttribute attr = _defBehavior.GetAttribute<ComAttribute>();

        Vector3 vec3 = MathCaUtil.ToVector3(attr.curPosIdx, 0.01f);
        PathNode stepNode = new PathNode(vec3.x, vec3.z);

        BaseBattleMoveExecutor moveExector = new BaseBattleMoveExecutor(_defBehavior, command, null, stepNode, 0.0f, 0.1f);
        moveExector.SetFinishCallback(new Executor.OnExecuteFinishCallback(OnAfterDefencerMovingFinishCallback));
        moveExector.Execute();
    }

    void DefencerMovingBack()
    {
        // The defender steps back only if it is alive, the attacker used a NormalAttack and the
        // defender's own attack behavior is not RemoteAttack.
        if (!_defBehavior.IsDestroied() && _atkBehavior.GetAttackBehavior() == AttackBehavior.NormalAttack
            && _defBehavior.GetAttackBehavior() != AttackBehavior.RemoteAttack)
        {
            DefencerMovingBack_1();
        }
    }

    protected void PlayXunYun()
    {
        // The effect is played above the defender, raised by the adapter's height, and only for
        // siege attacks.
        if (_bsiegeAttack)
        {
            float height = _defBehavior.adapter.GetHeight();
            Vector3 pos = _defBehavior.transform.position + new Vector3(0.0f, height, 0.0f);
            BattleEffectManager.Instance().PlayEff("xuanyun", pos, 1.0f, 0.0f,1.4f);
        }
    }

    protected void DoSubStartAttack()
    {
        //(1)战斗投影
        PlayXunYun();

        //(2)同步双方的内气（能量）；
        _atkBehavior.UpdateNuqiBar();
        _defBehavior.UpdateNuqiBar();

        //(4)处理特殊的战斗变换监听；
        if (_bstrikeAttack)
        {
            // _bstrikeAttack was captured in Execute, so the strike shot follows the anger state
            // from the start of the attack.
            ExecutorUtil.DoStrikeAttackShot(_atkBehavior, this._isAoeValid);
        }

    }

    /// <summary>
    /// Empty hook called at the start of the final cleanup in ExecuteFinishCallback.
    /// </summary>
    protected virtual void OnAttackAoeFlush()
    {
 

    }
}
