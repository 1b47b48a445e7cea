/*
 * Start and stop state shared by the battle schedule coroutines.
 */
namespace Elements.Battle
{
    public class ISchedulerCoroutine
    {
        protected bool bActive;
        protected bool bStarted;
        
        public ISchedulerCoroutine()
        {
        }

        public virtual bool TickSchedule()
        {
            // Both flags must be set; subclasses use this true result as the gate before doing any
            // per-tick work.
            if (bStarted && bActive)
            {
                return true;
            }
            return false;
        }
        
        public virtual void Start()
        {
            bActive = true;
            bStarted = true;
        }
        
        public void Stop()
        {
            bActive = false;
            bStarted = false;
        }
        
        /// <summary>
        /// Clearing only stops the coroutine here; subclasses extend this with their own resets.
        /// </summary>
        public virtual void Clear()
        {
            Stop();
        }
        
        public bool IsActive()
        {
            return bStarted && bActive;
        }
    }
}
