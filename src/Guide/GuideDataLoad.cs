/*
 * Holds the player's guide progress received from the server, with a readiness flag. Load clears
 * IsReady and sends the request. The callback stores the result, sets IsReady and then initialises
 * GuideManager, so the manager can read guide data during its Init. TriggerTaskStatus looks up one
 * trigger task in the loaded data and must not be called before the data has arrived.
 */
using Thrift.Async;
using System.Reflection;

namespace Guide
{
    public class GuideDataLoad
    {
        public static newbie_guide guide;
        public static bool IsReady = false;

        static void GuideCB(MethodInfo mi, object obj)
        { 
            guide = RpcResult.getResult<newbie_guide>(mi, obj);
            // IsReady is set before Init, so code run inside GuideManager.Init already sees the
            // data as ready.
            IsReady = true;
            Singleton<GuideManager>.Instance.Init();
        }

        public static void Load()
        {
            IsReady = false;
            Network.Client.get_newbie_guide(GuideCB);
        }

        public static GuideTaskStatus TriggerTaskStatus(int taskID)
        {
            trigger_task tTask = null;
            // This is a linear scan that stops at the first entry with the matching ID. guide is
            // null until the callback has run, so calling this before then throws.
            foreach (trigger_task task in guide.Trigger_tasks)
            {
                if (task.Task_id == taskID)
                {
                    tTask = task;
                    break;
                }
            }

            if (tTask == null)
            {
                // A task the server has no record of is reported as Sleep, the same as an
                // unfinished one.
                return GuideTaskStatus.Sleep;
            }

            if (tTask.Status == trigger_task_status.Over)
            {
                return GuideTaskStatus.Finish;
            }
            else
            {
                return GuideTaskStatus.Sleep; //如果TaskId有对应值，但是状态不为Over,意味着指引一直保持未完成的状态
            }
        }
    }
}
