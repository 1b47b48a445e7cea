/// <summary>
/// Opens the battle editor scene. Run first shows the default UI; inside that callback it starts
/// the scene asynchronously with an empty loading tip and wires this handler's begin, loaded and
/// quit callbacks to it. Awake publishes the live instance. On quit the component destroys itself
/// and clears every scene callback.
/// </summary>
public class BattleEditorSceneHandler : UnityEngine.MonoBehaviour
{
    public static string sceneName = "BattleEditor";

    #region Schedule
    public static BattleEditorSceneHandler Instance { get; set; }

    public static void Run()
    {
        Scene.ShowUI( delegate() 
        {
            // The handler is fetched inside the callback, so it is looked up only once the UI step
            // has run.
            var handler = Scene.GetHandler<BattleEditorSceneHandler>();

            var scene = Scene.Run(sceneName, true);
            scene.SetAsync(true);
            scene.SetLoadingTip(string.Empty);         // 加载时不显示界面提示

            scene.onBeginEvent = handler.BeginEventHandler;
            scene.onLoadedEvent = handler.LoadedEventHandler;
            scene.onQuitEvent = handler.QuitEventHandler;
        }, Scene.UIType.DefaultUI );
    }

    /// <summary>
    /// 脚本激活时手动赋值
    /// </summary>
    void Awake()
    {
        Instance = this;
    }

    public void BeginEventHandler(Scene scene)
    {
    }


    public void LoadedEventHandler(Scene scene)
    {
    }


    public void QuitEventHandler(Scene curScene)
    {
        // Destroy is deferred to the end of the frame, so the lines after it still run on this
        // instance.
        Destroy(this);
        Instance = null;

        // All four hooks are nulled, onWaitEvent too, even though Run never sets it; the scene
        // then holds no delegates into the destroyed handler.
        curScene.onBeginEvent = null;
        curScene.onWaitEvent = null;
        curScene.onLoadedEvent = null;
        curScene.onQuitEvent = null;
    }
    #endregion
}
