/*
 * Lookup helpers over the Trap config table. Keys are trap ids built as type times 100 plus level.
 * Each getter parses one column of the row with that id. The model name is found by looking up the
 * row's facade id in the Object_Perform table.
 */
using UnityEngine;

public class TrapUtil
{
    public static int GetTrapID(int type, int level)
    {
        // Type 2 at level 7 gives 207; levels of 100 or more would run into the next type's range.
        int result = type * 100 + level;
        return result;
    }

    public static TrapType GetType(int trapID)
    {
        // Throws if the id has no row or the column is not an integer.
        TrapType result = (TrapType)(int.Parse(GameConfig.GeneralConfig[ConfigTableName.Trap][trapID.ToString()][Trap_Template.trap_type]));
        return result;
    }

    public static int GetLevel(int trapID)
    {
        int result = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Trap][trapID.ToString()][Trap_Template.trap_level]);
        return result;
    }

    public static TrapEffectType GetEffectType(int trapID)
    {
        TrapEffectType result = (TrapEffectType)(int.Parse(GameConfig.GeneralConfig[ConfigTableName.Trap][trapID.ToString()][Trap_Template.effect_type]));
        return result;
    }

    public static int GetEffectValue(int trapID)
    {
        int result = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Trap][trapID.ToString()][Trap_Template.effect_value]);
        return result;
    }

    public static int GetFaceId(int trapID)
    {
        int result = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Trap][trapID.ToString()][Trap_Template.facade_id]);
        return result;
    }

    public static int GetMuxteID(int trapID)
    {
        int result = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Trap][trapID.ToString()][Trap_Template.mutex_id]);
        return result;
    }

    public static string GetPrefabModelName(int trapID)
    {
        // Two lookups: trap row to facade id, then Object_Perform row to model name.
        int faceId = GetFaceId(trapID);
        string result = GameConfig.GeneralConfig[ConfigTableName.Object_Perform][faceId.ToString()][Object_Perform.Model];
        return result;
    }

    public static string GetPrefabModelName2D(int trapID)
    {
        string name = GetPrefabModelName(trapID);
        // The 2D prefab name is the 3D model name with "2D" appended.
        string result = name+"2D";
        return result;
    }


}
