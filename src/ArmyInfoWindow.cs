/*
 * Shows one pooled detail window for a single army unit. It fills the unit's icon, level, HP,
 * action, attack, vision and anger values, a tech line, restraint and feature text, a merge marker
 * and a set of buff icons. Static members hold the shared state: the current client ID, the target
 * position, the window instance and a visibility flag. Show looks the unit up by _clientID, spawns
 * the window under the UI root on first use and calls ShowInfo, which fills each section in turn
 * and resets the value-page toggle. Hide clears the ID and deactivates the window, and OnDestroy
 * clears the static references so the next Show spawns a fresh window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArmyInfoWindow : MonoBehaviour
{
    /// <summary>
    /// Selects which value page is shown: ModeType_1 shows tranValues1 and ModeType_2 shows
    /// tranValues2. ModeType_Unknown is only a reset value, and DoModeShow turns it into
    /// ModeType_1.
    /// </summary>
    private enum ModeType
    {
        ModeType_Unknown,
        ModeType_1,
        ModeType_2,
    }

    /// <summary>
    /// Local position under the UI root where the window is placed; it is kept so that Show2 and
    /// Show3 can redisplay the window at the last position.
    /// </summary>
    public static Vector3 _tPos = Vector3.zero;
    public static ArmyInfoWindow unitInfoWindow = null;
    /// <summary>
    /// Set to true by ShowInfo and to false by HideWindow; Show2 redisplays the window only while
    /// this is true.
    /// </summary>
    public static bool bShow = false;
    /// <summary>
    /// ID of the unit being shown, or zero after Hide or OnDestroy. Each button handler looks the
    /// unit up again through this ID.
    /// </summary>
    private static int _clientID = 0;

    public UIWidget widget;
    public UITexture textureIcon;
    public UILabel labelLevel;
    public UILabel labelHP;
    public UILabel labelActionForce;
    public UILabel labelAttackDamage;
    public UILabel labelAttackRange;
    public UILabel labelVisionField;
    public UILabel labelAngerVal;
    public UILabel labelAngerGasTech;
    public UILabel labelRestraintShip;

    public Transform transMerge;
    public Transform buffMounter;

    public UILabel labelFeature;

    public UISprite spriteArrow;
    public UISprite spriteNuQiDetail;

    public Transform tranValues1;
    public Transform tranValues2;

    /// <summary>
    /// Buff icon components under buffMounter. They are reused across ShowInfo calls, and
    /// UpdateBuffData trims the list to the number of buffs.
    /// </summary>
    private List<MIconItemEx> lstBuffIcons = new List<MIconItemEx>();

    private ModeType modeType;

    private static SDItemInfo.BtnBack onBack; 

    private static SDItemInfo.BtnClose OnCloseBtnClick;

    /// <summary>
    /// The ID and position are stored first, so a call with bImmdeialty false only records them for
    /// a later Show3. When the unit lookup returns null, nothing is shown and an already open
    /// window keeps its old content.
    /// </summary>
    public static void Show(int clientID, bool bImmdeialty, Vector3 pos)
    {
        SetClientID(clientID);

        _tPos = pos;
        if (bImmdeialty)
        {
            ArmyUnit a = HubDataUtil.Get_ArmyUnit(_clientID);

            if (a != null)
            {
                // The window is spawned only once and then reused until it is destroyed.
                if (unitInfoWindow == null)
                {
                    Camera ca = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
                    GameObject root = NGUITools.GetRoot(ca.gameObject);

                    unitInfoWindow = Scene.GetPool().Spawn("ArmyDetailWindow", root.transform).GetComponent<ArmyInfoWindow>();
                    unitInfoWindow.transform.localScale = new Vector3(1, 1, 1);
                }
                unitInfoWindow.ShowInfo(a, _tPos);
            }
        }
    }

    public static void SetClientID(int clientID)
    {
        _clientID = clientID;
    }

    /// <summary>
    /// Returns the window's widget. If no window exists yet, it creates one and deactivates it, so
    /// a caller can get the widget without the window appearing.
    /// </summary>
    public static UIWidget GetWidget()
    {
        if (unitInfoWindow == null)
        {
            Camera ca = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
            GameObject root = NGUITools.GetRoot(ca.gameObject);

            unitInfoWindow = Scene.GetPool().Spawn("ArmyDetailWindow", root.transform).GetComponent<ArmyInfoWindow>();
            unitInfoWindow.transform.localScale = new Vector3(1, 1, 1);
            unitInfoWindow.gameObject.SetActive(false);   
        }
        return unitInfoWindow.widget;
    }

    /// <summary>
    /// Redisplays the stored _clientID at _tPos, but only while the window exists and is marked as
    /// shown.
    /// </summary>
    public static void Show2(int clientID, bool bImmdeiately = true)
    {
        if (unitInfoWindow != null && bShow)
        {
            Show(_clientID, bImmdeiately, _tPos);
        }
    }

    /// <summary>
    /// Shows the stored _clientID at _tPos whether or not the window is open, for example after
    /// Show was called with bImmdeialty false.
    /// </summary>
    public static void Show3(bool bImmediately = true)
    {
        Show(_clientID, bImmediately, _tPos);
    }

    /// <summary>
    /// Clears _clientID before hiding, so the stored ID no longer refers to the unit that was
    /// shown.
    /// </summary>
    public static void Hide()
    {
        _clientID = 0;

        if (unitInfoWindow != null)
        {
            unitInfoWindow.HideWindow();
        }
    }

    #region privates

    /// <summary>
    /// Clearing the static reference makes the next Show or GetWidget spawn a new window instead of
    /// reaching the destroyed one.
    /// </summary>
    private void OnDestroy()
    {
        _clientID = 0;
        unitInfoWindow = null;
    }

    /// <summary>
    /// Fills the window for one unit. Because modeType is reset to Unknown before DoModeShow, each
    /// new display starts on the first value page with the right arrow, whatever page was open
    /// before.
    /// </summary>
    private void ShowInfo(ArmyUnit unit, Vector3 pos)
    {
        bShow = true;

        modeType = ModeType.ModeType_Unknown;

        gameObject.SetActive(true);
        // The window is reparented to the UI root on every show, so pos is read in that root's
        // local space.
        transform.parent = NGUITools.GetRoot(NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI")).gameObject).transform;
        transform.localPosition = pos;
        transform.localScale = new Vector3(1, 1, 1);

        ComAttribute comAttr = unit.GetAttribute<ComAttribute>();
        FightAttribute fightAttr = unit.GetAttribute<FightAttribute>();
        BaseNuQiSkill nuqiSkill = unit.nuQiSkill;

        UpdateDataInfo(comAttr, fightAttr, unit.nuQiSkill.id);
        UpdateMergeInfo(fightAttr);
        UpdateBuffInfo(nuqiSkill);

        DoModeShow();
    }

    private void HideWindow()
    {
        bShow = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows a tooltip with the description of the unit's nuQiSkill. When a non-AI unit has no
    /// skill ID, the ID is built from army type and research level, as in UpdateDataInfo. An ID
    /// that stays zero or below shows nothing.
    /// </summary>
    public void OnBtnMoreClick()
	{
        ArmyUnit unit = HubDataUtil.Get_ArmyUnit(_clientID);   
        if (unit == null)
        {
            return;
        }

        ComAttribute comAttr = unit.GetAttribute<ComAttribute>();
        FightAttribute fightAttr = unit.GetAttribute<FightAttribute>();
        int nuqiID = unit.nuQiSkill.id;
        if (!comAttr.isAI && nuqiID <= 0)
        {
            int resid = Research.GetResearchType((int)ResearchEffectType.NuQiLevelUp, (int)fightAttr.armyType);
            int level = ScienceSys.Instance().Level(resid);   
            nuqiID = (int)fightAttr.armyType * 100 + level;
        }

        if (nuqiID > 0)
        {
            string detailInfo = GameConfig.GeneralConfig[ConfigTableName.NuQi][nuqiID.ToString()][NuQi_Conf.desc];
            string strResult = I2.Loc.ScriptLocalization.Get(detailInfo);
            EditorTooltip.Tooltip(strResult, spriteNuQiDetail.GetComponent<UIWidget>(), true, EditorTooltip.CornerType.CB, EditorTooltip.TextOverflow.ResizeHeight);
        }
	}

    public void OnBtnMoreInfoClick()
    {
        ArmyUnit unit = HubDataUtil.Get_ArmyUnit(_clientID); 
        ComAttribute comAttr = unit.GetAttribute<ComAttribute>();
        FightAttribute fightAttr = unit.GetAttribute<FightAttribute>();
        // Here the camp side comes from isAI and isSuccorUnit, while UpdateDataInfo takes it from
        // fightAttr.belongType.
        CampBelongType belongType = comAttr.isAI ? CampBelongType.Enemy : (fightAttr.isSuccorUnit ? CampBelongType.AlliedForce : CampBelongType.Player);

        ScienceSys.ShowArmy((ResearchType)fightAttr.armyType,
            ArmyUtil.GetArmyLevel(comAttr.tempID), 
            belongType,
            () => { },
            () => { },
            fightAttr.areaSwap);
    }

    /// <summary>
    /// Each click flips between the two value pages.
    /// </summary>
    public void OnBtnArrowClick()
    {
        DoModeShow();
    }

    /// <summary>
    /// From ModeType_1 the window goes to ModeType_2; from ModeType_2 or ModeType_Unknown it goes
    /// to ModeType_1. The arrow sprite points left on page two and right on page one.
    /// </summary>
    private void DoModeShow()
    {
        if (modeType == ModeType.ModeType_1)
        {
            modeType = ModeType.ModeType_2;
            tranValues1.gameObject.SetActive(false);
            tranValues2.gameObject.SetActive(true);
            spriteArrow.spriteName = "arrow_l";
        }
        else
        {
            modeType = ModeType.ModeType_1;
            tranValues1.gameObject.SetActive(true);
            tranValues2.gameObject.SetActive(false);
            spriteArrow.spriteName = "arrow_r";
        }
    }

    #endregion

    /// <summary>
    /// True only when the window exists and is active in the hierarchy; bShow is not checked.
    /// </summary>
    public static bool IsVisibleNow()
    {
        return unitInfoWindow != null && unitInfoWindow.gameObject.activeInHierarchy;
    }

    public void OnBackgroundClick()
    {

    }

    #region functional

    /// <summary>
    /// Fills the icon and every text label. Example of the tech line: a non-AI unit with army type
    /// 3, no skill ID and research level 2 gets techID 302. The label then shows the NuQi name for
    /// key 302, or an empty-key lookup when that row is missing, followed by Lv.2, since 302 % 100
    /// is 2.
    /// </summary>
    private void UpdateDataInfo(ComAttribute comAttr, FightAttribute fightAttr, int nuqiID)
    {
        CampBelongType belongType = fightAttr.belongType == BelongType.Succor ? CampBelongType.AlliedForce : (fightAttr.belongType == BelongType.Player ? CampBelongType.Player : CampBelongType.Enemy);
        string spriteName = ArmyUtil.GetSquareIconName(comAttr.tempID, belongType, fightAttr.areaSwap).ToString();

        textureIcon.mainTexture = Resources.Load(PathConst.ResArmyIconRoot + spriteName) as Texture;
        
        labelLevel.text = comAttr.level.ToString();
        labelHP.text = comAttr.lifeValue + "/" + comAttr.maxLifeValue;
        labelActionForce.text = (int)fightAttr.curActionVal + "/" + (int)fightAttr.limitActionVal;
        labelAttackDamage.text = fightAttr.minAttackVal + "~" + fightAttr.maxAttackVal;
        // The range shows one number when min equals max and min/max otherwise; for example, 2 and
        // 4 gives 2/4.
        labelAttackRange.text = fightAttr.minAttackRan == fightAttr.maxAttackRan ? fightAttr.minAttackRan.ToString() : fightAttr.minAttackRan + "/" + fightAttr.maxAttackRan;
        labelVisionField.text = fightAttr.curVision.ToString();
        // nuqiVal is scaled by 100 and truncated, so 0.456 shows as 45/100.
        labelAngerVal.text = (int)(fightAttr.nuqiVal * 100.0f) + "/100";

        int techID = nuqiID;

        string techKey = string.Empty;
        if (!comAttr.isAI && nuqiID <= 0)
        {
            int resid = Research.GetResearchType((int)ResearchEffectType.NuQiLevelUp, (int)fightAttr.armyType);
            int level = ScienceSys.Instance().Level(resid);   
            techID = (int)fightAttr.armyType * 100 + level;
        }
  
        if (GameConfig.GeneralConfig[ConfigTableName.NuQi].ContainsKey(techID.ToString()))
        {
            techKey = GameConfig.GeneralConfig[ConfigTableName.NuQi][techID.ToString()][NuQi_Conf.name];
        }
        labelAngerGasTech.text = I2.Loc.ScriptLocalization.Get(techKey) + " Lv." + (techID % 100);

        int armyType = (int)fightAttr.armyType;
        string tmp = string.Empty;
        // When the army type has no config row, the restraint text falls back to the localized
        // nullEmpty string, which is passed through localization again on the next line.
        if (GameConfig.GeneralConfig[ConfigTableName.Army_Type].ContainsKey(armyType.ToString()))
        {
            tmp = GameConfig.GeneralConfig[ConfigTableName.Army_Type][armyType.ToString()][Army_Type.restrain_des];
        }
        else
        {
            tmp = I2.Loc.ScriptLocalization.Get("nullEmpty");
        }
        labelRestraintShip.text = I2.Loc.ScriptLocalization.Get(tmp);

        tmp = GameConfig.GeneralConfig[ConfigTableName.Army_Type][armyType.ToString()][Army_Type.description];
        labelFeature.text = I2.Loc.ScriptLocalization.Get(tmp);
    }

    /// <summary>
    /// The merge marker is shown only when the unit has at least one merge data entry.
    /// </summary>
    private void UpdateMergeInfo(FightAttribute fightAttr)
    {
        bool showMerge = fightAttr.lstMergeDatas.Count > 0;
        transMerge.gameObject.SetActive(showMerge);
    }

    /// <summary>
    /// Brings the icons in line with the skill's buffs, then lays them out from point 0,0 of
    /// buffMounter.
    /// </summary>
    private void UpdateBuffInfo(BaseNuQiSkill nuqiSkill)
    {
        UpdateBuffData(nuqiSkill);
        RepositionIcons(lstBuffIcons, 0, 0);
    }

    private void Test()
    {
        for (int i = 0; i < 5; i++)
        {
            lstBuffIcons.Add(CreateMounterIcAtom(101, 1));
        }
    }

    /// <summary>
    /// Instantiates an icon prefab from Resources under buffMounter and sets its buff; adding it to
    /// lstBuffIcons is left to the caller.
    /// </summary>
    private MIconItemEx CreateMounterIcAtom(int buffID, int buffType)
    {
        GameObject child = Instantiate(Resources.Load(PathConst.ResUIBattle + "MounterIconItemEx")) as GameObject;
        child.transform.parent = buffMounter;
        child.transform.localScale = new Vector3(1, 1, 1);
        MIconItemEx mieIcon = child.GetComponent<MIconItemEx>();
        mieIcon.SetBuff(buffID, buffType);
        return mieIcon;
    }

    /// <summary>
    /// Matches icons to buffs by position, with index counting every buff in dictionary order. A
    /// buff whose type is already shown by an icon changes nothing. Otherwise the icon at index is
    /// reassigned, or a new icon is appended when the list is too short. Afterwards, each icon at
    /// index or beyond is destroyed.
    /// </summary>
    private void UpdateBuffData(BaseNuQiSkill nuqiSkill)
    {
        int index = 0;
        Dictionary<int, IBuff> mapBuffs = nuqiSkill.GetDictBuffs();
        foreach (KeyValuePair<int, IBuff> kvBuff in mapBuffs)
        {
            bool bFind = false;
            for (int i = 0; i < lstBuffIcons.Count; i++)
            {
                MIconItemEx mieBuff = lstBuffIcons[i];
                if (mieBuff.buffType == kvBuff.Value.GetBuffType())
                {
                    bFind = true;
                }
            }
            if (!bFind)
            {
                if (index < lstBuffIcons.Count)
                {
                    lstBuffIcons[index].SetBuff(kvBuff.Value.GetBuffID(), kvBuff.Value.GetBuffType());
                }
                else
                {
                    lstBuffIcons.Add(CreateMounterIcAtom(kvBuff.Value.GetBuffID(), kvBuff.Value.GetBuffType()));
                }
            }

            index++;
        }
        // removeIndex stays fixed while RemoveAt shrinks the list, so the loop keeps deleting the
        // element in that slot until the count equals it. With 2 buffs and 4 icons, two icons are
        // removed from slot 2.
        int removeIndex = index;
        while (removeIndex < lstBuffIcons.Count)
        {
            DestroyImmediate(lstBuffIcons[removeIndex].gameObject);
            lstBuffIcons.RemoveAt(removeIndex);
        }
    }

    private void RepositonBuffIcons()
    {
        RepositionIcons(lstBuffIcons, 0, 0);
    }

    /// <summary>
    /// Places icons in a three-column grid when there are three or more, otherwise in one column,
    /// and tells each icon through UpdateUI whether the narrow layout is used. Grid example: with
    /// icon width 40 and height 40, i = 4 lands in column 1, row 1, at x = 80 and y = -50.
    /// </summary>
    private void RepositionIcons(List<MIconItemEx> lstIcons, float baseX, float baseY)
    {
        float x = baseX;
        float y = baseY;
        
        int lineNum = lstIcons.Count >= 3 ? 3 : 1;
        bool bNarrow = lineNum < 3;
        Vector3 tPos = Vector3.zero; // so as to avoid too many GC.
        for (int i = 0; i < lstIcons.Count; i++)
        {
            MIconItemEx mieIcon = lstIcons[i];
            if (lineNum == 3)
            {
                x = baseX + (i % 3) * mieIcon.widget.width * 2;
                y = baseY - (i / 3) * mieIcon.widget.height * 1.25f;
            }
            else
            {
                x = baseX;
                y = baseY - i * mieIcon.widget.height * 1.25f;
            }
            tPos.Set(x, y, 0);
            mieIcon.transform.localPosition = tPos;
            mieIcon.UpdateUI(bNarrow);
        }
    }
    #endregion
}
