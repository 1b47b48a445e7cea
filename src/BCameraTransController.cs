/*
 * Moves the battle camera at battle start and during kill shots. AdjustView2 tweens the camera
 * into place over 1.3 seconds and keeps the static loading flag set until _DoFinish starts the
 * battle and hands control to the ViewController with PVP or PVE limits; AdjustView1 places the
 * camera at once instead. A kill shot event with backTo false stores the current position and has
 * the ViewController feature the target. One with backTo true tweens back to the stored position,
 * after which DoBackToComplete re-enables free control. The instance is published statically from
 * Awake until OnDestroy.
 */
using UnityEngine;
using Planet;
using PlaneHexMap;
using HoneyComb;
using BehaviorDesigner.Runtime;

public class BCameraTransController : MonoBehaviour
{
    const int KillShotEventId = 1012;

    /// <summary>
    /// Static, so IsLoading works without an instance; true only from the start of AdjustView2's
    /// tween until _DoFinish.
    /// </summary>
    static bool _loading = false;

    public Camera camera;

    Vector3 originalPos = Vector3.zero;
    Vector3 targetForcusPos = Vector3.zero;
    /// <summary>
    /// Set when a kill shot focus starts and cleared only by DoBackToComplete, so further focus
    /// events are ignored until the camera has returned.
    /// </summary>
    bool _isKillShotForcuing = false;
    bool doingBackTo = false;
    bool _initAutoStartBattle = false;
    ViewController _viewController;


    static BCameraTransController instance = null;
    public static BCameraTransController Instance()
    {
        return instance;
    }

    void Awake()
    {
        BCameraTransController.instance = this;
        _viewController = transform.GetComponent<ViewController>();
        // The listener is keyed by GetHashCode so OnDestroy can remove it;
        // BattleController.Instance() must exist before this object wakes.
        EventDispatcher.RegisterEvent(BattleController.Instance().eventSys, KillShotEventId
                , GetHashCode(), new EventListener.EventNotifyFunc(OnKillShotEventNotify), ListenerPriority.Priority_Normal);
    }

    void OnDestroy()
    {
        EventDispatcher.RemoveAllEventsOnListener(BattleController.Instance().eventSys, GetHashCode());
        BCameraTransController.instance = null;
    }

    public static bool IsLoading()
    {
        return _loading;
    }

    public void AdjustView2(bool AutoBattle = false)
    {
        // Once IBtInitializer.IsVisited() is true this does nothing, so neither the tween nor
        // _DoFinish runs.
        if(!IBtInitializer.IsVisited())
        {
            _initAutoStartBattle = AutoBattle;
            _loading = true;
            // A fresh tween per call; _DoFinish destroys the TweenPosition found on the
            // ViewController's target once it ends.
            TweenPosition tmpT = gameObject.AddComponent<TweenPosition>();
            tmpT.ResetToBeginning();
            tmpT.method = UITweener.Method.EaseOut;

            if (this.IsPVPMap() && !BattleSimulator.IsSimulatorActive())
            {
                transform.position = new Vector3(-6.436208f, 7.701273f, 9.901811f);
                transform.localEulerAngles = WorldBattle.GetInstance().cameraEuler;  
                tmpT.from = transform.position;
                // Newbie level 2003 uses a fixed end point instead of centring on the landed
                // force.
                if (NewbiewLevelUtil.IsNewbiewLevel2003(WorldBattle.GetInstance().battleData.island.data.Level_player_id))
                {
                    tmpT.to = new Vector3(-5.11895f, 3.94766f, 8.25868f);
                }
                else
                {
                    // The first force landed: an own force, else a mercenary, else the support
                    // (BattleData.HasArmy starts a battle with any of them).
                    attacker_forces forces = WorldBattle.GetInstance().battleData.forces;
                    force myForce = forces.Own_forces.Count > 0 ? forces.Own_forces[0] : forces.Mercenaries.Count > 0 ? forces.Mercenaries[0] : forces.Support[0];
                    Vector3 targetCenterPoint = HexCoordinates.HexToWorld3D(new Vector3i(myForce.Grid_x, myForce.Grid_y, -myForce.Grid_x - myForce.Grid_y));
                    Vector3 targetPoint = new Vector3(targetCenterPoint.x, 3.94766f, targetCenterPoint.z);

                    Ray r = camera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.0f));
                    // Backs off along the view ray as far as the ray falls over the height 3.94766,
                    // then takes that height: the ray from there meets the ground at the force, at
                    // the screen centre.
                    Vector3 offsetPos = targetPoint + r.direction * (3.94766f / r.direction.y);
                    // The step along the ray lifts y to twice 3.94766: with direction (0, -0.5,
                    // 0.866) the factor is -7.895, moving the point 6.837 back in z and up to y
                    // 7.895, which this line resets.
                    offsetPos.y = 3.94766f;

                    tmpT.to = offsetPos;
                }
            }
            else
            {
                transform.localEulerAngles = WorldBattle.GetInstance().cameraEuler;
                // Outside PVP the tween starts from a fixed raised point and ends at WorldBattle's
                // camera position.
                tmpT.from = new Vector3(0, 8.7f, -7.8f);
                tmpT.to = WorldBattle.GetInstance().cameraPos;
            }
                

