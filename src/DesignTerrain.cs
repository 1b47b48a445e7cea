/*
 * A Unity component exposing a public, parameterless SaveToFile method.
 */
using UnityEngine;

public class DesignTerrain : MonoBehaviour {

    public void SaveToFile()
    {
        
    }
}
