using UnityEngine;

[ExecuteInEditMode]
public class FaceToCamera : MonoBehaviour
{
    public Transform cameraGroup; 
	// Use this for initialization
	void Start ()
    {
        if(cameraGroup == null)
        {
            // Throws if no object named CameraGroup exists in the scene.
            cameraGroup = GameObject.Find("CameraGroup").transform;
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Runs in edit mode too, so labels face the camera while editing the scene.
        transform.LookAt(cameraGroup);
	}
}
