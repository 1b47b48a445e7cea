using UnityEngine;

/// <summary>
/// Public so Unity serializes it; assign the shader in the Inspector.
/// </summary>
public class ShadersManager : MonoBehaviour {
    public Shader shader1;
    
    // Use this for initialization
    void Start () {
        
    }
}
