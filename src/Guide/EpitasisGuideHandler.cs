/*
 * Plays the epitasis1 video on a new host object, then reports the task and guide step to the
 * server and starts GreatWarShowHandler. Begin destroys any earlier host held in the static _obj
 * before creating a new one, so one instance runs at a time. DoStart loads the Login audio and
 * starts the music and video, and Finished runs when the video ends.
 */
using UnityEngine;
using static Network;
using Thrift.Async;
using System.Reflection;

namespace Guide
{
    public class EpitasisGuideHandler : MonoBehaviour
    {
        protected bool bStarted;
        protected int taskID;
        protected int guideID;
        
        protected static GameObject _obj = null;

        public static void Begin(int taskID, int guideID)
        {
            if (null != _obj)
            {
                GameObject.Destroy(_obj);
                _obj = null;
            }
            _obj = new GameObject();
            _obj.name = "GreatWarShowHandler";
            EpitasisGuideHandler ei = _obj.AddComponent<EpitasisGuideHandler>();
            ei.DoStart(taskID, guideID);
        }

        void DoStart(int taskID, int guideID)
        {
            this.taskID = taskID;
            this.guideID = guideID;
            bStarted = true;
            AudioManager.Load("Login");
            AudioManager.PlaySceneMusic("epitasis1");
            NewVedioPlayer.Show("epitasis1.ogg", string.Empty, Finished);
        }


        /// <summary>
        /// The server update is asynchronous: the local newbie step is recorded only in its
        /// callback, while the host is destroyed and the next sequence starts at once with task
        /// 200300 and guide 200301.
        /// </summary>
        void Finished()
        {
            force_task task = new force_task();
            task.Main_step = taskID;
            task.Sub_step = guideID;
            Client.update_newbie_force_task(task, (MethodInfo mi, System.Object obj) =>
            {
                UM.SetNewbieStep(task.Main_step, task.Sub_step);
                LogDebug.Log("Net Save Main Guide:" + guideID);
            });

            GameObject.Destroy(this.gameObject);

            GreatWarShowHandler.Begin(200300, 200301);
        }
    }
}
