/*
 * Forwards a boat click to the reward panel, if one exists in the scene.
 */
using UnityEngine;

public class DailyAwardBoatClick : MonoBehaviour
{
    void OnClick()
    {

        DailyAwardInterface interf = FindObjectOfType<DailyAwardInterface>();
        // Until the boat has arrived and spawned the panel, no panel exists and the click does
        // nothing.
        if (interf != null) interf.OnBtnClick();
    }   
}
