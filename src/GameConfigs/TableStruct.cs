/*
 * Declares the row shapes of the config tables and the readers that supply their raw text. The
 * TableDefine attribute on each row class gives the table name and the field used as its key. Each
 * class's public fields mirror that table's JSON columns. Each IConfigReader implementation maps a
 * table name to raw text from a different source: the editor file tree,
 * GameConfigSource.GeneralTables, or PVE and ResIsland asset folders. The PVP reader returns one
 * fixed template.
 */
using LitJson;
using System;
namespace GameConfigs
{
    /// <summary>
    /// Can be applied only to classes, at most once per class, and is inherited by subclasses of a
    /// tagged class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class TableDefine : Attribute
    {
        public string table_name;
        public string table_key;
        public string table_des;

        public TableDefine(string table_name, string table_key)
        {
            this.table_name = table_name;
            this.table_key = table_key;
            // With no description given, the description falls back to the table name.
            table_des = table_name;
        }
        public TableDefine(string table_name, string table_key, string table_des)
        {
            this.table_name = table_name;
            this.table_key = table_key;
            this.table_des = table_des;
        }
    }

    #region 配置表

    [TableDefine("object_performance", "facade_id")]
    public class ObjectPerform
    {
        public int facade_id;
        public string name;
        public string icon;
        public int scheme;
        public string model;
        public string protrait;
        public string explain;
        public int direction;
        public float height;
        /// <summary>
        /// Starts at 1 when an instance is created, while every other field starts at its default
        /// of zero or null.
        /// </summary>
        public float scale = 1;
    }

    [TableDefine("city", "hole_id")]
    public class City
    {
        public int hole_id;
        public int building_type;
        public int stronghold_level;
        public int init_X;
        public int init_Y;
    }

    [TableDefine("building_type", "building_type")]
    public class BuildingType
    {
        public int building_type;
        public int facilities_type;
        public int facilities_subtype;
        public string name;
        public string description;
        public string short_description;
        public string icon;
        public int mutex_id;
        public int init_show;
    }

    [TableDefine("building", "building_id")]
    public class Building
    {
        public int building_id;
        public int building_type;
        public int building_level;
        public int stronghold_level;
        public int player_level;
        public int stone_cost;
        public int wood_cost;
        public int build_time;
        public int award_exp;
        public int facade_id;
        public int effect_type;
        public int effect_sub_type;
        public int effect_value;
        public int store_type;
        public int gold_store;
        public int wood_store;
        public int stone_store;
        public int hp;
        public int combat;
        public int fight_id;
        public int fight_type;
        public int waracademy_level;
    }

    [TableDefine("army_type", "army_type")]
    public class ArmyType
    {
        public int army_type;
        public string army_name;
        public int barracks_level;
        public int garrison_level;
        public string description;
        public int icon;
        public int mutex_id;
    }

    [TableDefine("army", "army_id")]
    public class Army
    {
        public int army_id;
        public int army_type;
        public int army_level;
        public int need_gold;
        public int horse;
        public int iron;
        public int recruit_time;
        public int weight;
        public int facade_id;
        public int fight_id;
    }

    [TableDefine("terrain_type", "terrain_id")]
    public class TerrainType
    {
        public int terrain_id;
        public int move_cost;
        public int battle_amend;
        public string name;
        public int mutex_id;
        public int facade_id;
        public int height;
        public int barrier;
    }

    [TableDefine("trap", "trap_id")]
    public class Trap
    {
        public int trap_id;
        public int trap_type;
        public int mutex_id;
        public int effect_type;
        public int effect_value;
    }

    [TableDefine("block_type", "block_type")]
    public class BlockType
    {
        public int block_type;
        public int o_id;
        public int castle_level;
        public int gold_cost;
        public int wood_get;
        public int stone_get;
    }

    [TableDefine("todolist", "id")]
    public class TodoList
    {
        public int id;
        public int type;
        public int subtype;
        public int condition;
        public int need_num;
        public int openfog;
        public int diamond;
        public string description;
    }

    [TableDefine("buy", "id")]
    public class Buy
    {
        public int id;
        public string identifier;
        public int diamond;
        public string priceSymbol;
        public float localPrice;
        public string desc;
    }

    #endregion

    public class ConfigReaderInEditor : IDisposable, IConfigReader
    {
        public string extension = "json";
        public string context = string.Empty;

        /// <summary>
        /// Checks that the file exists under the full path built from the extension field. If it is
        /// missing, an empty string is returned instead of an exception. Otherwise the text is read
        /// through Asset.Get with a ".json" path.
        /// </summary>
        public string GetConfigText(string table_name)
        {
            string jsonPath = PathConst.GetFullPath("Config/ConfigData/" + table_name + "." + extension);
            if (!FileHelper.isFileExists(jsonPath))
            {
                return string.Empty;
            }

            return Asset.Get<UnityEngine.TextAsset>("Config/ConfigData/" + table_name + ".json").text;
        }

        /// <summary>
        /// Holds no resources, so Dispose and the finalizer that calls it do nothing.
        /// </summary>
        public void Dispose()
        {

        }

        ~ConfigReaderInEditor()
        {
            this.Dispose();
        }
    }

    public class GeneralConfigReader : IDisposable, IConfigReader
    {
        public string GetConfigText(string table_name)
        {
            // A plain indexer lookup: a name missing from GeneralTables throws
            // KeyNotFoundException, and GeneralTables must already be filled by GameConfigSource.
            return GameConfigSource.GeneralTables[table_name];
        }

        public void Dispose()
        {
        }

        ~GeneralConfigReader()
        {
            this.Dispose();
        }
    }

    public class PVPTemplateReader : IDisposable, IConfigReader
    {
        public string GetConfigText(string table_name)
        {
            // Ignores table_name and returns the same PVP map template text for every request.
            return Asset.Get<UnityEngine.TextAsset>("Config/ConfigData/" + ConfigTableName.PVPMap_Template + ".json").text;
        }

        public void Dispose()
        {
        }

        ~PVPTemplateReader()
        {
            this.Dispose();
        }
    }

    public class PVEConfigReader : IDisposable, IConfigReader
    {
        public string GetConfigText(string table_name)
        {
            // Reads from the Pve subfolder, so table names are resolved relative to
            // "Config/ConfigData/Pve/".
            UnityEngine.TextAsset asset = Asset.Get<UnityEngine.TextAsset>("Config/ConfigData/Pve/" + table_name + ".json");
            return asset.text;
        }

        public void Dispose()
        {
        }

        ~PVEConfigReader()
        {
            this.Dispose();
        }
    }

    public class ResIslandConfigReader : IDisposable, IConfigReader
    {
        public string GetConfigText(string table_name)
        {
            // Same lookup as PVEConfigReader, but under the ResIsland subfolder.
            UnityEngine.TextAsset asset = Asset.Get<UnityEngine.TextAsset>("Config/ConfigData/ResIsland/" + table_name + ".json");
            
            return asset.text;
        }

        public void Dispose()
        {
        }

        ~ResIslandConfigReader()
        {
            this.Dispose();
        }
    }
}
