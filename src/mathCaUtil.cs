/*
 * Geometry helpers for placing units: spreading points on a small circle around a base position,
 * measuring a direction's angle from forward, and lifting a hex cell index onto the ground plane.
 */
using UnityEngine;
using System.Collections.Generic;
using HoneyComb;

public class MathCaUtil
{
    public static float mhNodeRadius = 0.8660254f;

    //(圆心位置,出兵人数)得到以点(x0,y0)为原点，生成指定数目的均匀分布的点

    public static List<Vector3> getLineupPositions(Vector3 basePos, int iCount)
    {
        List<Vector3> v = new List<Vector3>();
        // A count of zero, or any negative count (the loop then runs zero times), gives an empty
        // list. A count of one gives just the base position.
        if (iCount == 0)
        {
            return v;
        }

        if (iCount == 1)
        {
            v.Add(basePos);
        }
        else
        {
            float angle = 360f / iCount;
            float gap = mhNodeRadius * 0.3f;
            Vector3 temp = Vector3.zero;
            temp.Set(basePos.x, basePos.y, basePos.z);

            for (int i = 0; i < iCount; i++)
            {
                // Points lie on a circle of radius mhNodeRadius * 0.3 in the XZ plane, stepping
                // 360/iCount degrees about Y from forward. With four points they fall forward,
                // right, back and left of the base.
                Vector3 v1 = (Quaternion.Euler(0, i * angle, 0) * (Vector3.forward)) * gap;
                Vector3 te = temp + v1;
                v.Add(te);
            }
        }

        return v;
    }


    //得到vectorAim与forward(0,0,1)的夹角
    public static float AngleBetweenForward2Vector(Vector3 vectorAim)
    {
        vectorAim.y = 0;
        float angle = 0f;
        // Height is dropped first. For example, (1,0,0) gives 90 + 90 = 180, and (0,0,-1) gives
        // 360 - 180 + 90 = 270; an x of exactly 0 takes the second branch.
        if (vectorAim.x > 0)//第1，2象限
        {
            angle = Vector3.Angle(Vector3.forward, vectorAim) + 90f;
        }
        else //第3，4象限
        {
            angle = 360 - Vector3.Angle(Vector3.forward, vectorAim) + 90f;
        }

        return angle;
    }

	public static Vector3 ToVector3(int idx ,float y = 0.01f)
	{
	 	Vector2 pos = WorldCoordUtil.IdToWorld(idx);
		// Map x becomes world x and map y becomes world z, placed at height y.
		return new Vector3 (pos.x, y, pos.y);
	} 

}
