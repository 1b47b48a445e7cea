/*
 * Holds the scene models of the map being shown and builds them from two sources.
 * InitTemplateModels turns the template's fixed pieces into templated models. InitPlayerModels
 * turns a PlayerMap's objects into models keyed by instance id; both use a caller's filter on
 * object id and cell. Every model comes from CreateModel, which gets the visual from
 * ConstructionFactory and parents it under a new root carrying a ConstructionModel. Edits flow
 * back through SaveModelChange and RemoveMapData into the PlayerMap that InitPlayerModels stored,
 * so that call comes first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using HoneyComb;

namespace Construction
{
    /// <summary>
    /// Keeps the scene models of a map: the player's objects keyed by instance id, and the
    /// template's fixed objects. The player's map it was built from takes the saved changes.
    /// </summary>
    public class ConstructionManager
    {
        private static ConstructionManager instance;
        public static ConstructionManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ConstructionManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// The map template in use; its birth places refuse every object.
        /// </summary>
        public TemplateTerrain template;

        private PlayerMap player_map;
        /// <summary>
        /// One model per instance id; AddPlayerModel replaces an existing model rather than adding
        /// a second.
        /// </summary>
        private Dictionary<int, ConstructionModel> player_models = new Dictionary<int, ConstructionModel>();
        private List<ConstructionModel> template_models = new List<ConstructionModel>();
        /// <summary>
        /// Built once by ShowGrids and reused until Clear forgets it.
        /// </summary>
        private GameObject grids;
        private GameObject controll_area;

        public void InitTemplateModels(TemplateTerrain t, Func<int, Vector2i, bool> filter, bool base_terrain)
        {
            template = t;
            // Models of a previous template are destroyed before the new set is built.
            for (int i = 0; i < template_models.Count; i++)
            {
                DestroyModel(template_models[i]);
            }
            template_models.Clear();
            for (int i = 0; i < t.data.Count; i++)
            {
                // Pieces without o_id are plain ground of def_id, which the base terrain shows.
                int object_id = t.data[i].o_id != 0 ? t.data[i].o_id : t.def_id;
                Vector2i xy = new Vector2i(t.data[i].x, t.data[i].y);
                // Skips plain ground, any piece whose o_id equals def_id, and pieces the filter
                // rejects for their object id and cell.
                if (object_id == t.def_id || !filter(object_id, xy))
                {
                    continue;
                }
                // Template models carry instance id 0, so their roots are named like BUILDING0.
                ConstructionModel model = CreateModel(0, object_id, xy);
                model.IsTemplated = true;
                // dir counts sixths of a turn: dir 2 faces 120 degrees.
                model.transform.SetEulerAnglesY(60 * t.data[i].dir);
                template_models.Add(model);
            }
            if (base_terrain)
            {
                ConstructionBaseTerrainHub.Instance().InstantiateBaseTerrain(t.grids);
                ConstructionBaseTerrainHub.Instance().CreateTerrainWrap();
            }
        }

        public void InitPlayerModels(PlayerMap map, Func<int, Vector2i, bool> filter)
        {
            // Stored for SaveModelChange and RemoveMapData, which rely on this call having run.
            player_map = map;
            foreach (ConstructionModel model in player_models.Values)
            {
                DestroyModel(model);
            }
            player_models.Clear();
            foreach (PlayerObject po in map.Data.Values)
            {
                Vector2i xy = new Vector2i(po.x, po.y);
                // Objects the filter rejects stay in the map data but get no model.
                if (filter(po.object_id, xy))
                {
                    AddPlayerModel(po.instance_id, po.object_id, xy).transform.SetEulerAnglesY(60 * po.direction);
                }
            }
        }

        /// <summary>
        /// A new object in a city slot starts on the slot's initial cell.
        /// </summary>
        public ConstructionModel AddPlayerModel(int instance_id, int object_id)
        {
            GameConfigs.City city = GameConfigs.Config.Instance.Get<GameConfigs.City>(instance_id);
            // The City config row with this instance id gives the starting cell.
            return AddPlayerModel(instance_id, object_id, new Vector2i(city.init_X, city.init_Y));
        }

        public ConstructionModel AddPlayerModel(int instance_id, int object_id, Vector2i xy)
        {
            // Any older model for the same id is destroyed first, so adding it again never leaves
            // a stray scene object.
            RemovePlayerModel(instance_id);
            ConstructionModel model = CreateModel(instance_id, object_id, xy);
            player_models[instance_id] = model;
            return model;
        }

        public void RemovePlayerModel(int instance_id)
        {
            if (player_models.ContainsKey(instance_id))
            {
                DestroyModel(player_models[instance_id]);
                player_models.Remove(instance_id);
            }
        }

        public void RemoveMapData(int instance_id)
        {
            // Only the map entry is removed; the scene model goes separately through
            // RemovePlayerModel.
            if (player_map != null && player_map.Contain(instance_id))
            {
                player_map.Remove(instance_id);
            }
        }

        public ConstructionModel GetPlayerModel(int instance_id)
        {
            ConstructionModel model;
            // Returns null for an unknown id.
            player_models.TryGetValue(instance_id, out model);
            return model;
        }

        public List<ConstructionModel> GetPlayerModels()
        {
            // Returns a copy, so callers may add or remove models while walking it.
            return new List<ConstructionModel>(player_models.Values);
        }

        public ConstructionModel GetTemplateModel(int x, int y)
        {
            // Looked up by cell through ConstructionSelection, not in template_models.
            return ConstructionSelection.GetTemplateModel(new Vector2i(x, y));
        }

        public List<ConstructionModel> GetTemplateModels()
        {
            // Returns the live list: a caller's changes alter the manager's own list, and the next
            // InitTemplateModels clears it.
            return template_models;
        }

        public ConstructionModel FindCastle()
        {
            // Null when the castle has no player model on this map.
            return GetPlayerModel(BuildingManager.Instance.GetCastle().instance_id);
        }

        public void SaveModelChange(ConstructionModel model)
        {
            player_map.SaveChange(model.ToEditorObject());
        }

        /// <summary>
        /// Objects whose map changed come back from ruins, each at its own moment.
        /// </summary>
        public void RebirthModels()
        {
            foreach (ConstructionModel model in player_models.Values)
            {
                // Every player model gets the same arguments, 2 and 0.
                model.PlayRebirth(2f, 0f);
            }
        }

        /// <summary>
        /// One marker per cell of the map while an object is dragged.
        /// </summary>
        public void ShowGrids()
        {
            // Cells are read from the world hex map on first use only; later changes to the map
            // show up only after Clear.
            if (grids == null)
            {
                grids = new GameObject("grids");
                foreach (Vector3i hex in PlaneHexMap.World.GetInstance().hexes.Keys)
                {
                    GameObject cell = new GameObject("grid_" + hex.x + "_" + hex.y);
                    cell.transform.parent = grids.transform;
                    cell.transform.position = HexCoordinates.HexToWorld(hex).XZToWorld();
                }
            }
            grids.SetActive(true);
        }

        public void HideGrids()
        {
            if (grids != null)
            {
                grids.SetActive(false);
            }
        }

        /// <summary>
        /// Marks every cell where the selected object may settle.
        /// </summary>
        public void ShowAndUpdateControllArea()
        {
            ConstructionModel selected = NewMajorCity.Instance != null ? NewMajorCity.Instance.SelectedModel : null;
            // The area is rebuilt from scratch on each call, so it follows the current selection.
            if (controll_area != null)
            {
                UnityEngine.Object.Destroy(controll_area);
            }
            controll_area = new GameObject("controll_area");
            // With nothing selected, an empty root is still kept, and HideControllArea destroys
            // it.
            if (selected == null)
            {
                return;
            }
            foreach (Vector3i hex in PlaneHexMap.World.GetInstance().hexes.Keys)
            {
                Vector2i xy = hex.ToVector2i();
                // A cell is marked only when MaySettle, cast to MutexType, reports NoMutex for the
                // selected object there.
                if ((MutexType)ConstructionExclusion.MaySettle(selected.ObjectId, xy, selected, null) == MutexType.NoMutex)
                {
                    GameObject cell = new GameObject("area_" + xy.x + "_" + xy.y);
                    cell.transform.parent = controll_area.transform;
                    cell.transform.position = HexCoordinates.HexToWorld(hex).XZToWorld();
                }
            }
        }

        public void HideControllArea()
        {
            if (controll_area != null)
            {
                UnityEngine.Object.Destroy(controll_area);
                controll_area = null;
            }
        }

        /// <summary>
        /// Forgets the models of the map being left; their objects go with the scene.
        /// </summary>
        public void Clear()
        {
            // Roots are forgotten, not destroyed, so the next ShowGrids and
            // ShowAndUpdateControllArea build new ones.
            player_models.Clear();
            template_models.Clear();
            player_map = null;
            template = null;
            grids = null;
            controll_area = null;
        }

        private ConstructionModel CreateModel(int instance_id, int object_id, Vector2i xy)
        {
            // The root is named by object kind and instance id.
            GameObject root = new GameObject(ObjectUtil.ObejctId2Type(object_id).ToString() + instance_id);
            ConstructionModel model = root.AddComponent<ConstructionModel>();
            // The visual is parented before InitData receives it, and the model is placed on its
            // cell last.
            GameObject m = ConstructionFactory.Instance.InstantiatePrefab(object_id);
            ConstructionFactory.Instance.BuildInParent(root, m);
            model.InitData(object_id, instance_id, m);
            model.InitPosition(xy);
            return model;
        }

        private void DestroyModel(ConstructionModel model)
        {
            // Unity's null check also skips models that were already destroyed; Destroy takes
            // effect at the end of the frame.
            if (model != null)
            {
                UnityEngine.Object.Destroy(model.gameObject);
            }
        }
    }
}
