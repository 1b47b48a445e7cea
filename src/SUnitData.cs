/// <summary>
/// Carries the creation data for one unit. The constructor forces isAI to false in visited mode. It
/// sets type to FightFacility whenever the template's force type is Facity, and otherwise keeps the
/// given type.
/// </summary>
public class SUnitData
{
    //整体变量
    public int insID;
    public int objID;
    public int idx;
    public int angerID;
    public int direction;
    public int clientID;
    /// <summary>
    /// Stays -1 until SetCampID is called.
    /// </summary>
    public int campID = -1;
    public bool isAI;
    public SEState state;
    public BelongType type = BelongType.Unknown;
    public SUnitData(int sInsID, int objID, int idx, BelongType type, bool isAI = false, int angerID =0,int direction = 0, SEState state = SEState.SES_Normal)
    {
        this.insID = sInsID;
        this.objID = objID;
        this.idx = idx;
        this.angerID = angerID;
        this.direction = direction;
        this.isAI = (IBtInitializer.IsVisited())?(false):(isAI);  //在拜访模式下~所有单位为左方
        this.state = state;
        this.type = (BelongType)((ZentafenUnitTemUtil.GetForceType(objID) == ForceType.Facity)?((int)BelongType.FightFacility):((int)type));
    }

    public bool IsValid()
    {
        // Only a positive objID counts as valid, so 0 and -1 are both invalid.
        return objID > 0;
    }

    public void GeneralClientID(int cID)
    {
        // Zero or negative input makes UnitIdGenerator supply a new id; a positive value is used
        // as given.
        if(cID <= 0)
        {
            clientID = UnitIdGenerator.GenerateID();
        }
        else
        {
            clientID = cID;
        }
    }

    public void SetCampID(int campID)
    {
        this.campID = campID;
    }
}
