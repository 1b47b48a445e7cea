/*
 * Forwards player-object changes to every registered listener through one shared, lazily created
 * instance. Callers register listeners first, then each Inform call walks the player-object list
 * and passes along the instance number with the new grid index or object id.
 */
using Construction;
using System;
using System.Collections.Generic;
namespace Construction
{
    public class ConstructionEventManager
    {
        static ConstructionEventManager instance = null;
        public static ConstructionEventManager Instance
        {
            get
            {
                // Built on the first read of Instance, so all callers share these listener lists.
                if (instance == null)
                {
                    instance = new ConstructionEventManager();
                }
                return instance;
            }
        }

        public List<IPlayerObejctChangedListener> playerobject_listener = new List<IPlayerObejctChangedListener>();
        public List<ITemplateObjectChangedListener> templateobejct_listener = new List<ITemplateObjectChangedListener>();

        public void RegistePlayerObjectListener(IPlayerObejctChangedListener listener)
        {
            // Null and already-listed listeners (compared by Equals) are skipped, so each is
            // notified once per change.
            if (listener != null && !playerobject_listener.Contains(listener))
            {
                playerobject_listener.Add(listener);
            }
        }

        public void RegisteTemplateObjectListener(ITemplateObjectChangedListener listener)
        {
            if (listener != null && !templateobejct_listener.Contains(listener))
            {
                templateobejct_listener.Add(listener);
            }
        }

        public void InformPlayerObjectGridChange(int instance, int grid_idx)
        {
            // Calls run in registration order; registering a listener from inside a callback
            // alters the list mid-loop, and the foreach throws InvalidOperationException.
            foreach (IPlayerObejctChangedListener listener in playerobject_listener)
            {
                listener.ChangeGridIdx(instance, grid_idx);
            }
        }

        public void InformPlayerObjectIdChange(int instance, int object_id)
        {
            foreach (IPlayerObejctChangedListener listener in playerobject_listener)
            {
                listener.ChangeObjectId(instance, object_id);
            }
        }
    }
}
