/*
 * Reads trap rows from the Trap table by trap id. GetTrapType and GetEffectValue parse the
 * trap_type and effect_value cells as integers, so id 7 reads row "7" and a non-numeric cell
 * throws FormatException.
 */
using UnityEngine;

public class Trap_Template
{
    public static readonly string trap_id = "trap_id";
    public static readonly string trap_type = "trap_type";
    public static readonly string trap_level = "trap_level";
    public static readonly string effect_type = "effect_type";
    public static readonly string effect_value = "effect_value";
    public static readonly string facade_id = "facade_id";
    public static readonly string mutex_id = "mutex_id";

    public static int GetTrapType(int id)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Trap][id.ToString()][trap_type]);
    }
    public static int GetEffectValue(int id)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Trap][id.ToString()][effect_value]);
    }
}
