using UnityEngine;

using PlaneHexMap;
using HoneyComb;

namespace PlaneHexMap
{
    /// <summary>
    /// Edge cost of the reach search (Graph_SearchDijskra): the path cost runs on over rounds, so
    /// each step is priced within its own round.
    /// </summary>
    public class PathFindDijskra
    {
        /// <summary>
        /// A return of 0 marks the step as blocked.
        /// </summary>
        public static float Search(ref GraphEdge edge, ref GraphSparse sparse, float cur)
        {
            HexNode t_new = sparse.GetNode(edge.To()) as HexNode;

            // An enemy's hex ends a path (the attack aimed at it, as the A* target): it is reached,
            // never passed through.
            if (edge.From() != DataAssits.mSource && IsEnemy(sparse.GetNode(edge.From()) as HexNode))
                return 0;
            int arm = WorldArmyUtil.GetArmyID(t_new);
            if (arm != 0 && !IsEnemy(t_new))
            {
                ArmyUnit army = HubDataUtil.Get_ArmyUnit(arm);
                // Own units block when they cannot be passed through.
                if (HubDataUtil.Get_ArmyUnit(DataAssits.mUnitID) == null || army == null)
                    return 0;
                if (!army.GetAttribute<FightAttribute>().isTeamPassThrough)
                    return 0;
            }

            // The same round arithmetic as PathFindAStar: cur becomes the action spent in the
            // round the step is taken in.
            if (cur < PathFindDijskraAssists.mCur)
            {
                cur += (PathFindDijskraAssists.mLimit - PathFindDijskraAssists.mCur);
            }
            else
            {
                int count = Mathf.FloorToInt(cur / PathFindDijskraAssists.mLimit);
                cur -= PathFindDijskraAssists.mLimit * count;
            }

            float remain;
            if (PathFindDijskraAssists.preResearch.TryGetRemain(edge.From(), edge.To(), out remain))
            {
                float step = PathFindDijskraAssists.mLimit - cur - remain;
                return step > 0 ? step : 0;
            }
            return HexMapAlgorithms.SearchEdge(ref edge, ref sparse, PathFindDijskraAssists.mLimit, cur);
        }

        static bool IsEnemy(HexNode node)
        {
            ArmyUnit unit = HubDataUtil.Get_ArmyUnit(DataAssits.mUnitID);
            ArmyUnit army = HubDataUtil.Get_ArmyUnit(WorldArmyUtil.GetArmyID(node));
            return unit != null && army != null && unit.GetAttribute<ComAttribute>().isAI != army.GetAttribute<ComAttribute>().isAI;
        }
    }
}
