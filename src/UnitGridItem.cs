/*
 * Draws one unit slot in the bottom battle menu: icon, frame, warning sprite, merge badge, health
 * bar and tip text. InitStatus stores the unit ID and template ID. UpdateStatus then works out the
 * merged, dead and has-action flags once and passes them to each Set helper. A _tempID of -1 marks
 * an empty slot, and every helper checks it first. Clicking the slot selects and focuses that unit
 * unless auto play is on.
 */
using System.Linq;
using UnityEngine;


public class UnitGridItem : MonoBehaviour
{
   

    public int unitID
    {
        get { return _unitID; }
    }
    private int _unitID = 0;
    public UITexture iconArmyTex;
    public UISprite iconBackground;
    public UISprite iconTipSprite;
    public UISprite iconMergedSprite;
    public UISprite iconBloodSprite;
    public UILabel labelTexttip;
    /// <summary>
    /// -1 means no unit template is assigned to this slot.
    /// </summary>
    private int _tempID = -1;
    public void OnSelectedClick()
    {
        ArmyUnit item = HubDataUtil.Get_ArmyUnit(_unitID);
        // Clicks do nothing during auto play or when the ID no longer resolves to a unit.
        if (item != null && BattleController.Instance().autoPlay == false)
        {

            ArmyUnit preUnit = HubDataUtil.Get_CurArmyUnit();
            // 0 stands for "no unit selected", so the selection below still runs.
            int preClientID = preUnit == null ? 0 : preUnit.GetAttribute<ComAttribute>().clientID;

            //当前所选单位没有行动力
            if (item.GetAttribute<FightAttribute>().curActionVal <= 0)
            {
                // With no action points left, plays the error sound and a scale pop. The message
                // depends on whose turn it is. The unit is still selected and focused below.
                AudioManager.PlayUIClick("ui_error");

                item.behavior.DoTwnScale(0.3f, 1.2f);

                string tipError = BattleController.Instance().isMyOperation ?
                                    I2.Loc.ScriptLocalization.Get("Battle/PitchUnitNoAction") :
                                    I2.Loc.ScriptLocalization.Get("Battle/EnempOperating");
                TipShow.MsgTipError(tipError);

               
            }
            // Selection and the info window refresh only when this slot's unit is not already the
            // current one. The camera focus always runs.
            if (preClientID != _unitID)
            {
                NormalSTouch.DoPickTouchComplete(item);
                ArmyInfoWindow.Show2(item.GetAttribute<ComAttribute>().clientID);
            }

            BattleViewController.ForcusTo(item.behavior, 0.2f);
        }
    }

    public void InitStatus(int unitID, int tempID, bool bSelected)
    {
        _unitID = unitID;
        _tempID = tempID;

        UpdateStatus(bSelected);
    }

    /// <summary>
    /// Each helper sees _tempID == -1 here and takes its empty branch, so the flags passed in only
    /// matter for SetTipText's bEmpty.
    /// </summary>
    private void SetNoneIcon()
    {
        SetArmyIconSprite();
        SetArmyIconColor(false, false);
        SetBackground(false, true, false, true);
        SetTipSprite(false, false);
        SetMergedIconSprite(false);
        SetBloodValue();
        SetTipText(false, false, true);
    }
    /**
     * bSelected: 是否当前选择
     **/
    public void UpdateStatus(bool selected)
    {
        // Both IDs at their defaults means the slot was never filled, so it is drawn as empty.
        if(unitID == 0 && _tempID == -1)
        {
            SetNoneIcon();
            return;
        }

        ArmyUnit unit = HubDataUtil.Get_ArmyUnit(unitID);
        bool bMerged = IsMerged();
        bool bDeleided = IsDeath(unit, bMerged);
        bool bAction = hasAction(unit);

        SetArmyIconSprite();
        SetBackground(selected, bDeleided, bMerged, bAction);
        SetArmyIconColor(bDeleided, bAction);
        SetTipSprite(bDeleided, bAction);
        SetMergedIconSprite(bMerged);
        SetBloodValue();
        SetTipText(bDeleided, bAction);

        // The slot bounces only while the bottom menu is stretched out.
        if (BattleUIStatus.isBottomMenuStretched)
        {
            Beat(selected);
        }

    }

    /// <summary>
    /// Frame priority runs death, then no action, then selected, then normal. For example, a
    /// selected unit with 0 action points gets "noActionFrame".
    /// </summary>
    private void SetBackground(bool bSelected, bool bDeath, bool bMerged, bool bHasAction)
    {
        if (_tempID == -1)
        {
            iconBackground.spriteName = "noarmytFrame";
        }
        else
        {
            if (bDeath)
            {
                iconBackground.spriteName = "deathFrame";
            }
            else if (!bHasAction)
            {
                iconBackground.spriteName = "noActionFrame";
            }
            else if (bSelected)
            {
                iconBackground.spriteName = "selectedFrame";
            }
            else
            {
                iconBackground.spriteName = "normalFrame";
            }

        }
    }

