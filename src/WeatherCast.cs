/*
 * Keeps an effect either following the main camera at an offset or fixed at where it was when last
 * enabled.
 */
using UnityEngine;

public class WeatherCast : MonoBehaviour
{
    Vector3 initPos;
    public bool followMainCam = true;
    public Vector3 offPos=new Vector3(0,0,50);
    // Use this for initialization
    void OnEnable()
    {
        // Captured on every enable, so re-enabling after a move makes the new position home.
        initPos = transform.position;
    }

    void FixedUpdate()
    {
        if (followMainCam)
        {
            // Reads Camera.main each physics step; the default offset puts the effect 50 units
            // ahead on Z.
            transform.position = Camera.main.transform.position+offPos;
        }
        else {
            transform.position = initPos;
        }
    }
}
