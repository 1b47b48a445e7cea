/// <summary>
/// Supplies 3D executors by overriding the per-command-type hooks that ExecutorFactory binds into
/// its table. Most hooks cast the command and wrap it in a matching executor. The move, attack and
/// catapult hooks first look up the acting unit through HubDataUtil and return null when it is
/// gone. The attack hook then chooses an executor class from the FightAttribute belongType and
/// armyType of both units, using the private Create helpers at the end. A null result goes back to
/// NormalExecuteScheduler, whose Execute then returns false.
/// </summary>
public class Executor3DFactory : ExecutorFactory
{
    public Executor3DFactory()
        : base()
    {

    }
    protected override Executor DoMoveExecutorGeneral(ICommand cmd)
    {
        // Precondition: cmd is a MoveCommand, because mc is dereferenced below without a null
        // check.
        MoveCommand mc = cmd as MoveCommand;
        ArmyUnit actor = HubDataUtil.Get_ArmyUnit(mc.actorID);
        if (actor == null)
        {
            return null;
        }
        // The executor takes the actor's behavior, the command's node path, zooid path and
        // actionValue, and 0f as its last argument.
        Unit3DMoveExecutor executor = new Unit3DMoveExecutor(actor.behavior, mc,mc.lstPathNode,mc.zooidPathNode,mc.actionValue, 0f);   ///注意2d BT 和 3DBT attribute 继承结构上的不同 导致了结构的差异
        return executor;
    }
    
    protected override Executor DoAttackExecutorGeneral(ICommand cmd)
    {        
        CmdExecutor executor = null;
        AttackCommand command = cmd as AttackCommand;
        ArmyUnit actor = HubDataUtil.Get_ArmyUnit(command.actorID);

        // A vanished attacker is deactivated in ActivityAssistScheduler and its command is removed
        // from the command scheduler, so the command is dropped rather than retried.
        if(actor == null)
        {
            ActivityAssistScheduler.Instance().InActive(command.actorID);
            BattleController.Instance().commandScheduler.RemoveCommand(command.Id);
            return null;
        }
            

        FightAttribute af = actor.behavior.GetAttribute<FightAttribute>();
        // When isErectUnit is true, none of this runs and the hook returns null.
        if(af.isErectUnit == false)      //是否为旗子单位
        {
            ArmyUnit defencer = HubDataUtil.Get_ArmyUnit(command.defencerID);
            // A missing defender gets the same cleanup as a missing attacker.
            if(defencer == null)
            {
                ActivityAssistScheduler.Instance().InActive(command.actorID);
                BattleController.Instance().commandScheduler.RemoveCommand(command.Id);
                return null;
            }

            FightAttribute df = defencer.behavior.GetAttribute<FightAttribute>();
            // A facility attacking a non-facility uses the facility-to-soldier helper. A
            // non-facility attacker uses the soldier-to-soldier or attack-to-facility helper,
            // depending on the defender. A facility attacking a facility matches no branch and
            // leaves executor null.
            if (af.belongType == BelongType.FightFacility && df.belongType != BelongType.FightFacility)
            {
                executor = CreateFacityAttack2SoldiersExecutor(actor.behavior, defencer.behavior, command);
            }
            else if (af.belongType != BelongType.FightFacility)  //攻击方为士兵
            {
                if (df.belongType != BelongType.FightFacility)
                {
                    executor = CreateSoldiersAttack2SoldiersExecutor(actor.behavior, defencer.behavior, command);
                }
                else
                {
                    executor = CreateAttack2FacityExecutor(actor.behavior, defencer.behavior, command);
                }
            }
        }        
        

        return executor;
    }

    protected override Executor DoMergeExecutorGeneral(ICommand cmd)	
    {
        // No actor lookup happens here; a cmd that is not a MergeCommand reaches the executor as
        // null.
        Unit3DMergeExecutor executor = new Unit3DMergeExecutor(cmd as MergeCommand, 0f);	
        return executor;
    }

    protected override Executor DoBallistaAttackExecutorGeneral(ICommand cmd)
    {
        return null;
    }

    protected override Executor DoBackTrapExecutorGeneral(ICommand cmd)
    {
        BackTrapCommand bk = cmd as BackTrapCommand;
        Unit3DBackTrackExecutor ex = new Unit3DBackTrackExecutor(bk);
        return ex;
    }

    protected override Executor DoRetrateBackExecutorGeneral(ICommand cmd)
    {
        // The command is passed through uncast.
        return new RetrateBackExecutor(cmd);
    }

    protected override Executor DoCatapultAttackExecutorGeneral(ICommand cmd)
    {
        CatapultAttackCommand command = cmd as CatapultAttackCommand;
        // Like the attack handler, a missing actor drops the command, so it is not retried.
        ArmyUnit actor = HubDataUtil.Get_ArmyUnit(command.actorID);
        if (actor == null)
        {
            // Only the command is removed; unlike the attack hook, ActivityAssistScheduler is not
            // asked to deactivate the actor.
            BattleController.Instance().commandScheduler.RemoveCommand(command.Id);
            return null;
        }
        Catapult3DAttackExecutor executor = new Catapult3DAttackExecutor(actor.behavior, command, 0f);
        return executor;
    }

