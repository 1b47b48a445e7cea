using System.Collections;
using PlaneHexMap;
using UnityEngine;

/// <summary>
/// Handler for the battle scene. SetArgs hands it the battle (how it is entered and with what);
/// Run hands the battle data over and loads the scene, whose load builds the map, its units and
/// terrain, then starts the battle through the initializer of its mode.
/// </summary>
public class BattleSceneHandler : MonoBehaviour
{
    public const string sceneName = "Battlefield";

    static BSHandlerArgs _args;
    static BSHandlerArgs2 _args2;
    static bool _autoPlay;

    /// <summary>
    /// The level's extra settings for the running battle (escape hex, enemy life percents).
    /// </summary>
    public static BSHandlerArgs2 args2
    {
        get { return _args2; }
    }

    public static void SetArgs(BSHandlerArgs args, BSHandlerArgs2 args2 = null)
    {
        _args = args;
        _args2 = args2;
    }

    /// <summary>
    /// Without new arguments the battle the caller prepared itself is loaded (the tutorial's story
    /// replay sets its report and mode directly), with no level extension.
    /// </summary>
    public static void Run()
    {
        if (_args == null)
        {
            _args2 = null;
        }

        Scene.ShowUI(delegate
        {
            BattleSceneHandler cb = Scene.GetHandler<BattleSceneHandler>();

            Scene curScene = Scene.Run(BattleSceneHandler.sceneName, true);
            curScene.SetAsync(true);

            curScene.onBeginEvent = cb.BeginEventHandler;
            curScene.onWaitEvent = cb.WaitEventHandler;
            curScene.onLoadedEvent = cb.LoadedEventHandler;
            curScene.onQuitEvent = cb.QuitEventHandler;
        }, Scene.UIType.DefaultUI);
    }

    /// <summary>
    /// The battle's data is handed over only now, after the last scene (maybe a battle) has quit
    /// and cleared its own.
    /// </summary>
    public void BeginEventHandler(Scene curScene)
    {
        _autoPlay = false;
        if (_args != null)
        {
            _args.ReleaseInitPrevData();
            _autoPlay = _args.bAutoStartBattle;
            _args = null;
        }
        IBtInitializer.Ptr().DataInit();
    }

    /// <summary>
    /// The loading panel stays until the armies' models are in the pool.
    /// </summary>
    public IEnumerator WaitEventHandler()
    {
        bool loaded = false;
        WorldBattle.GetInstance().CreateWorld(HoneyComb.BattleSimulator.IsSimulatorActive() ? WorldBattle.WorldType.Simulator : WorldBattle.WorldType.Normal);
        DynBattleResLoader.AssetResAddPool_N(delegate() { loaded = true; });
        while (!loaded)
        {
            yield return null;
        }
    }

    public void LoadedEventHandler(Scene curScene)
    {
        WorldBattle world = WorldBattle.GetInstance();
        world.LoadWorld();
        world.LoadTerrain(BattleManager.GetTransform());
        // The tiles drop into place before the battle starts.
        world.SpawnAction(delegate()
        {
            IBtInitializer.Ptr().LoadInit(_autoPlay);
            if (IBtInitializer.IsNormal())
            {
                GeneralTraTriChecker.CheckOnInitStart();
            }
        });
    }

    /// <summary>
    /// The handler stays (a battle may be entered again from this scene, as scouting does).
    /// </summary>
    public void QuitEventHandler(Scene curScene)
    {
        BattleController.Instance().Exit();
        DynBattleResLoader.Clear();
        curScene.ClearHandler();
    }
}
