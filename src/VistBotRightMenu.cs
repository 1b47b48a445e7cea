/*
 * Leaves the battle first, then runs the major city scene.
 */
using Planet;
using UnityEngine;


public class VistBotRightMenu : MonoBehaviour
{


    public void OnBtnBackWorld()
    {
        BattleController.Instance().Exit();
        MajorCitySceneHandler.Run();
    }
}
