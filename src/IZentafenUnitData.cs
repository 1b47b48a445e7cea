/// <summary>
/// Battle stats of an object id (army or building) and display sizes of an army type.
/// </summary>
public interface IZentafenUnitData
{
    CArmyType GetArmyType(int objID);
    int GetArmyUnitLevel(int objID);
    string GetArmyUnitName(int objID);
    int GetFightID(int objID);
    int GetMeleeAttackVal(int objID);
    int GetRemoteAttackVal(int objID);
    int GetArmyUnitHP(int objID);
    int GetAttackMinVal(int objID);
    int GetAttackMaxVal(int objID);
    ForceType GetForceType(int objID);
    int GetAttackType(int objID);
    int GetAttackRangeVal(int objID);
    int GetMinAttackRangeVal(int objID);
    float GetActionVal(int objID);
    int GetVision(int objID);
    bool IsHasFightAttributeArmyUnit(int objID);
    float GetArmyRadiusWidth(CArmyType army_type);
    float GetArmyRadiusExtensionWidth(CArmyType army_type);
    float GetArmyHeight(CArmyType army_type);
    float GetArmyForzenHeight(CArmyType army_type);
}
