/*
 * Holds two small data carriers: a wrapper around a Vector2 point, and a record of four integers
 * that writes itself to LitJson under the keys "o", "t", "s" and "p" and reads itself back from
 * the same keys.
 */
using UnityEngine;

public class PathNode
{
    public Vector2 value = Vector2.zero;

    public PathNode(Vector2 vec2)
    {
        value = vec2;
    }

    public PathNode(float x, float y)
    {
        value.x = x;
        value.y = y;
    }
}

public class BTriData
{
	public int mObjID;
	public int mType;
	public int mStype;
	/// <summary>
	/// Stays -1 after the parameterless constructor until Deserilize or a caller sets it.
	/// </summary>
	public int mIdx = -1;

    public BTriData()
    {
    }
	public BTriData(int objID, int idx, int t,int st)
    {
        mObjID = objID;
        mIdx = idx;
		mType= t;
		mStype = st;
    }

    public BTriData(LitJson.JsonData data)
    {
        Deserilize(data);
    }

    public virtual LitJson.JsonData Serialize()
    {
        LitJson.JsonData data = new LitJson.JsonData();
        // Each int is widened to long on write, and Deserilize reads each one back through its
        // text with int.Parse.
        data["o"] = (long)mObjID;
        data["t"] = (long)mType;
        data["s"] = (long)mStype;
        data["p"] = (long)mIdx;
        return data;
    }

    public virtual void Deserilize(LitJson.JsonData data)
    {
        mObjID = int.Parse(data["o"].ToString());
        mType = int.Parse(data["t"].ToString());
        mStype = int.Parse(data["s"].ToString());
        mIdx = int.Parse(data["p"].ToString());
    }
}
