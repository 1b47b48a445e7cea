/*
 * Keeps the sound and music on/off settings in a JSON file under the persistent data path, and
 * sends music, UI-click and clip requests through static methods that first check those settings
 * and a paused flag. Instance() builds a new manager whenever no AudioController exists: it
 * reloads the saved settings and loads the controller prefab. Music reuses one of two AudioObject
 * slots, one for the loading scene and one for other scenes. UI clicks share a third slot that
 * survives scene loads. AudioObjectEx lets callers hold a sound by ref, with its own stopped flag.
 */
using UnityEngine;
using System;
using System.Text;
using System.IO;
using LitJson;
using ZentafenAudioToolKit;

public class AudioManager
{
    /// <summary>
    /// Written by UpdateSave and read by InitConfiguration.
    /// </summary>
    static string _path = PathConst.OSPersistDataPath() + "Data/audio.json"; 
    /// <summary>
    /// Changed only by Pause and Resume. While it is true, the static play methods do nothing.
    /// </summary>
    static bool _bPaused = false;
    protected AudioObject _sceneAudioObject = null;
    protected AudioObject _loadingSceneObj = null;
    protected AudioObject _uiAduioObject = null;
    /// <summary>
    /// Keeps the AudioSet defaults until InitConfiguration finds a saved file.
    /// </summary>
    static AudioSet _audioSet = new AudioSet();
    static AudioManager _instance = null;
    /// <summary>
    /// The check is on AudioController, not on _instance. A first call, or any call after the
    /// controller is gone, creates a new manager, reloads settings from disk and asks for the
    /// controller prefab again.
    /// </summary>
    static public AudioManager Instance()
    {
        if (!AudioController.DoesInstanceExist())
        {
            AudioManager.Unload();
            _instance = new AudioManager();

            AudioManager.InitConfiguration();
            _instance.LoadAudioController();
        }
        return _instance;
    }
    /// <summary>
    /// Only clears the reference. Nothing is stopped or saved.
    /// </summary>
    static public void Unload()
    {
        _instance = null;
    }
    static public void Load(string sceneName)
    {
        AudioManager.Instance().LoadParser(sceneName);
    }
    /// <summary>
    /// Does nothing when there is no controller. Otherwise it expects an AudioListener component on
    /// the controller's object.
    /// </summary>
    static public void SetAudioListenerEnabled(bool enabled)
    {
        if (AudioController.DoesInstanceExist())
        {
            AudioController.Instance.gameObject.GetComponent<AudioListener>().enabled = enabled;
        }
    }


    /// 根据场景播放背景音乐

    static public void PlaySceneMusic(string sceneName, bool byAudioID = false, float delaytime = 0.0f, bool dontDestory = false)
    {
 
        // Requests made while music is off or paused are dropped, not queued.
        if (AudioManager.IsMusicEnable() && !AudioManager.IsPaused())
        {
            string audio_id = string.Empty;

            // With byAudioID, the first argument is used as the audio ID and the scene table is
            // skipped. The "loading" check below still compares it.
            if (byAudioID)
            {
                audio_id = sceneName;
            }
            else
            {
                string normalAudioID = audio_id = GameConfig.GeneralConfig[ConfigTableName.Scene_Audio_Conf][sceneName][Scene_Audio_Conf.music];
				string dynamicAudioID = GameConfig.GeneralConfig[ConfigTableName.Scene_Audio_Conf][sceneName][Scene_Audio_Conf.dynamic];

                if (string.IsNullOrEmpty(dynamicAudioID))
                {
                    audio_id = normalAudioID;
                }
                else
                {
                    // The override has the form "begin,end,id". Id t[2] plays only while the
                    // current UTC time is strictly between the two parsed times; otherwise the
                    // normal track plays. Text that does not parse makes Convert.ToDateTime throw.
                    string[] t = dynamicAudioID.Split(new char[] { ',' });
                    DateTime BeginTime = Convert.ToDateTime(t[0]);
                    DateTime EndTime = Convert.ToDateTime(t[1]);

                    if (DateTime.UtcNow > BeginTime && DateTime.UtcNow < EndTime)
                        audio_id = t[2];
                    else
                        audio_id = normalAudioID;
                }
            }
			// The loading scene has its own slot, so its music neither stops nor reuses the other
			// scenes' object.
			if (sceneName == "loading")
			{
				AudioManager.Instance()._PlayMusic (audio_id, ref AudioManager.Instance()._loadingSceneObj, delaytime, dontDestory);
			}
			else
			{
				AudioManager.Instance()._PlayMusic(audio_id, ref AudioManager.Instance()._sceneAudioObject, delaytime, dontDestory);
			}
		}
	}


    /// <summary>
    /// Stops only the regular scene slot. Loading-scene music and UI clicks keep playing.
    /// </summary>
    static public void StopMusic()
    {
        AudioManager.Instance()._StopMusic();
    }

