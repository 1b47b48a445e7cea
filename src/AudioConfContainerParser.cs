/*
 * Builds and saves AudioConfContainer objects by handing each scene to AudioConfParser. Parser
 * loads every named scene's categories, leaves out scenes for which null comes back and lets a
 * repeated name overwrite the earlier entry. The two Save overloads write one scene or every scene
 * in a container.
 */
using System.Collections.Generic;

public class AudioConfContainerParser
{
    public static AudioConfContainer Parser(string[] scenes)
    {
        AudioConfContainer container = new AudioConfContainer();
        // A null array gives an empty container rather than null.
        if (scenes != null)
        {
            for (int i = 0; i < scenes.Length; ++i )
            {
                string sceneName = scenes[i];
                List<AudioConfCategory> lst = AudioConfParser.Parser(sceneName);
                if(lst != null)
                {
                    container.dictSceneAudioConf[sceneName] = lst;
                }
            }
        }
        return container;

    }

    public static void Save(string sceneName, List<AudioConfCategory> lstCategorys)
    {
        AudioConfParser.SaveAudioConf(sceneName, lstCategorys);
    }

    public static void Save(AudioConfContainer container)
    {
        // A null container writes nothing.
        if(container == null)
        {
            return;
        }
        Dictionary<string, List<AudioConfCategory>>.Enumerator it = container.dictSceneAudioConf.GetEnumerator();
        while(it.MoveNext())
        {
            AudioConfParser.SaveAudioConf(it.Current.Key, it.Current.Value);
        }
    }

}
