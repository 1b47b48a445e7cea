using UnityEngine;

/// <summary>
/// One instance of T for the whole run: Instance returns the T already in the scene or makes a
/// GameObject holding one, and keeps it across scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (T)FindObjectOfType(typeof(T));
                if (instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    instance = go.AddComponent<T>();
                }
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    /// <summary>
    /// The next Instance call makes a new one once this one is gone.
    /// </summary>
    public virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
