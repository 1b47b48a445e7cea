/*
 * Thin executor that only forwards its command to CmdExecutor and adds nothing of its own.
 */
using UnityEngine;

public class BaseDisTratriExecutor:CmdExecutor
{
    public BaseDisTratriExecutor(ZentafenCommand command):base(command)
    {
    }
}
