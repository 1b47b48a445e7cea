/*
 * Drives the two battle buttons, one that moves selection to the next army and one that ends the
 * player's turn. Most battle events registered in Awake lead to SetNextArmyOrNextRoundCtrlVisible.
 * That method recomputes the buttons from the controller's auto-play and operation flags and from
 * a scan of the player's units. The pre-swap animation and command-success handlers instead just
 * hide both buttons. The next-army click cycles selection through living units; the next-round
 * click can first ask for confirmation while units still have action points, then unpicks the
 * current unit and asks the controller to start the next round.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// battle ui botom right menu
/// </summary>
public class BottomRightMenu : MonoBehaviour
{
    public GameObject btnNextArmy;
    public GameObject btnNextRound;

    /// <summary>
    /// when battle init begin. 
    /// arg is null
    /// </summary>
    private void Awake()
    {
        // Every registration uses GetHashCode() as the listener key, the same key OnDestroy passes
        // to RemoveAllEventsOnListener; registering under any other key would leave that listener
        // behind after destroy.
        EventManager evSys = BattleController.Instance().eventSys;
        EventDispatcher.RegisterEvent(evSys, BattleEventID.ARMY_SELECTED, this.GetHashCode(), OnArmySelectedEvent);
        EventDispatcher.RegisterEvent(evSys, BattleEventID.AUTO_PLAY_SET, GetHashCode(), OnAutoPlayEvent);
        EventDispatcher.RegisterEvent(evSys, BattleEventID.ROUND_SWAPE_POST, this.GetHashCode(), OnRoundSwapeEvent);
        EventDispatcher.RegisterEvent(evSys, BattleEventID.COMMAND_MAKE_SUCCESS, GetHashCode(), OnCmdMakeSuccessEvent);
        EventDispatcher.RegisterEvent(evSys, BattleEventID.BEFORE_ROUND_SWAPE_ANIM, GetHashCode(), OnBeforRoundSwapAnimEvent);
        //这是第一个不需要等准备的ui上的事件
        EventDispatcher.RegisterEvent(evSys, BattleEventID.UI_INIT_START, this.GetHashCode(), this.OnUIInitStartEvent, ListenerPriority.Priority_Normal);
        EventDispatcher.RegisterEvent(evSys, BattleEventID.BATTLE_FINISHED, this.GetHashCode(), this.OnBattleFinished);
        
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveAllEventsOnListener(BattleController.Instance().eventSys, this.GetHashCode());
    }

    /// <summary>
    /// Each event handler here returns silently on null args or a mismatched eventID before doing
    /// anything.
    /// </summary>
    private void OnUIInitStartEvent(ZentafenEventArgs args)
    {
        if (args == null)
        {
            return;
        }
        if (args.eventID != BattleEventID.UI_INIT_START)
        {
            return;
        }
        SetNextArmyOrNextRoundCtrlVisible();
    }
    //BATTLE_FINISHED
    private void OnBattleFinished(ZentafenEventArgs args)
    {
        //只有标准战斗时才须执行
        if (!IBtInitializer.IsNormal()) return;
        // The normal-battle check runs before the args checks, so in other battle modes this
        // handler does nothing at all.
        if (args == null) return;
        if (args.eventID != BattleEventID.BATTLE_FINISHED)
        {
            return;
        }
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// Next-army needs three things: no auto-play, the player's operation with no sub-succor
    /// operation running in AIController, and at least one operable unit. Next-round needs only the
    /// first two, so it can show while next-army is hidden.
    /// </summary>
    void SetNextArmyOrNextRoundCtrlVisible()
    {
        //botRight menu
        bool curAutoPlay = BattleController.Instance().autoPlay;
        bool isMyOp = BattleController.Instance().isMyOperation
            && !AIController.Instance().isSubSuccorOperation;
        bool hasArmyOportable = HasArmyOportable();

        bool isNextArmyVisible = (!curAutoPlay && isMyOp && hasArmyOportable);//自动战斗不显示..
        btnNextArmy.SetActive(isNextArmyVisible);
        bool isNexRoundVisible = (!curAutoPlay && isMyOp);//自动战斗不显示..
        btnNextRound.SetActive(isNexRoundVisible);
        if (!isNextArmyVisible)
        {
            // With next-army hidden, next-round takes over its exact position so no gap is left.
            btnNextRound.transform.position = btnNextArmy.transform.position;
        }
        else
        {
            // Otherwise next-round sits 0.3 world units above next-army, e.g. next-army at (1, 2,
            // 0) puts next-round at (1, 2.3, 0).
            Vector3 nextRoundPos = Vector3.zero;
            nextRoundPos.Set(
                btnNextArmy.transform.position.x,
                btnNextArmy.transform.position.y + 0.3f,
                btnNextArmy.transform.position.z);
            btnNextRound.transform.position = nextRoundPos;
        }
    }
    public void OnBtnSaveReportClick()
    {
    }
    public void btnNextRoundClick()
    {
        DoNextRoundPlay();
    }

    /// <summary>
    /// Collects non-destroyed units in dictionary order. It then walks at most armyList.Count
    /// steps, wrapping around, and picks and focuses the first unit that is alive, not
    /// pitchSelected, not Succor and not a building. With an empty list the loop never runs and
    /// nothing is selected.
    /// </summary>
    public void btnNextArmyClick()
    {
        ArmyUnit curArmyUnit = HubDataUtil.Get_CurArmyUnit();
        List<ArmyUnit> armyList = new List<ArmyUnit>();
        Dictionary<int, ArmyUnit> armyDict = HubDataUtil.Get_DictArmyUnits(false);
        foreach (KeyValuePair<int, ArmyUnit> paird in armyDict)
        {
            if (!paird.Value.IsDestroied())
            {
                armyList.Add(paird.Value);
            }
        }
        int curIndex = 0;
        // The current unit's fightOrder is used as the starting position in armyList when it is no
        // greater than Count - 1; with no current unit, or a larger value, the walk starts at 0.
        if (curArmyUnit != null && curArmyUnit.behavior.GetAttribute<FightAttribute>().fightOrder <= armyList.Count - 1)
        {
            curIndex = curArmyUnit.behavior.GetAttribute<FightAttribute>().fightOrder;
        }
        else
        {
            curIndex = 0;
        }

        for (int i = 0; i < armyList.Count; i++)
        {
            ArmyUnit armyUnit = armyList[curIndex];
            if (armyUnit != null
                && !armyUnit.IsDestroied()//If this Army is destroied,return...
                && !armyUnit.pitchSelected)//this Army maybe selected before. ,return...
            {
                ComAttribute comAtt = armyUnit.behavior.GetAttribute<ComAttribute>();
                FightAttribute fightAtt = armyUnit.behavior.GetAttribute<FightAttribute>();
                if (fightAtt.belongType != BelongType.Succor && !comAtt.isBuiling)
                {//only find attack and building things.Not care about succeor .
                    NormalSTouch.DoPickTouchComplete(armyUnit);
                    BattleViewController.ForcusTo(armyUnit.behavior, 0.2f);
                    break;
                }
            }
            // Wraps to the start, e.g. with 3 units index 2 goes to 0, so each unit is checked at
            // most once per click.
            curIndex = (curIndex >= armyList.Count - 1) ? 0 : curIndex + 1;
        }
    }

    /// <summary>
    /// Returns true at the first unit that is alive, not Succor, not a building, not pitchSelected
    /// and has curActionVal above 0. An empty dictionary gives false.
    /// </summary>
    bool HasArmyOportable()
    {
        bool hasArmyOportable = false;
        Dictionary<int, ArmyUnit> armyDict = HubDataUtil.Get_DictArmyUnits(false);
        foreach (KeyValuePair<int, ArmyUnit> item in armyDict)
        {
            if (!item.Value.IsDestroied())
            {
                ComAttribute comAtt = item.Value.GetAttribute<ComAttribute>();
                FightAttribute fightAtt = item.Value.GetAttribute<FightAttribute>();
                if (fightAtt.belongType != BelongType.Succor && !comAtt.isBuiling)
                {//only find attack and building things.Not care about succeor .
                    if (!item.Value.pitchSelected
                        && fightAtt.curActionVal > 0)
                    {//This Army is not selected and has some action val....
                        hasArmyOportable = true;
                        break;
                    }
                }
            }
        }
        return hasArmyOportable;
    }

    /// <summary>
    /// Looks for any alive non-succor unit with action points left; noUseArmy ends up as the last
    /// such unit, but only whether it is null matters.
    /// </summary>
    public void DoNextRoundPlay()
    {
        //如果我方回合有单位未行动，显示提示没行动的部队
        ArmyUnit noUseArmy = null;
        Dictionary<int, ArmyUnit> armys = HubDataUtil.Get_DictArmyUnits(false);
        foreach (var paird in armys)
        {
            FightAttribute fightAtt = paird.Value.GetAttribute<FightAttribute>();
            if (!fightAtt.isSuccorUnit)
            {
                if (!paird.Value.IsDestroied() && fightAtt.curActionVal > 0)
                {
                    noUseArmy = paird.Value;
                }
            }
        }

        // With units still able to act, a localized confirm dialog asks first. Yes starts the
        // round; no refocuses the camera on the current unit, if any.
        if (noUseArmy != null)
        {
            ConfirmWindow.GetDialog().ShowDialog(true
                , I2.Loc.ScriptLocalization.Get("Battle/SwapeRoundConfirm")
                , (y) =>
                     {
                         if (y)
                         {
                             this.DoNextRoundStart();
                         }
                         else
                         {
                             ArmyUnit curArmyUnit = HubDataUtil.Get_CurArmyUnit();
                             if (curArmyUnit != null)
                             {
                                 BattleViewController.ForcusTo(curArmyUnit.behavior, 0.15f);
                             }
                         }
                     });
        }
        else
        {
            DoNextRoundStart();
        }
    }

    /// <summary>
    /// 开始下一回合
    /// </summary>
    void DoNextRoundStart()
    {
        ////romove operation battle ui && unselect army.
        btnNextRound.SetActive(false);
        // Next-round is hidden and the current unit unpicked before the controller starts the next
        // round, so neither carries into the round change.
        NormalSTouch.DoUnPickTouchArmy(HubDataUtil.Get_CurArmyUnit());
        //Go to next battle
        BattleController.Instance().StartNextRound(true);
    }

    /// <summary>
    /// receive EventAutoPlaySet event and remove UIElements or show ui again.
    /// </summary>
    /// <param name="args"> args.obj is bool value</param>
    void OnAutoPlayEvent(ZentafenEventArgs args)
    {
        if (args == null)
        {
            return;
        }
        if (args.eventID != BattleEventID.AUTO_PLAY_SET)
        {
            return;
        }
        // args.obj is not read here; the auto-play state is read again from BattleController.
        SetNextArmyOrNextRoundCtrlVisible();
    }

    void OnArmySelectedEvent(ZentafenEventArgs args)
    {
        if (args == null)
        {
            return;
        }
        if (args.eventID != BattleEventID.ARMY_SELECTED)
        {
            return;
        }
        SetNextArmyOrNextRoundCtrlVisible();
    }

     void OnRoundSwapeEvent(ZentafenEventArgs args)
    {
        if (args == null)
        {
            return;
        }
        if (args.eventID != BattleEventID.ROUND_SWAPE_POST)
        {
            return;
        }
        SetNextArmyOrNextRoundCtrlVisible();
    }

    void OnBeforRoundSwapAnimEvent(ZentafenEventArgs args)
    {
        if (args == null)
        {
            return;
        }
        if (args.eventID != BattleEventID.BEFORE_ROUND_SWAPE_ANIM)
        {
            return;
        }
        // Both buttons stay hidden during the turn-change banner; the ROUND_SWAPE_POST handler
        // later recomputes them.
        btnNextArmy.SetActive(false);
        btnNextRound.SetActive(false);
    }

    void OnCmdMakeSuccessEvent(ZentafenEventArgs args)
    {
        if (args == null)
        {
            return;
        }
        if (args.eventID != BattleEventID.COMMAND_MAKE_SUCCESS)
        {
            return;
        }

        // After a successful command on the player's turn, both buttons are hidden once
        // Is_AllArmyUnitsActionInvalidOnLogic(false) reports no unit can act. Otherwise visibility
        // is left as it was until another event.
        if (BattleController.Instance().isMyOperation
            && HubDataUtil.Is_AllArmyUnitsActionInvalidOnLogic(false)
            )
        {
            btnNextArmy.SetActive(false);
            btnNextRound.SetActive(false);
        }
    }
}
