/// <summary>
/// Holds an army type, the attacker's level and a reachable flag. GetArmyID packs type and level as
/// type*100+level, so type 3 at level 5 gives 305.
/// </summary>
public class RecUnit
{
    public int armyType;
    public int level;       // 攻击者的等级

    public bool bReach; //是否通路

    public RecUnit(int armyType, int level, bool reach)
    {
        this.armyType = armyType;
        this.level = level;
        this.bReach = reach;
    }

    public int GetArmyID()
    {
        return armyType * 100 + level;
    }

    public void SetReached(bool reach)
    {
        this.bReach = reach;
    }
}
