/*
 * Hex-direction helpers for ballista attacks: a yaw is snapped to the centre of one of six
 * 60-degree sectors, the sector maps to a NodeEdgeDir, and that enum's integer indexes
 * HexNeighbors.neighbours to step cell by cell along a straight line. GetAttackRange and
 * IsContainInBallistaShootingRange walk all six lines from an origin;
 * GetBallista2AttackableTargetIdx walks one line and keeps -1 for off-map cells so positions stay
 * aligned, and the two Filter methods then trim unusable entries from the end. GetEulerByDir turns
 * a direction vector into a 0–360 yaw that GetEdgeDir can read.
 */
using UnityEngine;
using System.Collections.Generic;
using HoneyComb;
using PlaneHexMap;

public class BallistaCalUtil
{
    /// <summary>
    /// 修正六边形角度指向
    /// </summary>
    /// <returns>The euler.</returns>
    /// <param name="toDirection">To direction.</param>
    /// <param name="lockAngle">Lock angle.</param>
    public static Vector3 AmendEuler(Vector3 toDirection,ref int lockAngle)
    {
        // eulerAngles reports y in [0, 360), so modula ends up between 0 and 5.
        Vector3 v3 = Quaternion.FromToRotation(Vector3.forward, toDirection).eulerAngles;
        int modula = (int)(v3.y / 60);
        // Snaps to the sector centre: y 75 gives modula 1 and lockAngle 90, y 359 gives 330; the
        // snapped value also goes back to the caller through lockAngle.
        lockAngle = (int)(60 * modula + 30);
        return new Vector3(v3.x, lockAngle, v3.z);
    }

    /// <summary>
    /// 修正六边形角度指向
    /// </summary>
    /// <returns>The euler.</returns>
    /// <param name="toDirection">To direction.</param>
    public static Vector3 AmendEuler(Vector3 toDirection)
    {
        Vector3 v3 = Quaternion.FromToRotation(Vector3.forward, toDirection).eulerAngles;
        int modula = (int)(v3.y / 60);
        // Same snap without handing the angle back, e.g. y 10 becomes 30.
        float lockAngle = 60 * modula + 30;
        return new Vector3(v3.x, lockAngle , v3.z);
    }

    public static NodeEdgeDir GetEdgeDir(float angle)
    {
        //判断那个边
        int sector = (int)((angle - 30) / 60);   
        // The cast truncates toward zero, so 30 to 89 give sector 0 and 330 gives 5; angles below
        // 30 also give 0 (Left) because the small negative quotient truncates to 0. Snapped angles
        // from AmendEuler always land exactly on sectors 0 to 5.
        switch (sector)
        {
            case 0:
                return NodeEdgeDir.Left;
            case 1:
                return NodeEdgeDir.UpLeft;
            case 2:
                return NodeEdgeDir.RightUp;
            case 3:
                return NodeEdgeDir.Right;
            case 4:
                return NodeEdgeDir.DownRight;
            case 5:
                return NodeEdgeDir.LeftDown;
        }
        // Angles outside the six cases, such as 390 or -40, give Count.
        return NodeEdgeDir.Count;
    }

    /// <summary>
    /// Gets the ballista attackable range.
    /// </summary>
    /// <returns>The ballista attackable range.</returns>
    /// <param name="orgIdx">起点</param>
    /// <param name="min">攻击范围小</param>
    /// <param name="max">攻击范围大</param>
    public static List<int> GetAttackRange(int orgIdx, int min, int max)
    {
        List<int> lst = new List<int>();
        HexNode node = WorldUtil.GetHexNode(orgIdx);
        if (node != null)
        {
            // Six rays with yaw 30 + 60i, so GetEdgeDir maps ray i to sector i.
            for (int i = 0; i <= 5; i++)
            {
                //世界二级格子
                Vector3i p = new Vector3i();
                p = node.position;
                //方向
                Vector3 euler = new Vector3(0, 30 + 60 * i, 0);
                // One step per value from min to max inclusive; when min is greater than max no
                // cell is visited.
                for (int k = min; k <= max; k++)
                {
                    //判断那个边
                    int sector = (int)GetEdgeDir(euler.y);
                    // The enum value indexes the neighbour offsets, so NodeEdgeDir's order must
                    // match HexNeighbors.neighbours. The position keeps advancing past off-map
                    // cells, so later cells on the same ray can still be added.
                    p += HexNeighbors.neighbours[sector];
                    HexNode tNode = WorldUtil.GetHexNode(p);
                    if (tNode != null)
                    {
                        lst.Add(tNode.Index());
                    }
                }
            }
        }
        return lst;
    }

