namespace GameConfigs
{
    /// <summary>
    /// Gives the text of a config table by its name; each reader knows where its tables come from.
    /// </summary>
    public interface IConfigReader
    {
        string GetConfigText(string table_name);
    }

    /// <summary>
    /// Maps a row of one table to the key of a row in another (Config.Jump).
    /// </summary>
    public delegate int ForeignKey<T>(T data);
}
