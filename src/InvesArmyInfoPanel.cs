/*
 * A pooled popup that shows a unit's name, level, health and attack or guard values and follows
 * that unit on screen. GetTip despawns any existing panel, then spawns a new one under the UI
 * root's "Camera" child, sets its follow target and resolves cameras. Show then fills the labels
 * and plays alpha and scale tweens, optionally scheduling an auto-hide. The static field keeps at
 * most one panel at a time. Update projects the target's world position through the game camera
 * and then the UI camera every frame.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 部队属性面板
/// </summary>
public class InvesArmyInfoPanel : MonoBehaviour
{
    public UILabel labelName;
    public UILabel labelLevel;

    public UILabel labelBloodVal;

    public UILabel labelFightLab;
    public UILabel labelFightVal;

    public UILabel labelMoveRangeVal;

    public Transform followTarget;//跟随的目标对象 ,血量~.

    public Transform tranAction;
    public Transform transFight;
    public Transform transBlood;


    /// <summary>
    /// When true, a target outside the viewport counts as not visible and the panel stops moving,
    /// staying where it was last placed.
    /// </summary>
    public bool disableIfInvisible = true;
    public Camera gameCamera = null;
    public Camera uiCamera = null;

    private bool mIsVisible = false;

    /// <summary>
    /// The single live panel; static Hide despawns it and sets it to null.
    /// </summary>
    private static InvesArmyInfoPanel panel;

    private void SetVisible(bool val)
    {
        mIsVisible = val;
    }

    static public InvesArmyInfoPanel GetTip(Transform parent)
    {
        //camera .......
        Camera uiCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));

        GameObject uiRootGo = NGUITools.GetRoot(uiCamera.gameObject);

        // A new request replaces the current panel instead of stacking a second one.
        if (null != panel)
        {
            Hide();
        }

        panel = Scene.GetPool().Spawn("InvesArmyInfoPanel", uiRootGo.transform.FindChild("Camera")).gameObject.GetComponent<InvesArmyInfoPanel>();
        panel.followTarget = parent;
        panel.transform.localScale = new Vector3(1, 1, 1);
        // Cameras are looked up only while the fields are null: the game camera from the target's
        // layer, the UI camera from the panel's own layer.
        if (panel.gameCamera == null)
        {
            panel.gameCamera = NGUITools.FindCameraForLayer(parent.gameObject.layer);
        }
        if (panel.uiCamera == null)
        {
            panel.uiCamera = NGUITools.FindCameraForLayer(panel.gameObject.layer);
        }
        return panel;
    }


    /// <summary>
    /// Static buildings show only name and level, because SetLayoutActive hides the blood, fight
    /// and action rows.
    /// </summary>
    public void Show(ArmyUnit armyUnit, float delayHideTime = 0f)//如果设置大于0s则会自动隐藏
    {
        string fightStr = string.Empty;

        ComAttribute comAtt = armyUnit.behavior.GetAttribute<ComAttribute>();

        //set UI value
        labelName.text = comAtt.szName;
        labelLevel.text = "Lv" + ZentafenUnitTemUtil.GetArmyUnitLevel(comAtt.objID);
        SetLayoutActive(!comAtt.isStaticBuilding);

        if (!comAtt.isStaticBuilding)
        {
            FightAttribute fightAtt = armyUnit.behavior.GetAttribute<FightAttribute>();

            //name
            labelName.text = comAtt.szName;
            //blood..
            labelBloodVal.text = comAtt.lifeValue.ToString();
            //level..
            labelLevel.text = "Lv" + ZentafenUnitTemUtil.GetArmyUnitLevel(comAtt.objID);
            bool isHasAtk = true;
            // Buildings of army type Shoubeibudui show guard range; other buildings show attack.
            // Either way the move-range row is hidden.
            if (comAtt.isBuiling)
            {
                if (fightAtt.armyType == CArmyType.Shoubeibudui)
                {
                    //守备范围
                    fightStr = fightAtt.guard_range.ToString();
                    isHasAtk = (fightAtt.guard_range != 0);
                    labelFightLab.text = I2.Loc.ScriptLocalization.Get("Inves/guard_range");
                }
                else
                {
                    // Equal bounds show one number, e.g. 8 and 8 give "8"; otherwise 5 and 8 give
                    // "5-8".
                    fightStr = (fightAtt.minAttackVal == fightAtt.maxAttackVal) ?
                        fightAtt.maxAttackVal.ToString() : fightAtt.minAttackVal + "-" + fightAtt.maxAttackVal;
                    isHasAtk = !(fightAtt.minAttackVal == 0 && fightAtt.maxAttackVal == 0);
                    labelFightLab.text = I2.Loc.ScriptLocalization.Get("Inves/Fight");
                }

                tranAction.gameObject.SetActive(false);
            }
            else
            {
                labelFightLab.text = I2.Loc.ScriptLocalization.Get("Inves/Fight");

                tranAction.gameObject.SetActive(true);
                //移动范围..
                fightStr = fightAtt.limitActionVal.ToString();
                labelMoveRangeVal.text = fightStr;

                fightStr = (fightAtt.minAttackVal == fightAtt.maxAttackVal) ?
                    fightAtt.maxAttackVal.ToString() : fightAtt.minAttackVal + "-" + fightAtt.maxAttackVal;
            }

            labelFightVal.text = fightStr;

            // Hides the value row's parent when a building has no guard range or zero attack; for
            // non-buildings isHasAtk stays true.
            labelFightVal.transform.parent.gameObject.SetActive(isHasAtk);
        }
        //effect
        DoTweenAlpha(true);
        DoTweenScale(true);

        // Any non-zero delay schedules AutoHide by name string.
        if (delayHideTime != 0)
        {
            Invoke("AutoHide", delayHideTime);
        }
    }

    void SetLayoutActive(bool active)
    {
        transBlood.gameObject.SetActive(active);
        transFight.gameObject.SetActive(active);
        tranAction.gameObject.SetActive(active);
    }

    public void Touch()
    {
        // Turns the current NGUI touch's screen position into a world point and passes it to the
        // IBSTouch handler.
        Vector3 touchWorldPos = TouchManager.GetTouchPosVec3(UICamera.currentTouch.pos);
        IBSTouch.Handler().Touch(touchWorldPos);
    }

    void AutoHide()
    {
        Hide();
    }
    static public void Hide()
    {
        // Does nothing when no panel exists.
        if (null != panel)
        {
            Scene.GetPool().Despawn(panel.transform);
            panel = null;
        }
    }

    public void Hide(float delaytime)
    {
        // Zero or negative hides at once. Otherwise a coroutine is started only when the object is
        // active in the hierarchy, because Unity cannot start coroutines on inactive objects; if
        // it is inactive, nothing happens.
        if (delaytime <= 0)
        {
            Hide();
        }
        else
        {
            if (transform.gameObject.activeInHierarchy)
            {
                StartCoroutine(HideDelay(delaytime));
            }
        }
    }
    IEnumerator HideDelay(float delaytime)
    {
        yield return new WaitForSeconds(delaytime);
        Hide();
    }

    void DoTweenAlpha(bool enable)
    {
        TweenAlpha twa = transform.GetComponent<TweenAlpha>();
        twa.enabled = enable;
        if (enable)
        {
            // Resetting before PlayForward replays the tween from its start on every Show.
            twa.ResetToBeginning();
            twa.PlayForward();
        }
    }

    void DoTweenScale(bool enable)
    {
        TweenScale tws = transform.GetComponent<TweenScale>();
        tws.enabled = enable;
        if (enable)
        {
            tws.ResetToBeginning();
            tws.PlayForward();
        }
    }

    string GetAtkRangeVal(ArmyUnit armyUnit)
    {
        FightAttribute fightAtt = armyUnit.behavior.GetAttribute<FightAttribute>();
        if (fightAtt.minAttackRan != fightAtt.maxAttackRan)
        {
            return fightAtt.minAttackRan.ToString() + "-" + fightAtt.maxAttackRan;
        }
        else
        {
            return fightAtt.maxAttackRan.ToString();
        }
    }

    void Update()
    {
        if (panel != null && panel.followTarget != null)
        {
            Vector3 pos = panel.followTarget.position;

            // Outside orthographic mode, z above 0 means the target is in front of the camera.
            // With disableIfInvisible set, it must also lie strictly inside 0 to 1 on both
            // viewport axes.
            Vector3 viewPos = gameCamera.WorldToViewportPoint(pos);

            bool visible = (gameCamera.isOrthoGraphic || viewPos.z > 0f) &&
                (!disableIfInvisible ||
                (viewPos.x > 0f && viewPos.x < 1f &&
                 viewPos.y > 0f && viewPos.y < 1f));

            if (mIsVisible != visible) SetVisible(visible);

            // Update the label's visibility and position as needed
            if (visible)
            {
                // World to screen through the game camera, then screen to world through the UI
                // camera, with z zeroed so the panel stays on the UI plane.
                viewPos = gameCamera.WorldToScreenPoint(panel.followTarget.position);
                //update my position
                viewPos = uiCamera.ScreenToWorldPoint(viewPos);
                viewPos.z = 0;
                transform.position = viewPos;
            }
        }
    }
}
