using UnityEngine;

/// <summary>
/// One instance of T per scene: Instance() returns the T placed in the scene, or makes a
/// GameObject holding one; it goes with the scene.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance()
    {
        if (instance == null)
        {
            instance = (T)FindObjectOfType(typeof(T));
            if (instance == null)
            {
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
        }
        return instance;
    }
}
