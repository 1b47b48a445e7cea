/*
 * Base classes for a state machine: IState supplies empty OnEnter, OnExit and Execute hooks, and
 * IUState ties a state to an ArmyUnit.
 */
namespace HoneyComb.Simulator
{
    public class IState
    {
        public virtual void OnEnter()
        {
        }

        public virtual void OnExit()
        {
        }

        public virtual void Execute()
        {
        }
    }

    public class IUState : IState
    {
        public ArmyUnit unit;


        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override void OnExit()
        {
            base.OnExit();
        }

        /// <summary>
        /// Subclasses override this; the base reports AcionUnknown.
        /// </summary>
        public virtual State state
        {
            get
            {
                return State.AcionUnknown;
            }
        }
    }
}
