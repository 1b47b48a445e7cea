/*
 * Wires the two buttons of ReqiqiuMenu on Awake: to_city cancels camera travel on the scene's
 * ReqiqiuSubBuilding when one exists, and to_world calls WorldSceneHandler.Run(true).
 */
using UnityEngine;
using Construction;

public class ReqiqiuMenu : MonoBehaviour
{

    public GameObject to_city;
    public GameObject to_world;

    public void Awake()
    {
        UIEventListener.Get(to_city).onClick = (x) =>
        {
            if (FindObjectOfType<ReqiqiuSubBuilding>() != null)
            {
                FindObjectOfType<ReqiqiuSubBuilding>().CancelCameraTravel();
            }
        };
        UIEventListener.Get(to_world).onClick = (x) =>
        {
            WorldSceneHandler.Run(true);
        };
    }
}
