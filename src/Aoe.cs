/*
 * Holds the list of units an area attack is expected to hit and converts it to and from LitJson.
 * Each entry carries a unit ID, a target index, a damage value and a float value. AoeData owns the
 * list and hands per-entry work to Aoeitem, whose Serialize and Deserialize share the short keys
 * i, h, n and p, so the two methods must change together.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class AoeData
{
    /// <summary>
    /// Stays null until the first Add or a non-empty Deserialize, so anything reading lstAoeitems
    /// must handle null.
    /// </summary>
    protected  List<Aoeitem> _lstAoeitems;

    public AoeData()
    { 
    }

    public AoeData(JsonData data)
    {
        Deserialize(data);
    }

    public void Add(int  unitID, int idx, int hurtVal, float nqVal)
    {
        if (null == _lstAoeitems)
        {
            _lstAoeitems = new List<Aoeitem>();
        }
        _lstAoeitems.Add(new Aoeitem(unitID, idx, hurtVal, nqVal));
    }

    public List<Aoeitem> lstAoeitems
    {
        get { return _lstAoeitems; }
    }
      
    /// <summary>
    /// Returns null rather than an empty array when there are no items, so an empty AoeData
    /// serializes to nothing.
    /// </summary>
    public JsonData Serialize()
    {
        JsonData data = null;
        if (null != _lstAoeitems && _lstAoeitems.Count > 0)
        {
            data = new JsonData();
            data.SetJsonType(JsonType.Array); 

            for (int i = 0; i < _lstAoeitems.Count; ++i)
            {
                data.Add(_lstAoeitems[i].Serialize());
            }
        } 
        return data;
    }

    /// <summary>
    /// Appends to any items already held instead of replacing them; a null input leaves the object
    /// unchanged.
    /// </summary>
    public  void Deserialize(JsonData data)
    {
        if (null != data)
        {
            for (int i = 0; i < data.Count; ++i)
            { 
                if (null == _lstAoeitems)
                {
                    _lstAoeitems = new List<Aoeitem>();
                }
                _lstAoeitems.Add(new Aoeitem(data[i]));
            } 
        }
    }
 
    //获取aoe预计影响单位ID，UnitID --List<int>
    public List<int> GetActiveUnits()
    {
        List<int> lst = new List<int>();
        if (null!= _lstAoeitems && _lstAoeitems.Count > 0)
        {
            for (int i = 0; i < _lstAoeitems.Count; ++i)
            { 
                Aoeitem item = _lstAoeitems[i];
                // Entries whose unit ID is zero or below are skipped, so the result can be shorter
                // than the item list; the returned list is never null.
                if (item.unitID >0)
                {
                    lst.Add(item.unitID);
                }               
            }
        }
        return lst;
    }
}


/// <summary>
/// aoe项
/// </summary>
public class Aoeitem
{ 
    protected int _unitID;
    protected int _idxPos;
    protected int _hurtVal;
    protected float _nuqiVal; 

    public Aoeitem(int unitID, int idx, int hurtVal, float nqVal)
    { 
        _idxPos = idx;
        _unitID = unitID;
        _hurtVal = hurtVal;
        _nuqiVal = nqVal;
    }

    public Aoeitem(JsonData data)
    {
        Deserialize(data);
    }

    //目标点UnitID
    public int unitID
    {
        get { return _unitID; }
    }

    //目标点ID
    public int idxPos
    {
        get { return _idxPos; }
    }

    public int hurtVal
    {
        get { return _hurtVal; }
    }

    public float nuqiVal
    {
        get { return _nuqiVal; }
    }

    public JsonData Serialize()
    {
        JsonData data = new JsonData();
        data["i"] = _unitID;
        data["h"] = _hurtVal;
        data["n"] = _nuqiVal;
        data["p"] = _idxPos;
        return data;
    }

    /// <summary>
    /// Each value is read through its string form and parsed with int.Parse or float.Parse, which
    /// throw on text that is not a number.
    /// </summary>
    public void Deserialize(JsonData data)
    {
        _unitID  = int.Parse(data["i"].ToString());
        _hurtVal = int.Parse(data["h"].ToString());
        _nuqiVal = float.Parse(data["n"].ToString());
        _idxPos  = int.Parse(data["p"].ToString());
    }
}
