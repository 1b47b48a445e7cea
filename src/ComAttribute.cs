/*
 * Common attribute set of a battle object. It holds object, template, client and server IDs, side
 * and building flags, a name, life values, hex position indices, facing and an SEState. Every
 * property is a plain get/set pair with no validation. Clone builds a new ComAttribute and copies
 * the values across, so the copy can change without touching the source.
 */
using UnityEngine;

public class ComAttribute : ObjAttribute
{
    protected int _objID;

    protected int _tempID;

    protected int _clientID;

    /// <summary>
    /// BattleResult leaves out succor units whose serverID is 0.
    /// </summary>
    protected int _serverID;

    protected int _level;

    protected bool _initVisible;
    protected string _szName = string.Empty;
    /// <summary>
    /// BattleResult records AI units for the defender and all others for the attacker.
    /// </summary>
    protected bool _isAI;

    protected bool _isStaticBuilding;

    protected bool _isBuiling;

    protected int _lifeVal;

    protected int _maxLifeVal;

    protected int _limitLifeVal;

    /// <summary>
    /// Cell the object occupies now. BattleResult deduplicates its force records by originalPosIdx
    /// instead of this value.
    /// </summary>
    protected int _curPosIdx;
    protected int _originalPosIdx;

    protected int _lastPosIdx;

    protected int _direction;

    protected SEState _state;

    public ComAttribute() 
    {
    }

    public bool isAI
    {
        get { return _isAI; }
        set { _isAI = value; }
    }

    public bool isStaticBuilding
    {
        get { return _isStaticBuilding; }
        set { _isStaticBuilding = value; }
    }

    public bool isBuiling
    {
        get { return _isBuiling; }
        set { _isBuiling = value; }
    }

    public int level
    {
        get { return _level; }
        set { _level = value; }
    }

    public string szName
    {
        get { return _szName; }
        set { _szName = value; }
    }

    public int objID
    {
        get { return _objID; }
        set { _objID = value; }
    }

    public int tempID
    {
        get{ return _tempID;}
        set{ _tempID=value;}
    }

    public int clientID
    {
        get { return _clientID; }
        set { _clientID = value; }
    }

    public int serverID
    {
        get { return _serverID; }
        set { _serverID = value; }
    }

    public int curPosIdx
    {
        get { return _curPosIdx; }
        set { _curPosIdx = value; }
    }

    public int originalPosIdx
    {
        get { return _originalPosIdx; }
        set { _originalPosIdx = value; }
    }

    public int lastPosIdx
    {
        get { return _lastPosIdx; }
        set { _lastPosIdx = value; }
    }

    public int lifeValue
    {
        get { return _lifeVal; }
        set { _lifeVal = value; }
    }

    public int limitLifeValue
    {
        get { return _limitLifeVal; }
        set { _limitLifeVal = value; }
    }

    public int maxLifeValue
    {
        get { return _maxLifeVal; }
        set { _maxLifeVal = value; }
    }

    public int direction
    {
        get { return _direction; }
        set { _direction = value; }
    }

    public SEState state
    {
        get { return _state; }
        set { _state = value; }
    }

    public bool initVisible
    {
        get { return _initVisible; }
        set { _initVisible = value; }
    }
    /// <summary>
    /// Copies the values into a new instance. Strings are immutable, so the shared szName cannot
    /// carry a change from one copy to the other.
    /// </summary>
    public override ObjAttribute Clone()
    {
        ComAttribute res = new ComAttribute();
        res.objID = objID;
        res.tempID = tempID;
        res.clientID = clientID;
        res.serverID = serverID;
        res.level = level;
        res.isAI = isAI;
        res.isStaticBuilding = isStaticBuilding;
        res.szName = szName;
        res.curPosIdx = curPosIdx;
        res.originalPosIdx = originalPosIdx;
        res.lastPosIdx = lastPosIdx;
        res.lifeValue = lifeValue;
        res.limitLifeValue = limitLifeValue;
        res.maxLifeValue = limitLifeValue;  //有可能发生变化
        res._isBuiling = isBuiling;
        res.direction = direction;
        res.state = state;
        res.initVisible = initVisible;
        return res;
    }

    /// <summary>
    /// True only for SES_Normal; every other state counts as not normal.
    /// </summary>
    public bool IsStateNormal()
    {
        return state == SEState.SES_Normal;
    }
}