            tmpT.duration = 1.3f;
            // When the tween ends, _DoFinish clears the loading flag and starts the battle with
            // the stored auto flag.
            tmpT.SetOnFinished(new EventDelegate(_DoFinish));
            tmpT.PlayForward();
        }  
    }


    /// <summary>
    /// Places the camera without a tween and enables the ViewController, but does not start the
    /// battle.
    /// </summary>
    public void AdjustView1()
    {
        if (this.IsPVPMap())
        {
            SetPVPViewControllerLimit();
            transform.position = new Vector3(-5.348557f, 3.947659f, 8.260019f);
            transform.localEulerAngles = WorldBattle.GetInstance().cameraEuler;   
        }
        else
        {
            SetPVEViewControllerLimit(); 
            transform.position = WorldBattle.GetInstance().cameraPos;
            transform.localEulerAngles = WorldBattle.GetInstance().cameraEuler;  
        }
        _viewController.enabled = true;
    }

    /// <summary>
    /// PVE limits are centred on the origin; the PVP limits use a smaller radius, a higher height
    /// range and an offset centre.
    /// </summary>
    private void SetPVEViewControllerLimit()
    {
        _viewController.restrictRadius = 9;
        _viewController.restrictY = new Vector2(1.5f, 6.5f);
        _viewController.restrictCenter = Vector3.zero;
    }

    private void SetPVPViewControllerLimit()
    {
        _viewController.restrictRadius = 8;
        _viewController.restrictY = new Vector2(3f, 8f);
        _viewController.restrictCenter = new Vector3(-3.37f, 0.0f, 4.7f);
    }

    /// <summary>
    /// True only when no simulator is active and the island is PVP or newbie level 2000 or 2003;
    /// while simulating, every map takes the PVE path.
    /// </summary>
    public bool IsPVPMap()
    {
        WorldIslandData islandData = WorldBattle.GetInstance().battleData.island;
        if (!BattleSimulator.IsSimulatorActive())
        {
            if (islandData.type == BattleType.PVP || NewbiewLevelUtil.IsNewbiewLevel2000(islandData.data.Level_player_id)
                || NewbiewLevelUtil.IsNewbiewLevel2003(islandData.data.Level_player_id))
            {
                return true;
            }
        }

        return false;
    }

    private Vector3 GetVector3(int mapSize)
    {
        float[] fCameraPos = new float[3] {0, 0, 0};

        string szText = GameConfig.GeneralConfig[ConfigTableName.BattleCameraConfig][mapSize.ToString()][BattleCameraConfig.invs_v];
            string[] tmpPos = szText.Split(new char[] { ',' });
            for (int j = 0; j < tmpPos.Length; ++j)
            {
                fCameraPos[j] = float.Parse(tmpPos[j]);
            }

        return new Vector3(fCameraPos[0], fCameraPos[1], fCameraPos[2]);
    }

    void _DoFinish()
    {
        // Cleared before DoBattleStart runs, so during that call IsLoading already returns false.
        BCameraTransController._loading = false;
        BattleController.Instance().DoBattleStart(_initAutoStartBattle);

        ViewController viewCtr = transform.GetComponent<ViewController>();

        if (this.IsPVPMap())
        {
            SetPVPViewControllerLimit();   
        }
        else
        {
            SetPVEViewControllerLimit();
        }
        viewCtr.enabled = true;
        Destroy(viewCtr.target.GetComponent<TweenPosition>());
    }

    private void OnKillShotEventNotify(ZentafenEventArgs args)
    {
        if (args != null)
        {
            if (args.eventID == KillShotEventId)
            {
                // The event must carry a bool under backTo and a GameObject under target; free
                // camera control is switched off for either kind.
                doingBackTo = (bool)args.argumets["backTo"];
                GameObject target = (GameObject)args.argumets["target"];
                transform.GetComponent<ViewController>().enabled = false;
                if (doingBackTo)
                {
                    this.targetForcusPos = originalPos;
                    DoMoveCameraOnKillShotNotify(true);  
                }
                else
                {
                    // A second focus event before the return keeps originalPos at the position
                    // from before the first focus.
                    if (!_isKillShotForcuing) // forcusing
                    {
                        _isKillShotForcuing = true;
                        originalPos = transform.position;
                        // Outside report playback the focus ignores the time scale.
                        bool ignoreTimeScale = IBtInitializer.IsReport() ? false : true;
                        ViewController.Instance.FeaturePoint(target.transform.position, 3f, 0.3f, ignoreTimeScale);
                    }
                }
            }
        }
    }

    private void DoMoveCameraOnKillShotNotify(bool bBackTo)
    {
        transform.GetComponent<ViewController>().enabled = false;
        this.targetForcusPos = originalPos;
        TweenPosition tpt = TweenPosition.Begin(this.gameObject, 0.6f, targetForcusPos, true);
        tpt.from = transform.position;
        // A back-to move is always time scaled; any other move ignores the time scale except
        // during report playback.
        tpt.ignoreTimeScale = (bBackTo || IBtInitializer.IsReport()) ? false : true;
        tpt.SetOnFinished(new EventDelegate(DoBackToComplete));
    }

    /// <summary>
    /// Clearing both flags lets the next kill shot focus again; free control comes back last.
    /// </summary>
    void DoBackToComplete()
    {
        Object.Destroy(this.gameObject.GetComponent<TweenPosition>());
        doingBackTo = false;
        _isKillShotForcuing = false;
        transform.GetComponent<ViewController>().enabled = true;
    }
}
