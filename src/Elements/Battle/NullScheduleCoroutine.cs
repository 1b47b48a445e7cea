/*
 * A coroutine that never runs, because Start leaves both flags false and TickSchedule therefore
 * always returns false.
 */
namespace Elements.Battle
{
    public class NullScheduleCoroutine : ISchedulerCoroutine
    {
        public NullScheduleCoroutine()
        {
        }

        public override bool TickSchedule()
        {
            return base.TickSchedule();
        }

        public override void Start()
        {
            bActive = false;
            bStarted = false;
        }
    }
}
