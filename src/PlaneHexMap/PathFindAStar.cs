/*
 * Computes an A* edge value between two hex nodes. It returns 0 for certain edges into nodes that
 * hold an army, judged by the static search state in PathFindAStarAssists and DataAssits.
 * Otherwise it adjusts the running value cur against mLimit and mCur and passes it to
 * HexMapAlgorithms.SearchEdge.
 */
using UnityEngine;

using PlaneHexMap;
using HoneyComb;

namespace PlaneHexMap
{
    public class PathFindAStar
    {
        public static float Search(ref GraphEdge edge, ref GraphSparse sparse, float cur)
        {
            HexNode f_new = sparse.GetNode(edge.From()) as HexNode;
            HexNode t_new = sparse.GetNode(edge.To()) as HexNode;

            // Into the target node, 0 is returned only when both ends hold an army and the start
            // node is not the search source.
            if (t_new.Index() == PathFindAStarAssists.mTarget)
            {
                if (WorldArmyUtil.GetArmyID(t_new) != 0 && f_new.Index() != DataAssits.mSource && WorldArmyUtil.GetArmyID(f_new) != 0)
                    return 0;
            }
            else
            {
                int arm = WorldArmyUtil.GetArmyID(t_new);
                if (arm != 0)
                {
                    ArmyUnit unit = HubDataUtil.Get_ArmyUnit(DataAssits.mUnitID);
                    ArmyUnit army = HubDataUtil.Get_ArmyUnit(arm);
                    // A differing AI flag, or an army without team pass-through, yields 0.
                    if (unit.GetAttribute<ComAttribute>().isAI != army.GetAttribute<ComAttribute>().isAI)
                        return 0;
                    if (!army.GetAttribute<FightAttribute>().isTeamPassThrough)
                        return 0;

                    if (PathFindAStarAssists.testObstacle != -1 && t_new.Index() == PathFindAStarAssists.testObstacle)
                        return 0;
                }
            }

            // Below mCur, cur is raised by mLimit minus mCur; otherwise it is reduced modulo
            // mLimit. For example, with mLimit 10 and cur 23, count is 2 and cur becomes 3.
            if (cur < PathFindAStarAssists.mCur)
            {
                cur += (PathFindAStarAssists.mLimit - PathFindAStarAssists.mCur);
            }
            else
            {
                int count = Mathf.FloorToInt(cur / PathFindAStarAssists.mLimit);
                cur -= PathFindAStarAssists.mLimit * count;
            }

            return HexMapAlgorithms.SearchEdge(ref edge, ref sparse, PathFindAStarAssists.mLimit, cur);
        }
    }
}
