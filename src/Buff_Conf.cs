/// <summary>
/// Names config columns. Buff_Conf covers a buff's effect type and value, round count, time, icon
/// and text. NuQi_Conf covers an entry per army type and level, with an attack value, buff ids for
/// self and target, and an area of effect. The fields eff_type, eff_val and desc read effect_type,
/// effect_value and des.
/// </summary>
public class Buff_Conf
{
    public static readonly string id = "id";
    public static readonly string eff_type = "effect_type";
    public static readonly string eff_val = "effect_value";
    public static readonly string round_count = "round_count";
    public static readonly string icon = "icon";
    public static readonly string des = "des";
    public static readonly string time = "time";
}

public class NuQi_Conf
{
    public static readonly string id = "id";
    public static readonly string army_type = "army_type";
    public static readonly string level = "level";
    public static readonly string attack_value = "attack_value";
    public static readonly string self_buffid = "self_buffid";
    public static readonly string target_buffid = "target_buffid";
    public static readonly string desc = "des";
    public static readonly string name = "name";
    public static readonly string aoe_type = "aoe_type";
    public static readonly string aoe_ran = "aoe_ran";
}