    protected override Executor DoBallisa2AttackExecutorGeneral(ICommand cmd)
    {
        Ballista2AttackCommand command = cmd as Ballista2AttackCommand;

        // No actor lookup is done for this command type, so the executor receives only the command
        // and 0f.
        return new Ballista3DAttackExecutor(command, 0f);
    }

    protected override Executor DoRoundReadyExecutorGeneral(ICommand cmd)
    {
        return new RoundReadyExecutor(cmd as RoundReadyCommand, 0f);
    }

    protected override Executor DoBlazeExecutorGeneral(ICommand cmd)
    {
        BlazeCommand blazeCommand = cmd as BlazeCommand;
        return new Blaze3DExecutor(blazeCommand);
    }

    protected override Executor DoGenUnitExecutorGeneral(ICommand cmd)
    {
        return new GenArmy3DExecutor(cmd as GenArmyCommand);
    }

    protected override Executor DoTriggerTratriExecutorGeneral(ICommand cmd)
    {
        Executor exe = null;
        TraTriCommand tcmd = cmd as TraTriCommand;
        // The trap type is resolved from the template id derived from data.mObjID.
        TrapType type = TrapUtil.GetType(ObjectUtil.Object2TrapTempID(tcmd.data.mObjID));
        switch (type)
        {
            // PowderKeg and HugePowderKey share one executor, Chest has its own, and any other
            // trap type leaves exe null.
            case TrapType.PowderKeg:
            case TrapType.HugePowderKey:
                exe = new TriggerPowderKeg3DExecutor(tcmd);
                break;
            case TrapType.Chest:                
                exe = new TriggerChest3DExecutor(tcmd);
                break;            
            default:
                break;
        }

        return exe;
    }

    protected override Executor DoDiscoverTratriExecutorGeneral(ICommand cmd)
    {
        return new DisTraTri3DExecutor(cmd as DisTraTriCommand);
    }

    protected override Executor DoSwapUnitExecutorGeneral(ICommand cmd)
    {
        return new SwapUnit3DExcutor(cmd as SwapCommand);
    }

    /// <summary>
    /// Near attackers choose by the defender's armyType; every other attack type gets
    /// RemoteAttack2FacityExecutor.
    /// </summary>
    private CmdExecutor CreateAttack2FacityExecutor(BaseBehavior attacker,BaseBehavior defencer,ZentafenCommand command)
    {
        CmdExecutor executor = null;
        if (attacker.GetAttackType() == AttackType.Near)
        {
            FightAttribute df = defencer.GetAttribute<FightAttribute>();
            switch (df.armyType)
            {
                // An armyType missing from these cases leaves executor null.
                case CArmyType.Zhucheng:
                {
                    executor = new NearAttackCastleExecutor(attacker, defencer, command);
                }
                break;
                case CArmyType.CityWall:
				case CArmyType.Shoubeibudui: 
                {
                    executor = new NearAttackStaticFacity3DExecutor(attacker, defencer, command);
                }
                break;
                case CArmyType.Gongjianta:
                case CArmyType.Paota:
                case CArmyType.Gaota:
                case CArmyType.Nujianta:
                case CArmyType.Huopaota:
                case CArmyType.Huojianta:
                case CArmyType.Nupaota:
                case CArmyType.Toushita:
                {
                    // A tower that can attack back gets the tower executor. One with attackActive
                    // false is handled like a wall, so a near attacker against an inactive Paota
                    // gets NearAttackStaticFacity3DExecutor.
                    if (df.attackActive)
                    {
                        executor = new Near3DAttackTowerExecutor(attacker, defencer, command);                        
                    }
                    else
                    {
                        executor = new NearAttackStaticFacity3DExecutor(attacker, defencer, command);
                    }
                }
                break;
                default:
                    break;
            }
        }
        else
        {
            executor = new RemoteAttack2FacityExecutor(attacker, defencer, command);
        }

        return executor;
    }

    /// <summary>
    /// Soldier-versus-soldier needs no further choice and is never null.
    /// </summary>
    private CmdExecutor CreateSoldiersAttack2SoldiersExecutor(BaseBehavior attacker, BaseBehavior defencer, ZentafenCommand command)
    {        
        return new SolidersAttack2SolidersExecutor(attacker, defencer, command);
    }

    /// <summary>
    /// The listed tower types and Zhucheng use Tower3DAttackExecutor; any other attacker armyType
    /// falls to FacityAttack2SoldiersExecutor, so this helper never returns null.
    /// </summary>
    private CmdExecutor CreateFacityAttack2SoldiersExecutor(BaseBehavior attacker, BaseBehavior defencer, ZentafenCommand command)
    {
        CmdExecutor executor = null;
        FightAttribute af = attacker.GetAttribute<FightAttribute>();
        switch (af.armyType)
        {
			case CArmyType.Gongjianta:	  
			case CArmyType.Paota:
			case CArmyType.Gaota:
			case CArmyType.Nujianta:
			case CArmyType.Huopaota:
			case CArmyType.Huojianta:
			case CArmyType.Nupaota:
			case CArmyType.Toushita:
        	case CArmyType.Zhucheng:
            {
                executor = new Tower3DAttackExecutor(attacker, defencer, command);
            }
            break;
            default:
                {
                    executor = new FacityAttack2SoldiersExecutor(attacker,defencer,command);
                }
                break;
        }

        return executor;
    }
}
