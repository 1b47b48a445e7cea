/*
 * Slows the game to a per-army-type fraction of the controller's time scale, either at once or
 * after a per-type delay. DoResume restores the controller's scale and fires the stored finish
 * callback once. In self-resume mode, Update resumes after more than two seconds of real time; it
 * uses realtimeSinceStartup, so the slowdown does not stretch that wait. The singleton is set in
 * Awake and cleared in OnDestroy, which also resets Time.timeScale to 1.
 */
namespace Elements.Battle
{
    using System.Collections;
    using UnityEngine;

    public class SuspendController : MonoBehaviour
    {
        public SuspendController()
        {
        }
        
        private void Awake()
        {
            instance = this;
        }

        public static SuspendController Instance()
        {
            return instance;
        }

        private void OnDestroy()
        {
            Time.timeScale = 1f;
            instance = null;
        }

        private void Update()
        {
            if (mbSelfResume)
            {
                double interval = Time.realtimeSinceStartup - mLastRealtimeStamp;
                // Example: a slowdown applied at real time 10.0 resumes on the first frame after
                // 12.0.
                if (interval > 2.0)
                {
                    mbSelfResume = false;
                    DoResume();
                }
            }
        }

        /// <summary>
        /// Stores the target later passed to the callback as "target", then slows down with
        /// self-resume on.
        /// </summary>
        public void DoActSlowndownSelfResume(CArmyType army_type, bool bStrikeAttack, GameObject target, Executor.OnExecuteFinishCallback finishCallback = null)
        {
            targetObj = target;
            DoActSlowdown(army_type, bStrikeAttack, true, finishCallback);
        }


        public void DoActSlowdown(CArmyType army_type, bool bStrikeAttack, bool bResumeSelf = false, Executor.OnExecuteFinishCallback finishCallback = null)
        {
            OnFinishCallback = finishCallback;
            // Strike attacks use their own trigger delay; the slowdown factor is the same either
            // way.
            float triggertime = (!bStrikeAttack) ? ArmyUnitBehaviorUtil.GetSlowdownTriggertime(army_type) : ArmyUnitBehaviorUtil.GetStrikeSlowdownTriggertime(army_type);
            float factor = ArmyUnitBehaviorUtil.GetSlowdownFactor(army_type);

            // A zero delay slows down at once. Otherwise a coroutine waits first.
            if (triggertime == 0f)
            {
                mbSelfResume = bResumeSelf;
                mLastRealtimeStamp = Time.realtimeSinceStartup;
                Time.timeScale = factor * BattleController.Instance().timeScale;
                return;
            }
            // WaitForSeconds counts scaled time, so the delay lasts longer in real time when
            // Time.timeScale is already below 1.
            StartCoroutine(DoSlowdown(factor, triggertime, bResumeSelf));
        }
        
        private IEnumerator DoSlowdown(float factor, float delaytime, bool bResumeSelf = false)
        {
            yield return new WaitForSeconds(delaytime);
            mbSelfResume = bResumeSelf;
            mLastRealtimeStamp = Time.realtimeSinceStartup;
            Time.timeScale = factor * BattleController.Instance().timeScale;
        }


        /// <summary>
        /// The callback receives the target with "backTo" set to true. It is cleared afterwards, so
        /// each slowdown fires it at most once.
        /// </summary>
        public void DoResume()
        {
            Time.timeScale = BattleController.Instance().timeScale;
            if (OnFinishCallback != null)
            {
                Hashtable args = new Hashtable();
                args["target"] = targetObj;
                args["backTo"] = true;
                OnFinishCallback(new ExecuteArgs(args));
                OnFinishCallback = null;
            }
        }

        protected static SuspendController instance;
        protected Executor.OnExecuteFinishCallback OnFinishCallback;
        private bool mbSelfResume;
        private double mLastRealtimeStamp;
        private GameObject targetObj;
    }
}
