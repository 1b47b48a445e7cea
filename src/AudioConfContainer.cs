/*
 * Holds the audio configuration of several scenes, mapping each scene name to its list of
 * categories. CategoryInfo describes one category kind by display text, key, whether its items use
 * the persistent audio object, and whether it loops by default; AudioCategoryConfTypes lists four
 * such kinds. GetCategory finds a scene's list and returns the first category whose name equals
 * the key, or null when the scene or the category is missing.
 */
using System.Collections.Generic;

public class CategoryInfo
{
    public string categoryTypeName = string.Empty;
    public string categoryKeyValue = string.Empty;
    //True: SubObject is AudioObject Persist; False: SubObject is AudioObject for once use;
    public bool bUseAudioObjPersist = false;
    public bool defaultLoop = false;

    public CategoryInfo(string typeText, string keyValue, bool useAudioObjPersit, bool bDefaultLoop)
    {
        this.categoryTypeName = typeText;
        this.categoryKeyValue = keyValue;
        this.bUseAudioObjPersist = useAudioObjPersit;
        this.defaultLoop = bDefaultLoop;
    }
}

public class AudioCategoryConfTypes
{
    public List<CategoryInfo> lstTypes = new List<CategoryInfo>();
    public AudioCategoryConfTypes()
    {

        // The first argument is display text and the second the category key; category_scene is
        // the only kind looping by default, and category_eff is the only one not using the
        // persistent object.
        this.lstTypes.Add(new CategoryInfo("背景音乐", "category_scene", true, true));
        this.lstTypes.Add(new CategoryInfo("UI音效", "category_ui", true, false));
        this.lstTypes.Add(new CategoryInfo("场景音效", "category_eff", false, false));
        this.lstTypes.Add(new CategoryInfo("语音音效", "category_sound", true, false));
    }
}

public class AudioConfContainer
{
    public AudioCategoryConfTypes categoryTypes = new AudioCategoryConfTypes();
    public Dictionary<string/*SceneName*/, List<AudioConfCategory> > dictSceneAudioConf = new Dictionary<string, List<AudioConfCategory>>();

    /// <summary>
    /// An unknown scene gives null, not an empty list.
    /// </summary>
    public List<AudioConfCategory> GetSceneAudioConf(string sceneName)
    {
        if (this.dictSceneAudioConf.ContainsKey(sceneName))
        {
            return this.dictSceneAudioConf[sceneName];
        }

        return null;
    }

    public AudioConfCategory GetCategory(string sceneName, string categoryKey)
    {
        List<AudioConfCategory> lst = this.GetSceneAudioConf(sceneName);
        if(lst != null)
        {
            for(int i = 0; i < lst.Count; ++i)
            {
                AudioConfCategory cate = lst[i];
                // Ordinal equality against categoryName, so with duplicate names the first one in
                // the list wins.
                if(cate.categoryName.Equals(categoryKey))
                {
                    return cate;
                }
            }
        }

        return null;
    }
}