    /// <summary>
    /// Turning music off stops it at once. Turning it on from off replays the current scene's
    /// track. Turning it on while it is already on starts nothing. The setting is saved every time.
    /// </summary>
    static public void SetMusicEnable(bool bEnable)
    {
        bool isNull = _audioSet == null ;
        LogDebug.Log( "SetMusic Enable, _audioSet is null :" + isNull );
        bool oldEnable = _audioSet._bMusicEnable;
        _audioSet._bMusicEnable = bEnable;
        if (!bEnable)
        {
            AudioManager.StopMusic();
        }
        else if (!oldEnable)
        {
            Scene scene = Singleton<SceneManager>.Instance.curScene;
            if (scene != null)
            {
                AudioManager.PlaySceneMusic(scene.SceneName);
            }
        }

        AudioManager.UpdateSave();
    }

    static public bool IsMusicEnable()
    {
        return _audioSet._bMusicEnable;
    }



    /// <summary>
    /// Controlled by the sound setting, not the music setting.
    /// </summary>
    static public void PlayUIClick(string audioID)
    {
        if (AudioManager.IsAudioEnable() && !AudioManager.IsPaused())
        {
            AudioManager.Instance()._PlayUIClickSound(audioID);
        }
    }

    static public void Play(string audioID, Transform parent = null, float delaytime = 0.0f)
    {
        if (AudioManager.IsAudioEnable() && !AudioManager.IsPaused())
        {
            AudioManager.Instance()._PlayClipSound(audioID, parent, delaytime);
        }
    }
    /// <summary>
    /// The caller holds aue by ref. If aue is null, a new one is created and passed back through
    /// it.
    /// </summary>
    static public void Play(ref AudioObjectEx aue, string audioID, Transform parent = null, float delaytime = 0.0f, bool bUsingExist=false)
    {
        if (AudioManager.IsAudioEnable()  && !AudioManager.IsPaused())
        {
            AudioManager.Instance()._PlayClicSound(ref aue, audioID, delaytime, parent, bUsingExist);
        }
    }
    static public void Stop(AudioObjectEx aue)
    {
        if (aue != null)
        {
            aue.Stop();
        }
    }

    /// <summary>
    /// Unlike SetMusicEnable, this stops nothing that is already playing. It only blocks new
    /// sounds.
    /// </summary>
    static public void SetAudioEnable(bool bEnable)
    {
        _audioSet._bAudioEnable = bEnable;
        AudioManager.UpdateSave();
    }
    static public bool IsAudioEnable()
    {
        return _audioSet._bAudioEnable;
    }
    /// <summary>
    /// Pause and Resume are both skipped while sound is disabled, so the paused flag keeps its old
    /// value.
    /// </summary>
    static public void Pause()
    {
        if (AudioManager.IsAudioEnable())
        {
            _bPaused = true;
            AudioController.PauseAll(0.0f);
        }
    }
    static public void Resume()
    {
        if (AudioManager.IsAudioEnable())
        {
            _bPaused = false;
            AudioController.UnpauseAll(0.0f);
        }
    }
    static public bool IsPaused()
    {
        return _bPaused;
    }

    protected void LoadParser(string sceneName)
    {
        AudioConfParser.LoadParser(sceneName);
    }
    protected void LoadAudioController()
    {
        if (!AudioController.DoesInstanceExist())
        {
            // Instantiates the loaded prefab and names the new object "AudioController".
            Asset.Load(PathConst.ResAudioPathRoot + "AudioController.prefab", delegate (UnityEngine.Object obj) 
                {
                    GameObject go = (GameObject)GameObject.Instantiate(obj);
                    go.name = "AudioController";        
                } 
            );
        }
    }
    /// <summary>
    /// Writes the whole AudioSet as JSON. It first creates the Data folder and the file if they are
    /// missing, then overwrites the file's contents.
    /// </summary>
    protected static void UpdateSave()
    {
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);      
        JsonMapper.ToJson(_audioSet, writer);

        string parentFolder = PathConst.OSPersistDataPath() + "Data";
        if (!FileHelper.isDirectoryExists(parentFolder))
        {
            FileHelper.CreateDirectory(parentFolder);
        }
        if (!FileHelper.isFileExists(_path))
        {
            FileHelper.CreateFile(_path);
        }

