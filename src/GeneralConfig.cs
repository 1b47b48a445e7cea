/*
 * Gives nested, string-keyed access to configuration data: GeneralConfig maps table names to
 * ConfigTable, ConfigTable maps row names to ConfigRow, and ConfigRow maps property names to
 * JsonData. Their string indexers hide the base Dictionary ones, and they throw IOException naming
 * the missing table, row or property. Values read from a row come back as strings: a JSON string
 * as its plain text, and anything else as serialized JSON. GetMultiTableData chains these lookups
 * across several tables.
 */
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class ConfigRow : Dictionary<string, JsonData> {
    public string row_name = string.Empty;
    public string table_name = string.Empty;

    public ConfigRow() {
    }

    public ConfigRow(string table_name) {
        this.row_name = table_name;
    }

    public ConfigRow( Dictionary<string, object> objDict ) {
        foreach ( KeyValuePair<string, object> pair in objDict ) {
            JsonData w = pair.Value as JsonData;
            if ( w != null ) {
                // A non-string value is kept as its JSON text, so the number 3 is stored as "3";
                // the assignment goes through the string indexer's setter.
                this[pair.Key] = w.IsString ? w.ToString() : w.ToJson();
            } else {
                this[pair.Key] = string.Empty;
            }
        }
    }

    public ConfigRow( Dictionary<string, JsonData> objDict ) {
        foreach ( KeyValuePair<string, JsonData> pair in objDict ) {
            this[pair.Key] = pair.Value.IsString ? pair.Value.ToString() : pair.Value.ToJson();
        }
    }

    public ConfigRow( string table_name, Dictionary<string, JsonData> objDict )
        : base( objDict ) {
        this.row_name = table_name;
    }

    /// <summary>
    /// On read, a string value returns its raw text and any other value is serialized, so an array
    /// holding 1 and 2 reads as "[1,2]".
    /// </summary>
    public string this[string properName] {
        get {
            if ( this.ContainsKey( properName ) ) {
                JsonData w = base[properName];
                return w.IsString ? w.ToString() : w.ToJson();
            } else {
                throw new System.IO.IOException( "Can't find Property: " + properName
                + " in Row: " + row_name + " from Table: " + table_name );
            }
        }
        set {
            base[properName] = value;
        }
    }
}

public class ConfigTable : Dictionary<string, ConfigRow> {
    public string table_name = string.Empty;

    public ConfigTable() {
    }

    public ConfigTable( string table_name ) {
        this.table_name = table_name;
    }

    /// <summary>
    /// Row numbers are turned into string keys, so row 7 and row "7" refer to the same entry.
    /// </summary>
    public ConfigRow this[int row] {
        get {
            return this[row.ToString()];
        }
        set {
            base[row.ToString()] = value;
        }
    }

    public ConfigRow this[string rowName] {
        get {
            if ( this.ContainsKey( rowName ) ) {
                return base[rowName];
            } else {
                throw new System.IO.IOException( "Can't find Row: " + rowName + " from Table: " + table_name );
            }
        }
        set {
            base[rowName] = value;
        }
    }
}

public class GeneralConfig : Dictionary<string, ConfigTable> {
    public GeneralConfig() {

    }

    public ConfigTable this[string tableName] {
        get {
            if ( this.ContainsKey( tableName ) ) {
                return base[tableName];
            } else {
                throw new System.IO.IOException( tableName + " is unloaded!" );
            }
        }
        set {
            base[tableName] = value;
        }
    }

    /// <summary>
    /// Each step uses the current result as a row name in tables[i] and reads properties[i] from
    /// that row. For example, with key "3", tables {"item","skill"} and properties
    /// {"skill_id","name"}, item row "3" might give skill_id "10", and then the name from skill row
    /// "10" is returned. properties needs at least as many entries as tables, and an empty tables
    /// array returns key unchanged.
    /// </summary>
    public string GetMultiTableData( string key, string[] tables, string[] properties )
    {
        string result = key;
        for ( int i = 0; i < tables.Length; i++ )
        {
            string table = tables[i];
            result = this[table][result][properties[i]];
        }
        return result;
    }
}
