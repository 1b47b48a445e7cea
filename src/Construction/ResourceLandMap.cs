/*
 * Holds one resource island's placed objects and its upgrade list for the island in island_id,
 * which must be set before Init or a save. Init clears everything and sends two requests at once;
 * each reply fills its own part and raises its own flag. Ready reports true only after both
 * replies. Saves and swaps update the local entries first and then tell the server for the same
 * island.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Construction
{
    /// <summary>
    /// The player map of one resource island: its placed objects come from the server by island id,
    /// with the list of objects added or upgraded since the last visit.
    /// </summary>
    public class ResourceLandMap : PlayerMap
    {
        /// <summary>
        /// A local copy of one server upgrade entry: the instance, its object id and the upgrade
        /// kind.
        /// </summary>
        public class UpgradeItem
        {
            public int instance_id;
            public int object_id;
            public res_point_item_upgrade_type type;
        }

        private static ResourceLandMap instance;

        public int island_id;
        public List<UpgradeItem> upgradeItems = new List<UpgradeItem>();
        /// <summary>
        /// Set by the upgrade reply, just as ready is set by the object reply.
        /// </summary>
        private bool upgradeReady;

        public static ResourceLandMap Instance()
        {
            if (instance == null)
            {
                instance = new ResourceLandMap();
            }
            return instance;
        }

        public override void Init()
        {
            // Every Init starts from empty and asks again, so a new island_id takes effect.
            ready = false;
            upgradeReady = false;
            data.Clear();
            upgradeItems.Clear();
            Network.Client.get_res_point_editor_objects(island_id, delegate(MethodInfo mi, object obj)
            {
                player_editor_objects objects = RpcResult.getResult<player_editor_objects>(mi, obj);
                foreach (editor_object o in objects.Objects)
                {
                    // When the reply repeats an instance id, the last object wins.
                    data[o.Instance_id] = new PlayerObject(o);
                }
                ready = true;
            });
            Network.Client.get_res_point_upgrade_info(island_id, delegate(MethodInfo mi, object obj)
            {
                List<res_point_upgrade_item> items = RpcResult.getResult<List<res_point_upgrade_item>>(mi, obj);
                foreach (res_point_upgrade_item i in items)
                {
                    UpgradeItem item = new UpgradeItem();
                    item.instance_id = i.Instance_id;
                    item.object_id = i.Object_id;
                    item.type = i.Type;
                    upgradeItems.Add(item);
                }
                upgradeReady = true;
            });
        }

        /// <summary>
        /// An island without objects is ready too, once both answers are in.
        /// </summary>
        public override bool Ready()
        {
            return ready && upgradeReady;
        }

        public override void SaveChange(editor_object change_model)
        {
            // The whole entry is replaced by one built from the change, so a new instance id is
            // added and the object id follows the change.
            data[change_model.Instance_id] = new PlayerObject(change_model);
            List<editor_object> list = new List<editor_object>();
            list.Add(change_model);
            Network.Client.save_res_point_editor_objects(island_id, list, delegate(MethodInfo mi, object obj)
            {
                try
                {
                    // Only a building_exception is handled; the reply value itself is ignored.
                    RpcResult.getResult<int>(mi, obj);
                }
                catch (building_exception err)
                {
                    BuildingExceptionHandle.HandleException(err);
                }
            });
        }

        public override void ExchangePosition(editor_object left, editor_object right)
        {
            // Both instance ids must already be in data, or the lookups throw
            // KeyNotFoundException. Only x and y are swapped.
            PlayerObject a = data[left.Instance_id];
            PlayerObject b = data[right.Instance_id];
            int x = a.x;
            int y = a.y;
            a.x = b.x;
            a.y = b.y;
            b.x = x;
            b.y = y;
            Network.Client.swap_res_editor_objects_location(island_id, left.Instance_id, right.Instance_id, delegate(MethodInfo mi, object obj)
            {
                RpcResult.getResult<int>(mi, obj);
            });
        }
    }
}
