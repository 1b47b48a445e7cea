/*
 * One audio entry with a name, clip path, loop flag and volume, converted to and from a LitJson
 * object with the keys name, clip, loop and volume. Parse reads the loop flag as an integer and
 * writes it back as 1 or 0, so a round trip keeps every field shown here except fullPath and
 * isEnable, which are not serialized.
 */
using LitJson;


public class AudioConfItem
{

    public string name = string.Empty;
    public string resPath = string.Empty;
    public string fullPath = string.Empty;//include res+name 
    public bool bLoop = false;
    public float volume = 1f;

    public bool isEnable = true;

    public AudioConfItem(string name, string clip, bool loop, float vol)
    {
        this.name = name;
        this.resPath = clip;
        this.bLoop = loop;
        this.volume = vol;
    }

    /// <summary>
    /// Leaves name and paths empty and sets full volume.
    /// </summary>
    public AudioConfItem(bool loop)
    {
        this.bLoop = loop;
        this.volume = 1f;
    }

    public static AudioConfItem Parse(JsonData data)
    {
        string name = data["name"].ToString();
        string res = data["clip"].ToString();
        // Only an integer equal to 1 means looping, so "2" gives false, and a non-integer value
        // throws.
        bool loop = int.Parse(data["loop"].ToString()) == 1 ? true : false;
        float vol = float.Parse(data["volume"].ToString());

        AudioConfItem item = new AudioConfItem(name, res, loop, vol);

        return item;
    }

    public JsonData ToJsonData()
    {
        JsonData obj = new JsonData();
        obj["name"] = this.name;
        obj["clip"] = this.resPath;
        obj["loop"] = this.bLoop ? 1 : 0;
        obj["volume"] = this.volume;

        return obj;
    }
}
