/*
 * Holds the home city's placed objects by instance id in one shared instance. Init asks the server
 * for the list once and sets the ready flag in the reply. SaveChange and ExchangePosition change
 * the local entries at once and then send the same change, so the local map runs ahead of the
 * server. UpgradeData keeps the stored object id and the shown model in step with a building's new
 * level.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Construction
{
    /// <summary>
    /// The player's own city map: the objects placed in the home city, loaded from and saved to
    /// the server.
    /// </summary>
    public class MajorCityMap : PlayerMap
    {
        private static MajorCityMap instance;
        public static MajorCityMap Instance()
        {
            if (instance == null)
            {
                instance = new MajorCityMap();
            }
            return instance;
        }

        /// <summary>
        /// Loads the map once; Ready stays false until the reply has filled it.
        /// </summary>
        public override void Init()
        {
            // A loaded map is kept; reloading needs Clear first, which resets the flag.
            if (Ready())
            {
                return;
            }
            Clear();
            Network.Client.get_player_editor_objects((MethodInfo mi, object client) =>
            {
                player_editor_objects result = RpcResult.getResult<player_editor_objects>(mi, client);
                for (int i = 0; i < result.Objects.Count; i++)
                {
                    PlayerObject po = new PlayerObject(result.Objects[i]);
                    // When the reply repeats an instance id, the last entry wins.
                    data[po.instance_id] = po;
                }
                ready = true;
            });
        }

        public void Clear()
        {
            ready = false;
            data.Clear();
        }

        /// <summary>
        /// A building that gained a level gets the object id of its new level, and its model
        /// follows.
        /// </summary>
        public void UpgradeData(int instance_id)
        {
            BuildingData building = BuildingManager.Instance.Get(instance_id);
            // Nothing changes unless the building is known and already has a map entry.
            if (building == null || !data.ContainsKey(instance_id))
            {
                return;
            }
            // The object id is rebuilt as a BUILDING object from the building's current
            // building_id.
            int object_id = ObjectUtil.GetObjectId(editor_object_type.BUILDING, building.building_id);
            data[instance_id].object_id = object_id;
            ConstructionModel model = ConstructionManager.Instance.GetPlayerModel(instance_id);
            if (model != null)
            {
                model.ObjectId = object_id;
            }
        }

        public override void SaveChange(editor_object change_model)
        {
            // Only cell and direction are copied into an existing entry, so its object id stays.
            // An unknown instance id is not added locally, though it is still sent.
            if (data.ContainsKey(change_model.Instance_id))
            {
                data[change_model.Instance_id].x = change_model.Grid_x;
                data[change_model.Instance_id].y = change_model.Grid_y;
                data[change_model.Instance_id].direction = change_model.Direction;
            }
            List<editor_object> changes = new List<editor_object>();
            changes.Add(change_model);
            Network.Client.save_editor_objects(changes, (MethodInfo mi, object client) =>
            {
                try
                {
                    // The reply value is read only so that a building_exception can surface and
                    // reach the shared handler; other exceptions are not caught here.
                    RpcResult.getResult<int>(mi, client);
                }
                catch (building_exception e)
                {
                    BuildingExceptionHandle.HandleException(e);
                }
            });
        }

        public override void ExchangePosition(editor_object left, editor_object right)
        {
            // Cells are swapped only when both objects are known, and each object keeps its
            // direction. The request is sent either way.
            if (data.ContainsKey(left.Instance_id) && data.ContainsKey(right.Instance_id))
            {
                PlayerObject l = data[left.Instance_id];
                PlayerObject r = data[right.Instance_id];
                int x = l.x;
                int y = l.y;
                l.x = r.x;
                l.y = r.y;
                r.x = x;
                r.y = y;
            }
            Network.Client.swap_editor_objects_location(left.Instance_id, right.Instance_id, (MethodInfo mi, object client) =>
            {
                RpcResult.getResult<int>(mi, client);
            });
        }
    }
}
