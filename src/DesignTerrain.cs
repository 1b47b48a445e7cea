using UnityEngine;
using SaveAndLoad;
using Melsatec;

public class DesignTerrain : MonoBehaviour {

    /// <summary>
    /// Has no body.
    /// </summary>
    public void SaveToFile()
    {
        
    }
}
