/*
 * Keeps a table from CommandType to a handler delegate and dispatches Create through it. The
 * constructor fills the table with delegates bound to virtual hooks, which all return null in this
 * class. A subclass such as Executor3DFactory changes the result by overriding hooks, not by
 * editing the table. Command types missing from the table also give null.
 */
using System.Collections.Generic;

public class ExecutorFactory
{
    /// <summary>
    /// Each handler takes the command and returns its executor, or null when none applies.
    /// </summary>
    public delegate Executor OnCreateHandler(ICommand command);
    /// <summary>
    /// Protected, so a subclass can also replace or add entries after construction.
    /// </summary>
    protected Dictionary<CommandType, OnCreateHandler> _dictFunc = new Dictionary<CommandType, OnCreateHandler>();
    
    public ExecutorFactory()
    {
        // Init runs before a derived constructor body. Delegates built from virtual methods bind
        // to the object's most-derived overrides, so subclass hooks are reached anyway.
        Init();
    }

    public Executor Create(ICommand command)
    {
        // Create reads command.type, so a null command throws here; an unmapped type returns null.
        if(_dictFunc.ContainsKey(command.type))
        {
            return _dictFunc[command.type](command);
        }

        return null;
    }

    /// <summary>
    /// Indexer assignment overwrites, so calling Init again rebinds the same fourteen entries
    /// instead of throwing on duplicates.
    /// </summary>
    protected void Init()
    {
        _dictFunc[CommandType.Move_Command] = DoMoveExecutorGeneral;
        _dictFunc[CommandType.NormalAttack_Command] = DoAttackExecutorGeneral;
        _dictFunc[CommandType.Merge_Command] = DoMergeExecutorGeneral;
        _dictFunc[CommandType.BallisaAttack_Command] = DoBallistaAttackExecutorGeneral;
        _dictFunc[CommandType.BackTrap_Command] = DoBackTrapExecutorGeneral;
        _dictFunc[CommandType.RetrateBack_Command] = DoRetrateBackExecutorGeneral;
        _dictFunc[CommandType.CatapultAttack_Command] = DoCatapultAttackExecutorGeneral;
        _dictFunc[CommandType.Ballisa2Attack_Command] = DoBallisa2AttackExecutorGeneral;
        _dictFunc[CommandType.RoundReady_Command] = DoRoundReadyExecutorGeneral;
        _dictFunc[CommandType.Blaze_Command] = DoBlazeExecutorGeneral;
        _dictFunc[CommandType.GenArmy_Command] = DoGenUnitExecutorGeneral;
        _dictFunc[CommandType.TraTri_Command] = DoTriggerTratriExecutorGeneral;
        _dictFunc[CommandType.DisTratri_Command] = DoDiscoverTratriExecutorGeneral;
        _dictFunc[CommandType.Swap_Command] = DoSwapUnitExecutorGeneral;
    }

    /// <summary>
    /// Every default hook returns null; Create then returns null and NormalExecuteScheduler.Execute
    /// reports false.
    /// </summary>
    protected virtual Executor DoMoveExecutorGeneral(ICommand cmd)
    {
        return null;
    }

    protected virtual Executor DoAttackExecutorGeneral(ICommand cmd)
    {
        return null;
    }

    protected virtual Executor DoMergeExecutorGeneral(ICommand cmd)
    {
        return null;
    }

    protected virtual Executor DoBallistaAttackExecutorGeneral(ICommand cmd)
    {
        return null;
    }

    protected virtual Executor DoBackTrapExecutorGeneral(ICommand cmd)
    {
        return null;
    }

    protected virtual Executor DoRetrateBackExecutorGeneral(ICommand cmd)
    {
        return null;
    }

    protected virtual Executor DoCatapultAttackExecutorGeneral(ICommand cmd)
    {
        return null;
    }

    protected virtual Executor DoBallisa2AttackExecutorGeneral(ICommand cmd)
    {
        return null;
    }

    protected virtual Executor DoRoundReadyExecutorGeneral(ICommand cmd)
    {
        return null;
    }

     protected virtual Executor DoBlazeExecutorGeneral(ICommand cmd)
     {
         return null;
     }

     protected virtual Executor DoGenUnitExecutorGeneral(ICommand cmd)
     {
         return null;
     }

     protected virtual Executor DoTriggerTratriExecutorGeneral(ICommand cmd)
     {
         return null;
     }

     protected virtual Executor DoDiscoverTratriExecutorGeneral(ICommand cmd)
     {
         return null;
     }

     protected virtual Executor DoSwapUnitExecutorGeneral(ICommand cmd)
     {
         return null;
     }
}
