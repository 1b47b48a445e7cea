// Stand-in for the Audio Toolkit plug-in (imported by the game as ZentafenAudioToolKit): the AudioController holds the
// audio items by category (from its prefab); Play makes an AudioObject that "plays" the item's clip on the game clock
// (there is no sound device: what plays, at what volume, is the state) and logs each play.
using System.Collections.Generic;
using UnityEngine;

namespace ZentafenAudioToolKit
{
    public class AudioController : MonoBehaviour
    {
        static AudioController s_Instance;

        public AudioCategory[] AudioCategories = new AudioCategory[0];

        public static AudioController Instance => s_Instance;

        public static bool DoesInstanceExist() => s_Instance != null;

        void Awake() => s_Instance = this;

        void OnDestroy()
        {
            if (s_Instance == this) s_Instance = null;
        }

        public static AudioItem GetAudioItem(string audioID)
        {
            if (s_Instance == null) return null;
            foreach (AudioCategory c in s_Instance.AudioCategories)
                foreach (AudioItem i in c.AudioItems)
                    if (i.Name == audioID) return i;
            return null;
        }

        public static AudioObject Play(string audioID, float volume) => Play(audioID, null, volume, 0f);
        public static AudioObject Play(string audioID, float volume, float delay) => Play(audioID, null, volume, delay);

        /// <summary>Plays the item on a new object under parent (or under the controller); null for an unknown id.</summary>
        public static AudioObject Play(string audioID, Transform parent, float volume, float delay)
        {
            if (GetAudioItem(audioID) == null)
            {
                Debug.LogWarning("AudioController: no audio item " + audioID);
                return null;
            }
            var go = new GameObject("AudioObject:" + audioID);
            go.transform.SetParent(parent != null ? parent : s_Instance.transform, false);
            AudioObject obj = go.AddComponent<AudioObject>();
            obj.PlayNow(audioID, delay, volume);
            return obj;
        }

        public static void PauseAll(float fadeOut)
        {
            foreach (AudioObject o in AudioObject.s_Live) o.Pause();
        }

        public static void UnpauseAll(float fadeIn)
        {
            foreach (AudioObject o in AudioObject.s_Live) o.Unpause();
        }
    }

    [System.Serializable]
    public class AudioCategory
    {
        public string Name;
        public AudioItem[] AudioItems = new AudioItem[0];
    }

    [System.Serializable]
    public class AudioItem
    {
        public string Name;
        public float Volume = 1f;
        public bool Loop;
        public AudioSubItem[] subItems = new AudioSubItem[0];
    }

    [System.Serializable]
    public class AudioSubItem
    {
        public AudioClip Clip;
    }

    /// <summary>One playing sound. It ends when its clip's length has passed (never when the item loops); a stopped
    /// object that is not played again within the frame is destroyed.</summary>
    public class AudioObject : MonoBehaviour
    {
        internal static readonly List<AudioObject> s_Live = new List<AudioObject>();

        public string audioID;
        public float volume;
        public float pitch = 1f;
        public AudioSubItem subItem;
        bool m_Playing, m_Paused, m_Loop;
        float m_Start, m_Length, m_PausedAt;

        void Awake() => s_Live.Add(this);
        void OnDestroy() => s_Live.Remove(this);

        public bool IsPlaying() => m_Playing && !m_Paused;

        public void PlayNow(string audioID, float delay, float volume)
        {
            AudioItem item = AudioController.GetAudioItem(audioID);
            if (item == null) return;
            this.audioID = audioID;
            this.volume = volume;
            subItem = item.subItems.Length > 0 ? item.subItems[Random.Range(0, item.subItems.Length)] : null;
            m_Loop = item.Loop;
            m_Length = subItem != null && subItem.Clip != null ? subItem.Clip.length : 0f;
            m_Start = Time.time + delay;
            m_Playing = true;
            m_Paused = false;
            Debug.Log("[Audio] play " + audioID + " volume " + volume + (delay > 0f ? " after " + delay + "s" : ""));
        }

        public void Stop()
        {
            m_Playing = false;
            subItem = null;
        }

        public void Pause()
        {
            if (!m_Playing || m_Paused) return;
            m_Paused = true;
            m_PausedAt = Time.time;
        }

        public void Unpause()
        {
            if (!m_Paused) return;
            m_Paused = false;
            m_Start += Time.time - m_PausedAt;
        }

        void Update()
        {
            if (m_Paused) return;
            if (m_Playing && (m_Loop || Time.time < m_Start + m_Length)) return;
            Destroy(gameObject);
        }
    }
}
