/*
 * Starts a blaze command with no behavior of its own: Execute returns whatever the base
 * CmdExecutor.Execute returns.
 */
using UnityEngine;

public class BaseBlazeExecutor : CmdExecutor
{

    public BaseBlazeExecutor(ZentafenCommand command)
        : base(command, 0.0f)
    { 
    
    }

    public override bool Execute()
    {
        if (base.Execute())
        { 

            return true;
        }
        return false;
    }
}
