/*
 * Keeps one lazily created operate panel that follows the current manually controlled unit.
 * ShowPanel accepts only Toushiche units, or Nuche units with action left. It hides the panel
 * unless that unit is the current army unit with action value above zero; otherwise it creates the
 * panel if needed, installs the per-type touch handler and parents the panel to the unit's
 * transform. Create wires btnAttack's press, drag and click events to the SceneUITouchHandler on
 * the same object, which forwards them to whichever handler LoadPanelShow set.
 */
using System;
using UnityEngine;

/// <summary>
/// this is a panel which get attached to the current arm which under manual control.
/// </summary>
public class ArmyOperatePanel : MonoBehaviour
{
	/// <summary>
	/// The single live panel: null until Create runs, and null again after DestroyPanel or
	/// destruction.
	/// </summary>
	public static ArmyOperatePanel instance;
    public GameObject btnAttack;

	#region static api
    /// <summary>
    /// behavior: current armyunit's game behavior
    /// bShow: whether show current behavior's Operate Panel
    /// </summary>
    public static void ShowPanel(BaseBehavior behavior, bool bShow)
    {
        if (behavior != null)
        {
            FightAttribute fightAttr = behavior.GetAttribute<FightAttribute>();
            // assist unit has no any actionVal, please div actionVal == 0 in this place. 
            // which caused by previous panel 'clicked', while this situation current action unit is an assist unit.
            if (fightAttr.armyType == CArmyType.Toushiche ||
                (fightAttr.armyType == CArmyType.Nuche && fightAttr.curActionVal > 0))
            {
                // A Toushiche unit passes the type check even at zero action value, but
                // IsShowPanel still hides the panel in that case.
                if (!IsShowPanel(behavior) || !bShow)
                {
                    HidePanel();
                    return;
                }
                if (instance == null)
                {
                    instance = Create();
                }

                // The handler is installed on every show, so a panel reused for another army type
                // gets that type's handler.
                if (!LoadPanelShow(behavior))
                {
                    HidePanel();
                }
                Vector3 pos = Vector3.zero;
                // In the 3D view, the panel is lifted by 30% of the unit's height; for example,
                // height 2 places it 0.6 above the unit's position. In other views it sits at the
                // unit's position.
                if (BattleController.Instance().battleViewMode == BViewMode.View_3D)
                {
                    pos = new Vector3(0, behavior.adapter.GetHeight() * 0.3f, 0f);
                }
                else
                {
                    pos = new Vector3(0, 0, 0);
                }

                // Parenting to the unit makes the panel move with it; its position is then set in
                // world space.
                instance.transform.parent = behavior.transform;
                instance.transform.position = behavior.transform.position + pos;
                instance.transform.gameObject.SetActive(true);
            }
        }
        else
        {
            HidePanel();
        }
    }

    private void OnDestroy()
    {
        instance = null;
    }

    /// <summary>
    /// A delay of zero or less deactivates the panel at once; a positive delay deactivates it after
    /// that many seconds through Invoke.
    /// </summary>
    public static void HidePanel(float dealytime = 0)
    {
        if (instance != null)
        {
            if (dealytime <= 0)
            {
                instance.transform.gameObject.SetActive(false);
            }
            else
            {
                instance.Hide(dealytime);
            }
        }
    }

    private void Hide(float delaytime)
    {
        // Invoke finds Hide2 by its name string, so Hide2 must keep this exact name.
        Invoke("Hide2", delaytime);
    }
    private void Hide2()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the reference in the same call as Destroy, so a ShowPanel later in the same frame
    /// creates a new panel instead of using the one being destroyed.
    /// </summary>
    public static void DestroyPanel()
    {
        if (instance != null)
        {
            GameObject.Destroy(instance.transform.gameObject);
            instance = null;
        }
    }
	#endregion

    private static ArmyOperatePanel Create()
    {
        GameObject child = UnityEngine.Object.Instantiate(Resources.Load(PathConst.ResUIRoot + "Battle/ArmyOperatePanel")) as GameObject;
        ArmyOperatePanel tmp = child.GetComponent<ArmyOperatePanel>();
        SceneUITouchHandler handler = child.GetComponent<SceneUITouchHandler>();
        UIEventListener.Get(tmp.btnAttack).onPress = handler.OnSceneUITouchPress;
        UIEventListener.Get(tmp.btnAttack).onDrag = handler.OnSceneUITouchDrag;
        UIEventListener.Get(tmp.btnAttack).onClick = handler.OnSceneUITouchClick;

        return tmp;
    }

    /// <summary>
    /// True only when the unit has action value above zero and its clientID equals the current army
    /// unit ID.
    /// </summary>
    private static bool IsShowPanel(BaseBehavior behavior)
    {
        if (behavior != null  &&  behavior.GetAttribute<FightAttribute>().curActionVal > 0  
            && HubDataUtil.Get_CurArmyUnitID() == behavior.GetAttribute<ComAttribute>().clientID)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns false for army types other than Nuche and Toushiche. It calls into instance, so the
    /// panel must already exist.
    /// </summary>
    public static bool LoadPanelShow(BaseBehavior behavior)
    {
        bool bRes = false;
        FightAttribute fightAttr = behavior.GetAttribute<FightAttribute>();
        switch (fightAttr.armyType)
        {
            case CArmyType.Nuche:
                {
                    instance.LoadBallistaPanel();
                    bRes = true;
                    break;
                }
            case CArmyType.Toushiche:
                {
                    instance.LoadCatapultPanel();
                    bRes = true;
                    break;
                }
            default:
                break;
        }

        return bRes;
    }

    #region ballista
    void LoadBallistaPanel()
    {
        SceneUITouchHandler handle = instance.transform.gameObject.GetComponent<SceneUITouchHandler>();
        if (handle != null)
        {
            handle.SetScenUIHandler(new BallistaOprtHandler());
        }
    }
    #endregion

    #region catapult
    void LoadCatapultPanel()
    {
        SceneUITouchHandler handle = instance.transform.gameObject.GetComponent<SceneUITouchHandler>();
        if (handle != null)
        {
            handle.SetScenUIHandler(new CatapultOprtHandler());
        }

    }
    #endregion
}
