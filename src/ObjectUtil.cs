/*
 * Defines ArmyHall, a placement record, and static helpers that decode packed object ids and look
 * up their config values. An object id packs an editor_object_type and a template id as type *
 * 100000000 + template. Each lookup decodes both parts, branches on the type and reads the
 * matching GameConfig.GeneralConfig table to get a facade id or a mutex id. The facade id then
 * selects the Object_Perform row that holds the name, icon and portrait fields.
 */
using UnityEngine;

public class ArmyHall
{
    /// <summary>
    /// 兵种
    /// </summary>
    public army_type type;
    /// <summary>
    /// 位置
    /// </summary>
    public Vector3 pos;
    /// <summary>
    /// 方向
    /// </summary>
    public Vector3 direc;
    /// <summary>
    /// 比例
    /// </summary>
    public Vector3 scale;

}

public static class ObjectUtil
{

    /// <summary>
    /// Both divisor and multiplier for the id packing. Template ids must stay below 100000000, and
    /// a type value above 21 overflows int in GetObjectId.
    /// </summary>
    private static readonly int object_type_cast = 100000000;

    /// <summary>
    /// A type without a case leaves facade_id at 0. int.Parse throws if the config field is not an
    /// integer.
    /// </summary>
    public static int GetFacadeId(int object_id)
    {
        editor_object_type type = ObejctId2Type(object_id);
        int template_id = ObjectId2TemplateId(object_id);
        int facade_id = 0;
        switch (type)
        {
            case editor_object_type.TERRAIN:
                terrain_type tType = TerrainUtil.GetTerrainType(template_id);
                // The Terrain_Type table is indexed with the terrain type's integer value, while
                // the other tables are indexed with the template id as a string.
                facade_id = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Terrain_Type][(int)tType][Terrain_Template.facade_id]);
                break;
            case editor_object_type.ARMY:
                facade_id = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Army][template_id.ToString()][Army_Temp.facade_id]);
                break;
            case editor_object_type.FACILITY:
                facade_id = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Trap][template_id.ToString()][Trap_Template.facade_id]);
                break;
            case editor_object_type.BUILDING:
                facade_id = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Building][template_id.ToString()][Building_Template.facade_id]);
                break;
        } 

        return facade_id;
    }

    public static string GetNameKey(int object_id)
    {
        int facade_id = GetFacadeId(object_id);
        // Reads the Name column of the Object_Perform row for the object's facade id.
        return GameConfig.GeneralConfig[ConfigTableName.Object_Perform][facade_id.ToString()][Object_Perform.Name];
    }

    /// <summary>
    /// A type without a case gives 0.
    /// </summary>
    public static int GetMutexId(int object_id)
    {
        editor_object_type type = ObejctId2Type(object_id);
        int template_id = ObjectId2TemplateId(object_id);
        int mutex_id = 0;

        switch (type)
        {
            case editor_object_type.TERRAIN:
                terrain_type tType = TerrainUtil.GetTerrainType(template_id);
                mutex_id = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Terrain_Type][(int)tType][Terrain_Template.mutex_id]);
                break;
            case editor_object_type.ARMY:
                CArmyType armyType = ArmyUtil.GetArmyType(template_id);
                // An army's mutex id comes from its army type's row, not from its template row.
                mutex_id = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Army_Type][((int)armyType).ToString()][Army_Type.mutex_id]);
                break;
            case editor_object_type.FACILITY:
                mutex_id = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Trap][template_id.ToString()][Trap_Template.mutex_id]);
                break;
            case editor_object_type.BUILDING:
                string[] tableNames = new string[] { ConfigTableName.Building, ConfigTableName.Building_Type };
                string[] rowNames = new string[] { Building_Template.building_type, Building_Type.mutex_id };
                // The template id is passed with the table pair and column pair in matching order:
                // building_type in Building, then mutex_id in Building_Type.
                string strMutexId = GameConfig.GeneralConfig.GetMultiTableData(template_id.ToString(), tableNames, rowNames);
                mutex_id = int.Parse(strMutexId);
                break;
        }

        return mutex_id;
    }

    // 解析Type
    public static editor_object_type ObejctId2Type(int object_id)
    {
        // For 300000012, integer division by 100000000 gives type value 3, and the remainder in
        // ObjectId2TemplateId gives template 12.
        return (editor_object_type)(object_id / object_type_cast);
    }

    public static int ObjectId2TemplateId(int object_id)
    {
        return (object_id % object_type_cast);
    }

    public static int GetObjectId(editor_object_type type, int template_id)
    {
        // Inverse of the two decoders while template_id is within 0 to 99999999.
        return (int)type * object_type_cast + template_id;
    }

    public static string GetIconName(int object_id)
    {
        int facade_Id = GetFacadeId(object_id);
        // The facade id is used here as an int key, while GetNameKey and GetProtraitName pass its
        // string form.
        string str = GameConfig.GeneralConfig[ConfigTableName.Object_Perform][facade_Id][Object_Perform.Icon];
        // Only the first comma-separated entry is kept: "a,b" gives "a", and a field without
        // commas is returned whole.
        return str.Split(',')[0];
    }

    public static string GetProtraitName(int object_id)
    {
        int facade_id = GetFacadeId(object_id);
        string str = GameConfig.GeneralConfig[ConfigTableName.Object_Perform][facade_id.ToString()][Object_Perform.Protrait];
        return str.Split(',')[0];
    }

    /// <summary>
    /// 是否是陷阱
    /// </summary>
    /// <returns></returns>
    public static bool IsTrap(int objID)
    {
        // Only the template part of the id is checked; the encoded object type is ignored.
        FightType fightType = (FightType)Building_Template.GetFightType(ObjectId2TemplateId(objID));
        return fightType == FightType.Trap;
    }

    /// <summary>
    /// 获取防御设施陷阱的模板ID
    /// </summary>
    /// <param name="objID"></param>
    /// <returns></returns>
    public static int Object2TrapTempID(int objID)
    {
        int tempID = Construction.BuildingConfig.GetFightID(ObjectId2TemplateId(objID));
        return tempID;
    }

}
