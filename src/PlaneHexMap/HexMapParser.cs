using System.Collections.Generic;
using HoneyComb;
using UnityEngine;

namespace PlaneHexMap
{
    /// <summary>
    /// Reads the battle's map into the world: the template of the island (its hexes, terrain
    /// pieces, buildings, traps, forces and birth places) and, in PvP, the defender's own objects
    /// and forces on top. The work is done by the constructor.
    /// </summary>
    public class HexMapParser
    {
        protected WorldBattle mWorld;

        public HexMapParser(WorldBattle world)
        {
            mWorld = world;
            mWorld.armys.Clear();
            mWorld.armytemps.Clear();
            mWorld.armySuporttemps.Clear();
            mWorld.powerKegs.Clear();
            mWorld.chests.Clear();
            mWorld.spawns.Clear();
            mWorld.buildings.Clear();

            Construction.TemplateTerrain template = GetTemplate();
            mWorld.cameraPos = template.camera_pos;
            mWorld.cameraEuler = template.camera_euler;
            World.GetInstance().CreateGraph(template.grids, template.def_id);
            foreach (HexNode node in World.GetInstance().hexes.Values)
            {
                node.terrainObjectCreateByTemp = true;
            }

            foreach (Construction.TemplateObject o in template.data)
            {
                AddObject(o.o_id, 0, new Vector2i(o.x, o.y), o.dir, true);
            }
            foreach (Construction.ForceObject f in template.force)
            {
                AddForce(f.o_id, f.n_id, new Vector2i(f.x, f.y), f.dir, 0);
            }
            foreach (Construction.SupportObject s in template.support)
            {
                mWorld.armySuporttemps[new Vector2i(s.x, s.y).ToVector3i()] = s;
            }
            foreach (Vector2i pos in template.birth_place)
            {
                mWorld.spawns[pos.ToVector3i()] = new WorldSpawn(0, 0);
            }

            pvp_battle_data pvp = mWorld.battleData.pvp_objs;
            if (mWorld.IsBattlePvp() && pvp != null)
            {
                if (pvp.Defender_editor_objects != null && pvp.Defender_editor_objects.Objects != null)
                {
                    foreach (editor_object e in pvp.Defender_editor_objects.Objects)
                    {
                        AddObject(e.Object_id, e.Instance_id, new Vector2i(e.Grid_x, e.Grid_y), e.Direction, false);
                    }
                }
                if (pvp.Defender_forces != null && pvp.Defender_forces.Own_forces != null)
                {
                    foreach (force f in pvp.Defender_forces.Own_forces)
                    {
                        AddForce(f.Army_object_id, f.Anger_id, new Vector2i(f.Grid_x, f.Grid_y), 0, f.Ext_id);
                    }
                }
            }
        }

        /// <summary>
        /// The simulator brings its template; PvP uses the shared battlefield; a resource island
        /// and a PvE level read the map of their level.
        /// </summary>
        protected Construction.TemplateTerrain GetTemplate()
        {
            BattleSimulatorData simulator = mWorld.battleData as BattleSimulatorData;
            if (mWorld.battleType == WorldBattle.WorldType.Simulator && simulator != null)
            {
                return simulator.data;
            }
            if (mWorld.IsBattlePvp())
            {
                return Construction.TemplateTerrain.PvPTemplate();
            }
            island_data island = mWorld.battleData.island.data;
            if (mWorld.IsBattleRP())
            {
                int mapID = World_Map_Level.GetMapID(ResPoint.GetLevelID(island.Ext_id).ToString());
                return Construction.TemplateTerrain.ReadJson(new GameConfigs.ResIslandConfigReader().GetConfigText(mapID.ToString()));
            }
            int levelMapID = World_Map_Level.GetMapID(island.Level_player_id.ToString());
            return Construction.TemplateTerrain.ReadJson(new GameConfigs.PVEConfigReader().GetConfigText(levelMapID.ToString()));
        }

        /// <summary>
        /// A terrain piece retiles its hex; a building stands on it, unless the building is a trap
        /// (a powder keg or a chest); an army waits there to be created.
        /// </summary>
        protected void AddObject(int objID, int instanceID, Vector2i grid, int dir, bool byTemplate)
        {
            Vector3i pos = grid.ToVector3i();
            HexNode node;
            if (!World.GetInstance().hexes.TryGetValue(pos, out node))
            {
                return;
            }
            int templateID = ObjectUtil.ObjectId2TemplateId(objID);
            switch (ObjectUtil.ObejctId2Type(objID))
            {
                case editor_object_type.TERRAIN:
                    node.terrainObjectID = objID;
                    node.setTerrainType(TerrainUtil.GetTerrainType(templateID));
                    node.rotateY = dir * 60f;
                    node.terrainObjectCreateByTemp = byTemplate;
                    break;
                case editor_object_type.BUILDING:
                    if (!ObjectUtil.IsTrap(objID))
                    {
                        mWorld.buildings[pos] = new WorldBuilding(instanceID, templateID, dir);
                    }
                    // A template's traps have no instance id; their hex's index keeps one battle object each.
                    else if ((TrapType)Trap_Template.GetTrapType(ObjectUtil.Object2TrapTempID(objID)) == TrapType.Chest)
                    {
                        mWorld.chests[pos] = new WorldChest(byTemplate ? node.Index() : instanceID, objID, dir);
                    }
                    else
                    {
                        mWorld.powerKegs[pos] = new WorldPowerKeg(byTemplate ? node.Index() : instanceID, objID, dir);
                    }
                    break;
                case editor_object_type.ARMY:
                    AddForce(objID, 0, grid, dir, instanceID);
                    break;
            }
        }

        protected void AddForce(int objID, int nuqiID, Vector2i grid, int dir, int instanceID)
        {
            ForceInsObject force = new ForceInsObject(objID, nuqiID, grid, instanceID);
            force.dir = dir;
            mWorld.armytemps[grid.ToVector3i()] = force;
        }
    }
}