        StreamWriter sw = new StreamWriter(_path);
        sw.Write(sb);
        sw.Dispose();
        sw.Close();
    }
    /// <summary>
    /// With no file, the current _audioSet stays as it is.
    /// </summary>
    public static void InitConfiguration()
    {
        if (File.Exists(_path))
        {
            FileStream file = File.Open(_path, FileMode.Open);
            StreamReader sr = new StreamReader(file);
            string data = sr.ReadToEnd();
            sr.Close();
            file.Close();
            _audioSet = JsonMapper.ToObject<AudioSet>(data);
        }
    }


    public AudioObject uiAudioObject
    {
        get
        {
            return _uiAduioObject;
        }
        set
        {
            _uiAduioObject = value;
        }
    }

    public AudioObject sceneAudioObject
    {
        get
        {
            return _sceneAudioObject;
        }
    }

    /// <summary>
    /// An existing object in the slot is stopped and told to play the new ID. Otherwise the result
    /// of AudioController.Play is stored back into the slot. An unknown ID changes nothing.
    /// </summary>
    protected void _PlayMusic(string audioID, ref AudioObject obj, float delaytime = 0.0f, bool dontDestory = false)
    {
        AudioItem item =AudioController.GetAudioItem(audioID);
        if (item != null)
        {
            var vol = AudioController.GetAudioItem(audioID).Volume;
            if (obj != null)
            {
                obj.Stop();
                obj.PlayNow(audioID, delaytime, vol);
                if (dontDestory && obj != null)
                    UnityEngine.Object.DontDestroyOnLoad(obj.gameObject);
                return;
            }
            obj = AudioController.Play(audioID, vol, delaytime);
            if (dontDestory && obj != null)
                UnityEngine.Object.DontDestroyOnLoad(obj.gameObject);
        }
    }
    /// <summary>
    /// All UI clicks share one object, so each click cuts off the one before. The object is created
    /// on the first click and kept across scene loads.
    /// </summary>
    protected void _PlayUIClickSound(string audioID)
    {
        AudioItem item = AudioController.GetAudioItem(audioID);
        if (item != null)
        {
            float volume = item.Volume; 
            if (_uiAduioObject != null)
            {
                _uiAduioObject.Stop();
                _uiAduioObject.PlayNow(audioID, 0.0f, volume);
                return;
            }
            _uiAduioObject= AudioController.Play(audioID, volume);
            UnityEngine.Object.DontDestroyOnLoad(_uiAduioObject.gameObject);
        }
            
    }
    /// <summary>
    /// Each call starts a new sound that the manager does not keep. An unknown ID returns null.
    /// </summary>
    protected AudioObject _PlayClipSound(string audioID, Transform parent = null, float delaytime = 0.0f)
    {
        AudioObject obj = null;
        AudioItem item = AudioController.GetAudioItem(audioID);
        if (item != null)
        {
            float volume = item.Volume;
            if (parent == null)
            {
                obj = AudioController.Play(audioID, volume, delaytime);
            }
            else
            {
                obj = AudioController.Play(audioID, parent, volume, delaytime);
            }
        }
        return obj;
    }
    /// <summary>
    /// With bUsingExist, a running sound in aue is stopped first. Without it, the old sound keeps
    /// playing and aue just takes the new object. An unknown ID returns before aue is created.
    /// </summary>
    protected void _PlayClicSound(ref AudioObjectEx aue, string audioID, float delaytime = 0.0f, Transform parent = null, bool bUsingExist=false)
    {
        AudioObject obj;
        AudioItem item = AudioController.GetAudioItem(audioID);
        if (item == null)
        {
            return;
        }
        float volume = item.Volume;
        if (bUsingExist && aue != null && !aue.IsStopped())
        {
            aue.Stop();
        }
        if (aue == null)
        {
            aue = new AudioObjectEx();
        }
        if (parent != null)
        {
            obj = AudioController.Play(audioID, parent, volume, delaytime);
        }
        else
        {
            obj = AudioController.Play(audioID, volume, delaytime);
        }
        aue.Start(obj);
    }
    /// <summary>
    /// Stops only when the object has a subItem.
    /// </summary>
    protected void _Stop(AudioObject audioObject)
    {
        if (audioObject != null && (audioObject.subItem != null))
        {
            audioObject.Stop();
        }
    }
    protected void _StopMusic()
    {
        _Stop(_sceneAudioObject);
    }

}

/// <summary>
/// The stopped flag follows calls to Start and Stop, not whether the sound has actually ended.
/// </summary>
public class AudioObjectEx
{
    protected AudioObject _audioObj = null;
    protected bool _isStopped = true;
    public AudioObjectEx()
    {
        
    }
    public AudioObject audioObject {
        get
        {
            return _audioObj;
        }
        set
        {
            _audioObj = value;
        }
    }
    /// <summary>
    /// Marks the wrapper stopped even when there was nothing to stop.
    /// </summary>
    public void Stop()
    {
        if (_audioObj != null && audioObject.subItem != null)
        {
            _audioObj.Stop();
        }
        _isStopped = true;
    }
    public void Start(AudioObject audioObj)
    {
        _isStopped = false;
        _audioObj =audioObj;
    }
    public bool IsStopped()
    {
        return _isStopped;
    }
    public bool IsPlaying()
    {
        return !_isStopped;
    }
}
