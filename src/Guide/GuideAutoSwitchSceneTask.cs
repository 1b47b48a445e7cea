/*
 * Registered under GuideManager.GoSceneTaskID, this task runs its own guides and finishes early
 * once the next task's current guide belongs to the scene that has now fully loaded.
 */
using UnityEngine;

namespace Guide
{
    public class GuideAutoSwitchSceneTask : GuideTask
    {
        public GuideAutoSwitchSceneTask() : base(GuideManager.GoSceneTaskID, GuidePriority.Normal)
        {

        }

        public override void Run()
        {
            base.Run();
            if (IsFinish() == false && TaskNxt != null)
            {
                GuideTask task = TaskNxt as GuideTask;
                if (Guide.IsInIdenticalScene(task.GetCurGuide()))
                {
                    SetFinish();
                }
            }
        }
    }
}
