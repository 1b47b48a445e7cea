/*
 * Base for coroutines that replay dump nodes grouped by round. AddRoundDumpNodes appends a copy of
 * each non-empty list as one round, and TickSchedule calls the CommandTickScheduler hook only
 * while the coroutine is started and active.
 */
namespace Elements.Battle
{
    using System.Collections.Generic;
    
    public class IDPScheduleCoroutine : ISchedulerCoroutine
    {
        /// <summary>
        /// Null until the first non-empty add; Clear empties it but leaves it allocated.
        /// </summary>
        protected List<List<DumpNodeInfo>> mlstRoundDumpNodes;

        public IDPScheduleCoroutine()
        {
        }

        public override bool TickSchedule()
        {
            if (base.TickSchedule())
            {
                CommandTickScheduler();
                return true;
            }
            return false;
        }
        
        protected virtual void CommandTickScheduler()
        {
            
        }
        
        public void AddRoundDumpNodes(List<DumpNodeInfo> lstDumpNodes)
        {
            if ((lstDumpNodes != null) && (lstDumpNodes.Count > 0))
            {
               if(mlstRoundDumpNodes == null)
               {
                   mlstRoundDumpNodes = new List<List<DumpNodeInfo>>();
               }
               
               // Stored as a copy, so the subclass can remove nodes from it without touching the
               // caller's list.
               List<DumpNodeInfo> lstDumpOneCommand = new List<DumpNodeInfo>(lstDumpNodes.ToArray()); 
               mlstRoundDumpNodes.Add(lstDumpOneCommand);
            }
        }
        
        public override void Clear()
        {
            base.Clear();
            if(mlstRoundDumpNodes != null)
            {
                mlstRoundDumpNodes.Clear();
            }
        }
    }
}
