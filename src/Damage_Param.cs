/*
 * Names the columns of a damage parameter row: its timing, trigger and trigger value, two
 * condition-value pairs and the resulting damage parameter.
 */
using UnityEngine;

public class Damage_Param
{
    public static readonly string id = "id";
    public static readonly string timing = "timing";
    public static readonly string trigger = "trigger";
    public static readonly string tri_value = "tri_value";
    public static readonly string condition_1 = "condition_1";
    public static readonly string value_1 = "value_1";
    public static readonly string condition_2 = "condition_2";
    public static readonly string value_2 = "value_2";
    public static readonly string damage_param = "damage_param";
}
