/*
 * A named group of audio items for one scene plus the path of its audio object, read from and
 * written to LitJson objects with the keys category_name, audio_obj and items. Create reads the
 * two strings and then builds the item list through Parse, one AudioConfItem per array element.
 * ToJsonData writes the same shape back and returns null for a category with an empty name.
 */
using System.Collections.Generic;
using LitJson;


public class AudioConfCategory
{
    public static string audioObjPersistStr = "Prefab/Audio/AudioObjectPer";
    public static string audioObjNullStr = string.Empty;
    public bool isUnfold = false;

    public string audioObejct = string.Empty;
    public string categoryName = string.Empty;
    public List<AudioConfItem> lstItems = new List<AudioConfItem>();

    public AudioConfCategory(string cName, string audioObj, List<AudioConfItem> lst)
    {
        this.categoryName = cName;
        this.lstItems = lst;
        this.audioObejct = audioObj;
    }

    public static AudioConfCategory Create(JsonData data)
    {
        string category_name = data["category_name"].ToString();
        string audio_obj = data["audio_obj"].ToString();
        // The constructor gets a null list; SetItems then sets the parsed one, which may itself be
        // null.
        AudioConfCategory cate = new AudioConfCategory(category_name, audio_obj, null);
        List<AudioConfItem> items = AudioConfCategory.Parse(data["items"]);
        cate.SetItems(items);

        return cate;
    }

    static List<AudioConfItem> Parse(JsonData data)
    {
        // An empty items array yields null rather than an empty list, so lstItems can be null
        // afterwards.
        List<AudioConfItem> lst = null;
        for (int i = 0; i < data.Count; i++)
        {
            if(lst == null)
            {
                lst = new List<AudioConfItem>();
            }
            AudioConfItem item = AudioConfItem.Parse(data[i]);
            lst.Add(item);
        }

        return lst;
    }


    public void SetItems(List<AudioConfItem> lst)
    {
        this.lstItems = lst;
    }

    public JsonData ToJsonData()
    {
        // Callers must handle a null result for unnamed categories.
        if( this.categoryName.Equals(string.Empty) )
        {
            return null;
        }
        JsonData category = new JsonData();
        category["category_name"] = this.categoryName;
        category["audio_obj"] = this.audioObejct;
        category["items"] = new JsonData();
        // Typed as an array so that items is written as an array even when the category has no
        // items.
        category["items"].SetJsonType(LitJson.JsonType.Array);
        if(this.lstItems != null && this.lstItems.Count > 0)
        {
            for (int i = 0; i < this.lstItems.Count; ++i)
            {
                category["items"].Add(this.lstItems[i].ToJsonData());
            }
        }

        return category;
    }
}
