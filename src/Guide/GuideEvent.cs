/*
 * Connects the dispatcher's click and update events to the handler registered for the current
 * guide. Each event looks up the handler again through GetGuideSceneHandler. That lookup returns
 * nothing while the guide is unknown, while the current scene is still loading, or once the
 * handler has finished. Finished or not-ready guides therefore receive no updates or clicks.
 */
using System;
using UnityEngine;
using Guide;

namespace Guide
{
    public class GuideEvent : GuideEventDispatch
    {
        protected static GuideEvent instance;
        public static GuideEvent Instance()
        {
            // Returns null until some GuideEvent has run Awake. Later instances replace earlier
            // ones.
            return instance;
        }
        void Awake()
        {
            instance = this;
        }

        protected override bool OnGuideClick(GameObject go, uint guideID)
        {
            var handler = GetGuideSceneHandler(guideID);
            if (handler != null)
            {
                // The handler's return value is passed back to the caller of OnGuideClick. The
                // arrow handlers in this code always return false.
                return handler.OnClick(go); 
            }
            return false;
        }

        protected override void OnGameObjectClick(GameObject go, uint guideID)
        {
            var handler = GetGuideSceneHandler(guideID);
            if (handler != null)
            {
                handler.OnGameObjectClick(go);
            }            
        }

        protected override void OnGuideUpdate(uint guideID)
        {
            var handler = GetGuideSceneHandler(guideID);
            if (handler != null)
            {
                handler.Update();
            }
        }

        public static GuideHandler GetGuideSceneHandler(uint guideID)
        {
            var g = Singleton<GuideManager>.Instance.GetGuide(guideID);
            if (g == null)
            {
                return null;
            }


            // Handlers are held back while a scene exists and its loading state has not reached
            // End. When there is no current scene, a handler can still be returned.
            if (Singleton<SceneManager>.Instance.curScene != null 
                && Singleton<SceneManager>.Instance.curScene.state != Scene.LoadState.End)
            { return null; }
            

            // Handlers are looked up by guide ID and type in the factory that GuideHandler
            // constructors register with.
            var handler = GuideHandlerFactory.Instance().GetHandler(g.ID, g.Type);
            if (handler.IsFinish())
            {
                return null;
            }

            return handler;
        }
    }
}
