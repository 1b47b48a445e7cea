using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Construction;
using RecruitSystem;

/// <summary>
/// Handler for the home city scene: it builds the city's models from the loaded data, binds the
/// buildings to them and starts the city's events and tick; quitting undoes it.
/// </summary>
public class MajorCitySceneHandler : MonoBehaviour
{
    public const string sceneName = "NewMajorCity";
    /// <summary>
    /// Set by a guide that leads into the city; it is used for one entry.
    /// </summary>
    public static Guide.GuideData guide_data;

    private ProgressPanelHandle progress_handle = new ProgressPanelHandle();
    private UpgradeTipHandle upgrade_tip_handle = new UpgradeTipHandle();

    public static void Run()
    {
        // A new player comes from the opening story before the game's data was asked for: the game enters as after login.
        Scene.ShowUI(Game.Instance.isReady ? (OnVoidHandler)RunWithoutUI : () => Game.Instance.StartCoroutine("Enter"), Scene.UIType.DefaultUI);
    }

    public static void RunWithoutUI()
    {
        MajorCitySceneHandler cb = Scene.GetHandler<MajorCitySceneHandler>();
        Scene curScene = Scene.Run(sceneName, true);
        curScene.SetAsync(true);
        if (guide_data != null && guide_data.hide_loading)
        {
            curScene.SetLoadingTip(string.Empty);
        }
        curScene.onBeginEvent = cb.BeginEventHandler;
        curScene.onWaitEvent = cb.WaitEventHandler;
        curScene.onLoadedEvent = cb.LoadedEventHandler;
        curScene.onQuitEvent = cb.QuitEventHandler;
    }

    public void BeginEventHandler(Scene curScene)
    {
        BarrackManager.Instance.Init();
    }

    /// <summary>
    /// Keeps the loading step open until the city's data is in, the battles left to settle (a
    /// crashed battle's dump, a due castle attack) are played in the background, and the barracks
    /// and the player (fetched anew after a won one) are in again.
    /// </summary>
    public IEnumerator WaitEventHandler()
    {
        while (!Game.Instance.GameDataReady())
        {
            yield return null;
        }
        bool settled = false;
        AbBattleController.Instance().DoBackgroundBattle(delegate() { settled = true; });
        while (!settled || !BarrackManager.Instance.Ready() || DataManager.Instance().Player.Player_id == 0)
        {
            yield return null;
        }
    }

    public void LoadedEventHandler(Scene curScene)
    {
        AudioManager.Load(sceneName);
        AudioManager.PlaySceneMusic(sceneName, false, 0f, false);

        TemplateTerrain template = TemplateTerrain.PvPTemplate();
        PlaneHexMap.World.GetInstance().CreateGraph(template.grids, template.def_id);
        ConstructionBirthPlaceHub.Instance().InstantiateBirthPlace(template.birth_place);
        ConstructionManager.Instance.InitTemplateModels(template, delegate(int object_id, HoneyComb.Vector2i xy) { return true; }, true);
        ConstructionManager.Instance.InitPlayerModels(MajorCityMap.Instance(), delegate(int object_id, HoneyComb.Vector2i xy) { return true; });
        BuildingHelp.Instance.BindBehavaiors();
        BlockManager.Instance.BindTreePanel();
        BindBarracks();

        BuildingEventManager.Instance.RegisteEvent();
        progress_handle.StartListenEvent();
        progress_handle.InitProgressPanel();
        upgrade_tip_handle.StartListenEvent();
        NewMajorCity.Instance.MenuPanelHandle.StartListenEvent();
        TouchManager.Instance.SetTouchHandle(NewMajorCity.Instance.TouchHandler());
        // The view stays still while a model is dragged.
        ViewController.GlobalTouchFilter = NewMajorCity.Instance.TouchHandler().MoveViewController;
        MajorCityTick.Instance.Start();

        // The city holds its top bar; a guide that hides the UI (the story's entry) hides it.
        GameObject player_info = Scene.GetPool().Spawn("PlayerInfo", NGUITools.GetUIRoot().transform).gameObject;
        player_info.transform.localScale = Vector3.one;
        player_info.SetActive(guide_data == null || !guide_data.hide_ui);
        guide_data = null;

        DailyAwardBoat boat = FindObjectOfType<DailyAwardBoat>();
        if (boat != null)
        {
            boat.CheckAndMoveBoat();
        }
    }

    /// <summary>
    /// Each barrack's building shows its troops on its roof.
    /// </summary>
    private void BindBarracks()
    {
        List<Barrack> barracks = BarrackManager.Instance.Get();
        for (int i = 0; i < barracks.Count; i++)
        {
            BarrackManager.Instance.BindBehavior(barracks[i]);
        }
    }

    public void QuitEventHandler(Scene curScene)
    {
        MajorCityTick.Instance.Pause();
        ViewController.GlobalTouchFilter = null;
        BuildingEventManager.Instance.DeregisterEvent();
        progress_handle.CancelListenEvent();
        upgrade_tip_handle.CancelListenEvent();
        if (NewMajorCity.Instance != null)
        {
            NewMajorCity.Instance.MenuPanelHandle.CancelListenEvent();
        }
        ConstructionManager.Instance.Clear();
        // The background battles' controller is the city's: it goes now, before a battle opened from here is set up.
        AbBattleController background = FindObjectOfType<AbBattleController>();
        if (background != null)
        {
            DestroyImmediate(background.gameObject);
        }
        Destroy(this);
        curScene.ClearHandler();
    }
}
