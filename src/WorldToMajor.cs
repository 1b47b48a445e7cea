/*
 * Runs the button that leaves the world map for the major city. The button is tinted disabled
 * while the network wait queue holds references, and clicks are ignored during that time. A notice
 * is shown when the main task is finished, the castle is below level 4 and a worker is free. That
 * check runs on start, on gold, wood or stone changes, and whenever a building finishes.
 */
using UnityEngine;
using Construction;
using Guide;

/// <summary>
/// 世界地图往主城的按钮
/// </summary>
public class WorldToMajor : MonoBehaviour
{
    private UIWidget w;
    private UIButton b;
    public GameObject buildNotity;

    private bool waitNetData;

    private static EventDelegate.Callback cfa;

	void Start ()
    {
        waitNetData = NetWaitQueue.shareNetWaitQueue.HasRef();
        w = GetComponent<UIWidget>();
        b = GetComponent<UIButton>();
        EventDelegate.Add(b.onClick, () =>
        {
            if (NetWaitQueue.shareNetWaitQueue.HasRef()) return;
            MajorCitySceneHandler.Run();
        });
        Check();
	}

    #region notity

    void OnEnable()
    {
        DataManager.Instance().Player.OnPlayerAttiChangeHandler += PlayerResChange;
        BuildingFinish.AddListener(BuildFinish);
    }

    void OnDisable()
    {
        // Removes both handlers added in OnEnable, so a disabled button stops reacting to resource
        // and building events.
        DataManager.Instance().Player.OnPlayerAttiChangeHandler -= PlayerResChange;
        BuildingFinish.RemoveListener(BuildFinish);
    }

    private void PlayerResChange(PlayerAtti a)
    {
        if (a == PlayerAtti.Player_Gold || a == PlayerAtti.Player_Wood || a == PlayerAtti.Player_Stone)
        {
            Check();
        }
    }

    private void BuildFinish(int hold_id)
    {
        Check();
    }

    private void Check()
    {
        bool show = false;
        if (Singleton<GuideManager>.Instance.IsMainTaskFinish 
            && BuildingManager.Instance.GetCastle().level<4            
            && BuildingManager.Instance.WorkerIsFree())
        {
            show = true;
        }
        NGUITools.SetActive(buildNotity, show);
    }

    #endregion

    void FixedUpdate()
    {
        // Polls every fixed step but recolors the widget only when the waiting state changes.
        bool curr = NetWaitQueue.shareNetWaitQueue.HasRef();
        if(waitNetData != curr)
        {
            waitNetData = curr;
            w.color = waitNetData ? NGUIColor.Disable :NGUIColor.Normal;
        }
    }
}
