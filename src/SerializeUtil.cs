/*
 * Static helpers that convert between LitJson data and lists of ints, floats, Vector3 values and
 * AtomAttack entries, plus single Vector3 points. The writers return null for a null or empty list
 * rather than an empty array. ToList, ToListF and ToListErectAtomAttacks return an empty list for
 * null input, ToListVector3 returns null for null or empty input, and ToVector3 returns
 * Vector3.zero.
 */
using System.Collections.Generic;
using LitJson;

using UnityEngine;
public class SerializeUtil
{
    public SerializeUtil()
    { 
    }

    private class V3
    {
        public int x;
        public int y;
        public int z;
        public V3(float x, float y, float z)
        {
            this.x = (int)x;
            this.y = (int)y;
            this.z = (int)z;
        }
    }

    public static JsonData ListToJsonData(List<int> lstItems )
    {
        JsonData data = null;
        // Empty input gives null, not an empty array, so readers must accept a missing value.
        if (lstItems != null && lstItems.Count > 0)
        {
            data = new JsonData();
            for (int i = 0; i < lstItems.Count; i++)
            {
                data.Add(lstItems[i]);
            }
        }
        return data;
    }

    public static JsonData ListFToJsonData(List<float> lstItems)
    {
        JsonData data = null;
        if (lstItems != null && lstItems.Count > 0)
        {
            data = new JsonData();
            for (int i = 0; i < lstItems.Count; i++)
            {
                // Each float is widened to double, because LitJson's JsonData wraps doubles but
                // not floats.
                data.Add((double)lstItems[i]);
            }
        }
        return data;
    }

    public static JsonData ListToJsonData(List<Vector3> lstDirs)
    {
        JsonData data = null;
        if (lstDirs != null && lstDirs.Count > 0)
        {
            data = new JsonData();
            for (int i = 0; i < lstDirs.Count; i++)
            {
                Vector3 v3 = lstDirs[i];
                data.Add(V3ToJsonData(v3));
            }
        }
        return data;
    }

    public static JsonData ListtAtomAttacksToJsonData(List<AtomAttack> lstAtomTarget)
    {
        JsonData data = null;
        if (lstAtomTarget != null && lstAtomTarget.Count > 0)
        {
            data = new JsonData();
            for (int i = 0; i < lstAtomTarget.Count; i++)
            {
                AtomAttack aa = lstAtomTarget[i];
                data.Add(aa.ToJsonData());
            }
        }
        return data;
    }

    public static JsonData V3ToJsonData(Vector3 v3)
    {
        JsonData data = new JsonData();
        data["x"] = v3.x;
        data["y"] = v3.y;
        data["z"] = v3.z;
        return data;
    }

    public static List<int> ToList(JsonData data)
    {
        List<int> lstDirs = new List<int>();
        if (data != null)
        {
            for (int i = 0; i < data.Count; i++)
            {
                // Each element is parsed through its text form, so a value outside the int range
                // throws; for example, [3, 7] gives a list of 3 and 7.
                lstDirs.Add(int.Parse(data[i].ToString()));
            }
        }
        return lstDirs;
    }

        public static List<float> ToListF(JsonData data)
    {
        List<float> lstDirs = new List<float>();
        if (data != null)
        {
            for (int i = 0; i < data.Count; i++)
            {
                lstDirs.Add(float.Parse(data[i].ToString()));
            }
        }
        return lstDirs;
    }

    public static Vector3 ToVector3(JsonData data)
    {
        if (data != null)
        {
            
            // The components are read under the same keys V3ToJsonData writes, through their text
            // and float.Parse.
            float x = float.Parse(data["x"].ToString());
            float y = float.Parse(data["y"].ToString());
            float z = float.Parse(data["z"].ToString());
            return new Vector3(x,y,z);
        }
        return Vector3.zero;
    }

    public static List<Vector3> ToListVector3(JsonData data)
    {
        List<Vector3> lstDirs = null;
        if (data != null)
        {
            for (int i = 0; i < data.Count; i++)
            {
                // The list is created only once an element exists, so an empty array also yields
                // null.
                if (lstDirs == null)
                {
                    lstDirs = new List<Vector3>();
                }
                lstDirs.Add(ToVector3(data[i]));
            }
        }
        return lstDirs;
    }

    public static List<AtomAttack> ToListErectAtomAttacks(JsonData data)
    {
        List<AtomAttack> lstTargets = new List<AtomAttack>();
        if (data != null)
        {
            for (int i = 0; i < data.Count; i++)
            {
                // The AtomAttack constructor parses each entry from its JSON.
                lstTargets.Add(new AtomAttack(data[i]));
            }
        }
        return lstTargets;
    }

}