    /// <summary>
    /// 攻击目标是否包含在弩车射击范围之内
    /// </summary>
    /// <returns><c>true</c>, if contain in ballista shooting range was ised, <c>false</c> otherwise.</returns>
    /// <param name="orgIdx">Org index.</param>
    /// <param name="targetIdx">Target index.</param>
    /// <param name="min">Minimum.</param>
    /// <param name="max">Max.</param>
    public static bool IsContainInBallistaShootingRange(int orgIdx,int targetIdx,int min,int max)
    {
        HexNode node = WorldUtil.GetHexNode(orgIdx);
        if (node != null)
        {
            // Same six-ray walk as GetAttackRange, returning true at the first cell whose index
            // equals targetIdx; an unknown origin returns false.
            for (int i = 0; i <= 5; i++)
            {
                //世界二级格子
                Vector3i p = new Vector3i();
                p = node.position;
                //方向
                Vector3 euler = new Vector3(0, 30 + 60 * i, 0);
                for (int j = min; j <= max; j++)
                {
                    //判断那个边
                    int sector = (int)GetEdgeDir(euler.y);
                    p += HexNeighbors.neighbours[sector];
                    HexNode tNode = WorldUtil.GetHexNode(p);
                    if (tNode != null)
                    {
                        if (tNode.Index() == targetIdx)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Gets the ballista2 attackable target range.    return -1 without target 此方法返回有序数组
    /// </summary>
    /// <returns>The ballista2 attackable target range.</returns>
    /// <param name="orgIdx">Org index.</param>
    /// <param name="euler">Euler.</param>
    /// <param name="dis">Dis.</param>
    /// <param name="max">Max.</param>
    /// <param name="min">Minimum.</param>
    public static List<int> GetBallista2AttackableTargetIdx(int orgIdx, Vector3 euler,int dis,int max,int min)
    {
        List<int> lstTargets = new List<int>();
        HexNode node = WorldUtil.GetHexNode(orgIdx);
        // An unknown origin or a distance below min gives an empty list.
        if (node != null && dis>= min)
        {
            //世界二级格子
            Vector3i p = new Vector3i();
            p = node.position;
            //判断那个边
            int sector = (int)GetEdgeDir(euler.y);
            // A step is taken only while i does not exceed dis, so the list holds min(dis, max) −
            // min + 1 entries; e.g. min 1, max 3, dis 2 gives two entries.
            for (int i = min; i <= max; i++)
            {
                //距离小于执行范围 皆为 index为最近
                if (dis >= i)
                {
                    p += HexNeighbors.neighbours[sector];
                    HexNode tNode = WorldUtil.GetHexNode(p);
                    if (tNode != null)
                    {
                        lstTargets.Add(tNode.Index());
                    }
                    else
                    {
                        // An off-map cell is recorded as -1 so each list position still matches
                        // its step along the ray.
                        lstTargets.Add(-1);
                    }
                }
            }
        }
        return lstTargets;
    }

    /// <summary>
    /// 过滤-1
    /// </summary>
    /// <returns>The ballista2 attackable target idx.</returns>
    /// <param name="lstTargets">Lst targets.</param>
    public static List<int> FilterBallista2AttackableTargetIdx(List<int> lstTargets)
    {
        List<int> lstSectorTargets = new List<int>();
        if (lstTargets!=null && lstTargets.Count>0)
        {
            // The input list itself is trimmed, not a copy, so the caller's list changes too; a
            // null or empty input returns a new empty list.
            lstSectorTargets = lstTargets;
            //反向遍历
            for (int i = lstSectorTargets.Count-1; i >=0; i--)
            {
                // Only trailing -1 entries are removed, walking back from the end; e.g.
                // [5,-1,7,-1,-1] becomes [5,-1,7].
                if (lstSectorTargets[i] == -1)
                {
                    lstSectorTargets.RemoveAt(i);
                }
                else
                {
                    break;
                }
            }
        }

        return lstSectorTargets;
    }

    /// <summary>
    /// 过滤-1及空格子
    /// </summary>
    /// <returns>The ballista2 attackable target idx.</returns>
    /// <param name="lstTargets">Lst targets.</param>
    public static List<int> FilterMoreBallista2AttackableTargetIdx(List<int> lstTargets)
    {
        List<int> lstSectorTargets = new List<int>();
        if (lstTargets != null && lstTargets.Count > 0)
        {
            lstSectorTargets = lstTargets;
            //反向遍历
            for (int i = lstSectorTargets.Count - 1; i >= 0; i--)
            {

                if (lstSectorTargets[i] == -1)
                {
                    lstSectorTargets.RemoveAt(i);
                }
                else
                {
                    HexNode tNode = WorldUtil.GetHexNode(lstSectorTargets[i]);
                    // Trailing cells are also dropped when they are off the map or hold neither a
                    // building nor an army; the walk stops at the last occupied cell, so empty
                    // cells and -1 entries before it remain.
                    if (tNode == null || (!WorldBuildingUtil.HasBuilding(tNode) && !WorldArmyUtil.HasArmy(tNode)))
                    {
                        lstSectorTargets.RemoveAt(i);
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        return lstSectorTargets;
    }

    /// <summary>
    /// Gets the euler by direction.
    /// </summary>
    /// <returns>The euler by direction.</returns>
    /// <param name="dir">Dir.</param>
    public static Vector3 GetEulerByDir(Vector3 dir)
    {
        //向量之间夹角必须正项量  
        float angle = Vector3.Angle(Vector3.forward, dir);
        //只能判断x轴左右方向
        if (dir.x<0)
        {
            //左
            angle = 360 - angle;
        }
        else if (dir.x == 0)
        {
            // Vector3.Angle is unsigned (0 to 180), so a negative x is mirrored to 360 − angle; on
            // the z axis the angle is forced to 0 facing forward and 180 otherwise, which includes
            // the zero vector.
            if (dir.z > 0)
            {
                angle = 0;
            }
            else
            {
                angle = 180;
            }
        }
        // Only yaw is set; e.g. (-1,0,0) gives 90 mirrored to 270, and (1,0,1) gives 45.
        return new Vector3(0, angle, 0);
    }

}
