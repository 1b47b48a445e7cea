// Stand-in game server: its copy of the game rules, read from the same config tables the client ships
// (Resources/Config/ConfigData/<name>.json: a JSON array of rows; a row's key is its first field's value).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Server;

public static class Tables
{
    private static readonly Dictionary<string, List<JsonElement>> cache = new();

    public static List<JsonElement> Rows(string table)
    {
        lock (cache)
        {
            if (!cache.TryGetValue(table, out List<JsonElement> rows))
            {
                string file = Path.Combine(UnityEngine.StandIn.Engine.ResourcesRoot, "Config/ConfigData", table + ".json");
                rows = JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateArray().ToList();
                cache[table] = rows;
            }
            return rows;
        }
    }

    /// <summary>The row whose key is key, or null.</summary>
    public static JsonElement? Row(string table, object key) =>
        Rows(table).Where(r => Key(r) == key.ToString()).Select(r => (JsonElement?)r).FirstOrDefault();

    public static string Key(JsonElement row)
    {
        JsonElement first = row.EnumerateObject().First().Value;
        return first.ValueKind == JsonValueKind.String ? first.GetString() : first.GetRawText();
    }

    public static int Int(this JsonElement row, string column)
    {
        JsonElement v = row.GetProperty(column);
        return v.ValueKind == JsonValueKind.String ? int.Parse(v.GetString()) : v.GetInt32();
    }

    public static List<int> Ints(this JsonElement row, string column) =>
        row.GetProperty(column).EnumerateArray().Select(e => e.GetInt32()).ToList();
}
