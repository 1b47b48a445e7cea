/*
 * Base class for per-guide handlers; each one registers itself with GuideHandlerFactory when
 * constructed. Update runs the life cycle. OnBegin runs on the first update made in the guide's
 * scene, and OnUpdate runs after that. Elsewhere OnUpdateUnIdentical runs, which either keeps a
 * scene-change guide going or rolls back a started task. Finishing calls GuideEnd, which marks
 * completion, deregisters and unhooks. NetworkSubmit then reports progress to the server according
 * to the task ID.
 */
using UnityEngine;
using System;
using Guide;
using Thrift.Async;
using System.Reflection;

namespace Guide
{
    public class GuideHandler
    {
        public GuideHandler(uint guideID)
        {
            GuideID = guideID;
            guide = Singleton<GuideManager>.Instance.GetGuide(guideID);

            // Registration happens in the constructor, so simply creating a handler is enough to
            // make it available to GetHandler.
            GuideHandlerFactory.Instance().Register(this);
        }

        public bool IsFinish()
        {
            return bFinish;
        }

        public void Reuse()
        {
            // Puts the handler back into its first-run state: flags are cleared and the target is
            // forgotten, so the next Update begins the guide again.
            bDestroyArrow = false;
            NotifyBegin = false;
            bFinish = false;
            gameObject = null;
        }

        public void Update()
        {
            if (Guide.IsInIdenticalScene(guide))
            {
                // OnBegin and OnUpdate never run in the same call; the first call in the scene
                // only begins the guide.
                if (!NotifyBegin)
                {
                    NotifyBegin = true;
                    OnBegin();
                }
                else
                {
                    OnUpdate();
                }
            }
            else
            {
                OnUpdateUnIdentical();
            }
        }

        //只有跳转场景类指引需要重载此函数
        public virtual void OnUpdateUnIdentical()
        {
            // Scene-change guides run normally even outside their scene, because leading the
            // player out of it is their purpose.
            if (guide.TaskID == GuideManager.GoSceneTaskID)
            {
                if (!NotifyBegin)
                {
                    NotifyBegin = true;
                    OnBegin();
                }
                else
                {
                    OnUpdate();
                }
            }

            // A task that has started and then left its scene is ended and rolled back. This
            // handler and every other handler in the task are reused, and the task is reset, so
            // the task starts again from the beginning on the player's return.
            if (NotifyBegin && guide.TaskID != GuideManager.GoSceneTaskID)
            {
                GuideEnd();
                this.Reuse();
                Singleton<GuideManager>.Instance.Tasks[guide.TaskID].Reset();
                foreach (var pair in Singleton<GuideManager>.Instance.Tasks[guide.TaskID].Guides)
                {
                    var g = pair.Value;
                    var handler = GuideHandlerFactory.Instance().GetHandler(g.ID, g.Type);
                    if (handler != null)
                    {
                        // The null check is needed because GuideEnd has just deregistered this
                        // handler, and finished handlers may not be registered any more.
                        handler.Reuse();
                    }
                }
            }
        }

        public virtual void OnBegin()
        {
            var t = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            // Hook runs at the start of the guide and is undone by UnHook in GuideEnd.
            GuideManager.Hook(t.Name);
        }
        public virtual bool OnClick(GameObject go)
        {
            return false;
        }

        public virtual void OnGameObjectClick(GameObject go)
        {
        }

        public virtual void OnUpdate() { }

        public virtual void FinishGuide()
        {
            this.OnEnd();
        }

        public virtual void OnEnd()
        {
            // GuideEnd runs before NetworkSubmit, so GuideManager has already recorded this guide
            // as finished when the task's state is read for the report.
            GuideEnd();
            NetworkSubmit();
        }

        protected void GuideEnd()
        {
            bFinish = true;
            Singleton<GuideManager>.Instance.FinishGuide(GuideID);
            GuideHandlerFactory.Instance().DeRegister(this);
            GuideManager.UnHook();
        }

        protected void NetworkSubmit()
        {
            var guide = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            // Scene-change tasks are built on the client and are never reported to the server.
            if (guide.TaskID == GuideManager.GoSceneTaskID)
            {
                return;
            }
            else if (guide.TaskID < 9000u)
            {
                // The task ID alone decides the request: TaskID 12 sends a trigger-task update,
                // and 9001 sends a force-task update.
                UpdateTriggerTask(guide);
            }
            else
            {
                UpdateMainTask(guide);
            }
        }

        private void UpdateTriggerTask(Guide guide)
        {
            GuideTask task = Singleton<GuideManager>.Instance.Tasks[guide.TaskID];

            trigger_task tTask = new trigger_task();
            tTask.Task_id = (int)task.ID;
            // A task is reported as Over only once the whole task is finished. Otherwise each
            // finished guide reports it as Running.
            tTask.Status = task.IsFinish() ? trigger_task_status.Over : trigger_task_status.Running;

            Network.Client.update_newbie_trigger_task(tTask, new AsyncMethodCallback(
                (MethodInfo mi, object obj) =>
                {
                    LogDebug.Log("Net Trigger Guide:" + this.GuideID);
                    return;
                }
            ));
        }

        private void UpdateMainTask(Guide guide)
        {
            force_task task = new force_task();
            // The server receives the task ID as the main step and the guide ID as the sub step.
            task.Main_step = (int)guide.TaskID;
            task.Sub_step = (int)guide.ID;
            Network.Client.update_newbie_force_task(task, new AsyncMethodCallback(
                (MethodInfo mi, object obj) =>
                {
                    // The local step is updated only in the success callback, after the server has
                    // replied.
                    UM.SetNewbieStep(task.Main_step, task.Sub_step);
                    LogDebug.Log("Net Save Main Guide:" + GuideID);
                    return;
                }
            ));
        }

        public virtual GameObject FindGameObject() { return null; }

        public uint GuideID;
        public GameObject gameObject;

        protected Guide guide;

        protected bool bDestroyArrow;
        protected bool NotifyBegin;
        protected bool bFinish;
    }
}
