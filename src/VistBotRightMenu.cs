using PCBattle;
using PCBattle.BattleLogic;
using PCBattle.UserInterface;
using Planet;
using UnityEngine;

using ValralixGame.Sys;

public class VistBotRightMenu : MonoBehaviour
{


    /// <summary>
    /// Exits the battle before loading the city scene.
    /// </summary>
    public void OnBtnBackWorld()
    {
        BattleController.Instance().Exit();
        MajorCitySceneHandler.Run();
    }
}
