/*
 * Computes the action cost of moving along one hex edge for the unit and source cell stored in
 * DataAssits. Search checks the edge and both of its ends, and AlgorithmsActionCost picks the cost
 * by a fixed order of rules. SearchEdge then clamps the result to what is left of the limit. A
 * return of 0 marks an impassable step.
 */
using UnityEngine;
using HoneyComb;

namespace PlaneHexMap {
    public class HexMapAlgorithms {

        public static float SearchEdge(ref GraphEdge edge, ref GraphSparse sparse, float limit, float cur) {
            float f = HexMapAlgorithms.Search(ref edge, ref sparse, limit, cur);
            if (f == 0) {
                return 0;
            }
            // Example: with limit 6, cur 4 and a step cost of 3, this returns 2, using up exactly
            // what is left.
            if (cur + f > limit) {
                return limit - cur;
            }
            return f;
        }

        public static float Search(ref GraphEdge edge, ref GraphSparse sparse, float limit, float cur) {

            HexNode nodeFrom = sparse.GetNode(edge.From()) as HexNode;
            HexNode nodeTo = sparse.GetNode(edge.To()) as HexNode;
            HexNode nodeSource = sparse.GetNode(DataAssits.mSource) as HexNode;
            HexEdge pEdge = edge as HexEdge;
            if (nodeFrom == null || nodeTo == null || pEdge == null) {
                return 0;
            }
            return HexMapAlgorithms.AlgorithmsActionCost(nodeFrom, nodeTo, nodeSource, DataAssits.mUnitID, limit, cur);
        }

        /// <summary>
        /// Rules in order: an obstacle costs 0, and a step between two cells next to the same enemy
        /// costs everything left. A scout at the source cell pays 1 per step, except that a non-AI
        /// scout entering a power-keg cell pays everything left. A cell with a building whose unit
        /// still stands costs the defender or attacker rate, depending on whether that unit is on
        /// sUnitID's side. Any other cell costs the terrain's move cost.
        /// </summary>
        public static float AlgorithmsActionCost(HexNode hnFrom, HexNode hnTo, HexNode hnSource, int sUnitID, float limit, float cur) {
            if (isObstacle(hnTo.terrainType())) {
                return 0;
            }
            if (DataAssits.isInSameControlRegion(hnFrom, hnTo))
            {
                return limit - cur;
            }
            ArmyUnit attacker = HubDataUtil.Get_ArmyUnit(WorldArmyUtil.GetArmyID(hnSource));
            //侦查机单独处理
            if (attacker != null)
            {
                if (attacker.GetAttribute<FightAttribute>().isScoutUnit)
                {
                    if (!attacker.GetAttribute<ComAttribute>().isAI)
                    {
                        if (WorldPowerKegUtil.HasPowerKeg(hnTo))
                        {
                            return limit - cur;
                        }
                    }
                    return 1;
                }
            }
            ArmyUnit defender = HubDataUtil.Get_ArmyUnit(sUnitID);
            if (defender != null) {
                WorldBuilding building = WorldBuildingUtil.GetBuilding(hnTo);
                if (building != null)
                {
                    //城池
                    ArmyUnit defencer = HubDataUtil.Get_BuildingUnit2(building.ClientID);
                    if (defencer != null && !defencer.IsDestroied())
                    {
                        if (defencer.GetAttribute<ComAttribute>().isAI == defender.GetAttribute<ComAttribute>().isAI)
                        {
                            return (float)CaculatorConf.terrainAttrWithBuildDefencer.moveCost;
                        }
                        else
                        {
                            return (float)CaculatorConf.terrainAttrWithBuildAttacker.moveCost;
                        }
                    }
                }
            }
            return HexMapAlgorithms.getTerrainCost(hnTo.terrainType());
        }

        public static float getTerrainCost(terrain_type tType) {
            return Terrain_Template.GetMoveCost((int)tType);
        }

        /// <summary>
        /// The cost is truncated to int, so a move cost of 0.5 also counts as an obstacle.
        /// </summary>
        public static bool isObstacle(terrain_type tType) {
            return (int)getTerrainCost(tType) == 0;
        }
    }
}