    private void SetArmyIconSprite()
    {
        if (_tempID == -1)
        {
            iconArmyTex.mainTexture = null;
        }
        else
        {
            // The icon name is the own-camp square icon for the template plus "_round", loaded
            // from Resources on every update.
            string iconName = ArmyUtil.GetSquareIconName(_tempID, CampBelongType.Camp_Mine).ToString() + "_round";
            iconArmyTex.mainTexture = Resources.Load(PathConst.ResArmyIconRoot + iconName) as Texture;
        }
    }

    private void SetArmyIconColor(bool bDeath, bool bHasAction)
    {
        if (_tempID == -1)
        {
            iconArmyTex.color = Color.white;
        }
        else
        {
            // Dead or idle units get their red channel lowered to 128/255; active units keep
            // white.
            Color cl = (bDeath || !bHasAction) ? new Color(128.0f / 255, 1.0f, 1.0f) : Color.white;
            iconArmyTex.color = cl;
        }
    }

    private void SetTipSprite(bool bDeath, bool bHasAction)
    {
        if (_tempID == -1)
        {
            iconTipSprite.enabled = false;
        }
        else
        {
            if (bDeath)
            {
                iconTipSprite.enabled = true;
                // Fills the tip text here too, although UpdateStatus calls SetTipText again
                // afterwards.
                SetTipText(bDeath, bHasAction);
            }
            else if (!bHasAction)
            {
                iconTipSprite.enabled = true;
                SetTipText(bDeath, bHasAction);
            }
            else
            {
                iconTipSprite.enabled = false;
            }
        }
    }

    private void SetMergedIconSprite(bool bMerged)
    {
        if (_tempID == -1)
        {
            iconMergedSprite.enabled = false;
        }
        else
        {
            iconMergedSprite.enabled = bMerged;
            if (bMerged)
                iconMergedSprite.spriteName = "mergeIcon";
        }
    }

    private void SetBloodValue()
    {
        if (_tempID == -1)
        {
            iconBloodSprite.enabled = false;
        }
        else
        {
            ArmyUnit unit = HubDataUtil.Get_ArmyUnit(unitID);
            // Checks for a null unit and death before its attributes are read.
            if ( unit == null || IsDeath(unit, IsMerged()) )
            {
                iconBloodSprite.enabled = false;
            }
            else
            {
                ComAttribute attr = unit.GetAttribute<ComAttribute>();
                iconBloodSprite.enabled = true;
                // Fill is current over maximum life. For example, 30 of 120 gives 0.25.
                iconBloodSprite.fillAmount = (float)attr.lifeValue / (float)attr.maxLifeValue;
            }
        }

    }

    private void SetTipText(bool bDeath, bool bHasAction, bool bEmpty = false)
    {
        if (_tempID == -1)
        {
            labelTexttip.text = string.Empty;
            return;
        }
        // bEmpty clears the text whatever the other flags say; SetNoneIcon uses it.
        if (bEmpty)
        {
            labelTexttip.text = string.Empty;
            return;
        }
        if (bDeath)
        {
            labelTexttip.text = I2.Loc.ScriptLocalization.Get("Battle/DeathUI");
            // Text colour is set only for the death and no-action texts.
            labelTexttip.color = new Color(0, 0, 0);
        }
        else if (!bHasAction)
        {
            labelTexttip.text = I2.Loc.ScriptLocalization.Get("Battle/CannotAction");
            labelTexttip.color = new Color(0, 0, 0);
        }
        else
        {
            labelTexttip.text = string.Empty;
        }

    }


    /// <summary>
    /// true plays the slot's TweenPosition. false snaps back to the tween's from position and
    /// disables it. The slot must carry a TweenPosition.
    /// </summary>
    public void Beat(bool b)
    {
        if (b)
        {
            gameObject.GetComponent<TweenPosition>().PlayForward();
        }
        else
        {
            transform.localPosition = gameObject.GetComponent<TweenPosition>().@from;
            gameObject.GetComponent<TweenPosition>().enabled = false;
        }
    }

    private bool IsMerged()
    {
        return BottomMenuData.isMerged(unitID);
    }

    /// <summary>
    /// A missing or destroyed unit counts as dead. A merged slot is the exception: it is dead only
    /// if the army it merged into no longer resolves to a unit. If the merge data is missing, the
    /// slot stays dead.
    /// </summary>
    private bool IsDeath(ArmyUnit unit, bool bMerged)
    {
        bool bDeath = false;
        if(unit == null || unit.IsDestroied())
        {
            bDeath = true;
            if(bMerged)//被合并的有可能合并单位还没死，注意判断
            {
                UIFightforceData data = BottomMenuData.GetData(unitID);
                if(data != null)
                {
                    ArmyUnit unitt = HubDataUtil.Get_ArmyUnit(data.mergedArmy.mID);
                    bDeath = unitt == null ? true : false;
                }
            }
        }
        return bDeath;
    }

    private bool hasAction(ArmyUnit unit)
    {
        // A missing unit counts as having no action.
        return unit != null && unit.GetAttribute<FightAttribute>().curActionVal > 0 ? true : false;
    }
	
}
