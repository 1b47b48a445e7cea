/*
 * Bug-report panel. Awake wires the buttons and subscribes to BBBug.onCommitEvent and the current
 * scene's quit event. Commit sends the typed text, and Add shows the screenshot as a thumbnail and
 * asks for it to be attached. Success, close and scene quit all go through Clear, which
 * unsubscribes, destroys the panel and resets BBBug's screenshot state.
 */
using UnityEngine;
using I2.Loc;

public class UIBugPanel : MonoBehaviour
{
    public GameObject btnCommit;

    public GameObject btnClose;

    public UIInput input;

    public UITexture tex2D;

    public GameObject btnAdd;

    private Scene scene;

    public void Awake()
    {
        UIEventListener.Get(btnCommit).onClick += OnCommitClickHandler;
        UIEventListener.Get(btnClose).onClick += OnCloseHandler;
        UIEventListener.Get(btnAdd).onClick += OnAddHandler;
        BBBug.onCommitEvent += OnCommitedEventHandler;
        scene = Scene.GetCurScene();
        scene.onQuitEvent += OnSceneQuitHandler;
    }

    void OnDestroy()
    {
    }

    private void OnCommitClickHandler(GameObject go)
    {
        // Empty text is not sent. While a report is pending, BBBug ignores further taps.
        if (string.IsNullOrEmpty(input.value))
        {
            return;
        }

        BBBug.SendBugInfo(input.value);
    }

    private void OnCommitedEventHandler()
    {
        TipShow.MsgTipInfo(ScriptLocalization.Get("Bug_Commit_Tip_Sucess"));
        Clear();
    }

    private void OnCloseHandler(GameObject go)
    {
        Clear();
    }
    
    private void OnAddHandler(GameObject go)
    {
        if (null != tex2D)
        {
            tex2D.mainTexture = BBBug.screenShot;
            // The thumbnail is 68×68. The flag is set even if screenShot is null, and SendBugInfo
            // then omits the image.
            tex2D.width = tex2D.height = 68;
            BBBug.needCommitImage = true;
        }
    }
    
    private void OnSceneQuitHandler(Scene scene)
    {
        Clear();
    }

    private void Clear()
    {
        if (scene != null)
        {
            scene.onQuitEvent -= OnSceneQuitHandler;
        }
        // Unsubscribing from the static event keeps it from calling into the destroyed panel.
        BBBug.onCommitEvent -= OnCommitedEventHandler;
        Destroy(gameObject);
        BBBug.Clear();
    }
}
