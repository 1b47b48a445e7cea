/// <summary>
/// Attribute holding a building's type number and current position index; Clone returns a new
/// instance with both values copied.
/// </summary>
public class BuildingAttribute : ObjAttribute
{
    protected int _buildType = 0;
    protected int _curPosIdx = 0;

    public BuildingAttribute()
    {

    }

   public int buildType
    {
        get { return _buildType; }
        set { _buildType = value; }
    }

    public int curPosIdx
    {
        get { return _curPosIdx; }
        set { _curPosIdx = value; }
    }

    public override ObjAttribute Clone()
    {
        BuildingAttribute ret = new BuildingAttribute();
        ret.buildType = buildType;
        ret.curPosIdx = curPosIdx;
        return ret;
    }
}
