using UnityEngine;

/// <summary>
/// One state of a soldier's state machine. The machine binds soldier before OnEnter; delaytime is
/// how long the state's animation waits to start.
/// </summary>
public abstract class ISoldierState
{
    public Soldier soldier;
    public float delaytime;

    public ISoldierState(float delaytime)
    {
        this.delaytime = delaytime;
    }

    public virtual void OnEnter()
    {
    }

    public virtual void OnExit()
    {
    }

    public virtual void Execute()
    {
    }

    public abstract SoldierState state
    {
        get;
    }
}
