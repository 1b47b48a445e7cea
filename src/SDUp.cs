/*
 * Drives a research upgrade panel. The UpID setter fills in the title, the time, the head image or
 * army model, a list of stat rows, and the gold and diamond prices. The button handlers wired in
 * Start turn those prices into an upgrade, an optional speed-up of research already running, or an
 * instant finish. Each static AddItem* helper reads config tables for one upgrade id. When bCmp is
 * set and a previous level exists, it shows the previous value plus the increase, and it skips
 * rows that do not change. Gold and Diamond are computed by the setter and read later by the click
 * handlers, and researchType must be set through ResearchType before a click.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using I2.Loc;
using System.Reflection;
using Thrift.Async;




public class SDUp : MonoBehaviour 
{
    public SDDialogNode DialogNode;
    public UIButton Back;
    public UIButton Close;
    public UIButton btnUp;
    public UIButton Finish;
    public UITable Group1;
    public UITable Group2;
    /// <summary>
    /// Row template shared by every instance. CreateItem loads it once, and each AddItem* call
    /// clones it under Group1.
    /// </summary>
    public static GameObject prefabGroupItem;
    public ResCost CostGold;
    public UILabel CostDiamond;
    public UILabel Title;
    public UITexture Head;
    public UILabel UpTime;
    public UISprite bg1;
    public UISprite bg2;
    /// <summary>
    /// Gold price of the shown upgrade, set by the UpID setter. The btnUp handler compares it with
    /// the player's gold to decide whether diamonds must cover part of it.
    /// </summary>
    protected int Gold;
    /// <summary>
    /// Price for finishing instantly: the gold converted by Gold2D_Imme plus the upgrade time
    /// converted by Time2D. The Finish handler charges exactly this amount.
    /// </summary>
    protected int Diamond;
    public Transform lt;
    public Transform rb;

    /// <summary>
    /// Upgrade id from the last UpID assignment. Up passes it to ScienceSys, and the Finish dialog
    /// uses it for the research name.
    /// </summary>
    protected int upID;
    /// <summary>
    /// Set through ResearchType. The speed-up dialog uses it to choose the building name, and
    /// ImmediatResearch uses it to pick the record it finishes.
    /// </summary>
    protected int researchType;

    /// <summary>
    /// Hides the head texture for object type 1, where the UpID setter shows an army model instead.
    /// Because is_normal is fixed to true, bg1 is shown and bg2 hidden.
    /// </summary>
    void SetHeadName(int researchType)
    {
        int type = Research.GetObjectType(researchType);

        NGUITools.SetActive(Head.gameObject, type != 1);

        bool is_normal  = true;
        NGUITools.SetActive(bg1.gameObject, is_normal);
        NGUITools.SetActive(bg2.gameObject, !is_normal);

        SDListItem.SetHeadTexture(Head, researchType, CampBelongType.Camp_Mine);
    }

    /// <summary>
    /// Write-only. Each assignment adds new rows to Group1 without removing rows from an earlier
    /// assignment.
    /// </summary>
    public int UpID
    {
        set
        {
            upID = value;
            int type = Research_Upgrade.GetType(upID);
            int level = Research_Upgrade.GetLevel(upID);

            // The title format receives the localized research name and the upgrade's level as its
            // two arguments.
            Title.text = string.Format(I2.Loc.ScriptLocalization.Get("Science/Up/UpTitle"), I2.Loc.ScriptLocalization.Get(Research.GetName(type)), level);
            UpTime.text = TimeUtil.Format(Research_Upgrade.GetTime(upID));
            
            SetHeadName(type);
            int objType = Research.GetObjectType(type);
            // The object type of the research picks which stat rows are built. Every call here
            // passes bCmp as true, so rows show the previous level and the gain wherever a
            // previous level exists.
            if (objType == 1)
            {
                // The model shown is the army at the upgrade's own level. For example, level 3
                // uses ArmyUtil.GetArmyID(armyType, 3).
                int armyID = ArmyUtil.GetArmyID((CArmyType)Research.GetObjectID(type), level);

                ModelCamera.Instance.ChangeSoliderModel(armyID, CampBelongType.Camp_Mine);
                
                // A helper adds no row when its stat equals the previous level's, so the list can
                // hold fewer rows than there are calls.
                AddItemArmyHP(Group1.gameObject, prefabGroupItem, upID, true);
                AddItemArmyAttack(Group1.gameObject, prefabGroupItem, upID, true);
                AddItemArmyAction(Group1.gameObject, prefabGroupItem, upID, true);
                AddItemArmyVision(Group1.gameObject, prefabGroupItem, upID, true);
                AddItemArmyAttackRange(Group1.gameObject, prefabGroupItem, upID, true);
                AddItemArmyRecruitTime(Group1.gameObject, prefabGroupItem, upID, true);
                AddItemArmyNeedGold(Group1.gameObject, prefabGroupItem, upID, true);
            }
            else if(objType == 2)
            {
                AddItemTrapDamage(Group1.gameObject, prefabGroupItem, upID, true);
            }
            else if( objType==3)
            {
                AddItemTactics(Group1.gameObject, prefabGroupItem, upID, true);
            }
            else if (objType == 4)
            {
                int soliderID = Research.GetObjectID(type);
                // Uses the level after the player's current level as held by ScienceSys, not the
                // level stored in upID. For example, current level 2 builds rows for the id
                // returned by Research_Upgrade.GetID(soliderID, 3).
                int soliderLevel = ScienceSys.Instance().Level(type) + 1;
                int nextUpID = Research_Upgrade.GetID(soliderID, soliderLevel);
                AddItemArmyAnger(Group1.gameObject, prefabGroupItem, nextUpID, true);
                AddItemArmyBuffer(Group1.gameObject, prefabGroupItem, nextUpID, true);
            }
            else if (objType == 5)
            {
                AddItemAuto(Group1.gameObject, prefabGroupItem , upID ,true);
            }


            // The experience row is added for every object type, including types that got no other
            // rows.
            AddItemExp(Group1.gameObject, prefabGroupItem, upID);

            // Makes both tables lay out their children again so the newly added rows are placed.
            Group1.repositionNow = true;
            Group2.repositionNow = true;

            Gold = Research_Upgrade.GetGold(upID);

            CostGold.Type = resource_type.GOLD;
            CostGold.ResNum = Gold;

            Diamond = ScienceSys.Gold2D_Imme(Gold); // 升级时直接升级
            // The upgrade time is passed to Time2D as both of its arguments, and the result is
            // added to the converted gold.
            int time = Research_Upgrade.GetTime(upID);
            Diamond += ScienceSys.Time2D(time, time);

            CostDiamond.text = Diamond.ToString();
            // For army upgrades, each reposition of Group1 resets the enclosing scroll view, if
            // there is one.
            if (objType == 1)
            {
                Group1.gameObject.GetComponent<UITable>().onReposition = delegate()
                {
                    UIScrollView sv = Group1.gameObject.GetComponentInParent<UIScrollView>();
                    if (sv != null) sv.ResetPosition();
                };
            }
        }
    }

    /// <summary>
    /// Clones prefab under parent with NGUITools.AddChild and fills in the ItemAtti component of
    /// the clone. The prefab must carry that component, or the assignments hit a null reference.
    /// </summary>
    public static void AddItem(GameObject parent, GameObject prefab, string des, string value, string icon,string tooltip)
    {
        GameObject ok = NGUITools.AddChild(parent, prefab);
        ItemAtti a = ok.GetComponent<ItemAtti>();
        a.StrDes = des;
        a.StrValue = value;
        a.StrIcon = icon;
        a.ToolTip = tooltip;
    }

    /// <summary>
    /// Always adds a row with no comparison to a previous level. The same localized text serves as
    /// both label and tooltip.
    /// </summary>
    public static void AddItemExp(GameObject parent, GameObject prefab, int upID)
    {
        string ExpValue;

        int exp = Research_Upgrade.GetAwardExp(upID);
        ExpValue = string.Format(I2.Loc.ScriptLocalization.Get("Science/Up/ExpValueFormat"), exp);
        AddItem(parent, prefab, I2.Loc.ScriptLocalization.Get("Science/Up/ItemExp"), ExpValue, "experience",
            I2.Loc.ScriptLocalization.Get("Science/Up/ItemExp"));
        

    }

    /// <summary>
    /// Returns before reading anything when bCmp is true. Otherwise it shows the action value of
    /// the army id built from the army type alone, without a level.
    /// </summary>
    public static void AddItemArmyAction(GameObject parent, GameObject prefab, int upID, bool bCmp)
    {
        if (bCmp == true) return;
        int type = Research_Upgrade.GetType(upID);
        CArmyType armyType = (CArmyType)Research.GetObjectID(type);

        string ActionValue = string.Format(I2.Loc.ScriptLocalization.Get("Science/Up/ItemValueFormat"), ArmyUtil.GetActionVal(ArmyUtil.GetArmyID(armyType)));
        AddItem(parent, prefab, I2.Loc.ScriptLocalization.Get("Science/Up/Action"), ActionValue, "execution",
            I2.Loc.ScriptLocalization.Get("Science/Up/ActionTooltip"));
    }

    /// <summary>
    /// Same guard and lookup pattern as AddItemArmyAction, applied to the vision value.
    /// </summary>
    public static void AddItemArmyVision(GameObject parent, GameObject prefab, int upID, bool bCmp)
    {
        if (bCmp == true) return;
        int type = Research_Upgrade.GetType(upID);
        CArmyType armyType = (CArmyType)Research.GetObjectID(type);

        string VisionValue = string.Format(I2.Loc.ScriptLocalization.Get("Science/Up/ItemValueFormat"), ArmyUtil.GetVision(ArmyUtil.GetArmyID(armyType)));
        AddItem(parent, prefab, I2.Loc.ScriptLocalization.Get("Science/Up/Vision"), VisionValue, "field_vision",
            I2.Loc.ScriptLocalization.Get("Science/Up/VisionToolTip"));
    }
    /// <summary>
    /// Same guard and lookup pattern as AddItemArmyAction, applied to the attack range value.
    /// </summary>
    public static void AddItemArmyAttackRange(GameObject parent, GameObject prefab, int upID, bool bCmp)
    {
        if (bCmp == true) return;
        int type = Research_Upgrade.GetType(upID);
        CArmyType armyType = (CArmyType)Research.GetObjectID(type);

        string AttackRangeValue = string.Format(I2.Loc.ScriptLocalization.Get("Science/Up/ItemValueFormat"), ArmyUtil.GetAttackRangeVal(ArmyUtil.GetArmyID(armyType)));
        AddItem(parent, prefab, I2.Loc.ScriptLocalization.Get("Science/Up/StrikingRange"), AttackRangeValue, "striking_range",
            I2.Loc.ScriptLocalization.Get("Science/Up/StrikingRangeTooltip"));
    }
    /// <summary>
    /// Compares the gold needed by the army at this level with the previous level's. For example,
    /// now 150 and last 120 are formatted as (120, 30).
    /// </summary>
    public static void AddItemArmyNeedGold(GameObject parent, GameObject prefab, int upID, bool bCmp)
    {
        
        int type = Research_Upgrade.GetType(upID);
        CArmyType armyType = (CArmyType)Research.GetObjectID(type);
        string NeedGoldValue;
        int level = Research_Upgrade.GetLevel(upID);
        int armyid = ArmyUtil.GetArmyID(armyType, level);
        int now = Army_Temp.GetNeedGold(armyid);

        // Without comparison, or when the upgrade has no predecessor, only the current value is
        // shown and the row is always added.
        if (bCmp == false || Research_Upgrade.HasNoPreID(upID))
        {
            NeedGoldValue = string.Format(I2.Loc.ScriptLocalization.Get("Science/Up/ItemValueFormat"), now);
        }
        else
        {
            int lastLevel = Research_Upgrade.GetLevel(Research_Upgrade.GetPreID(upID));
            int lastid = ArmyUtil.GetArmyID(armyType, lastLevel);
            int last = Army_Temp.GetNeedGold(lastid);
            NeedGoldValue = string.Format(I2.Loc.ScriptLocalization.Get("Science/Up/ItemValueFormat2"), last, now - last);
            // An unchanged cost adds no row at all.
            if (now == last) return; 
        }
        AddItem(parent, prefab, I2.Loc.ScriptLocalization.Get("Science/Up/NeedGold"), NeedGoldValue, "cost",
            I2.Loc.ScriptLocalization.Get("Science/Up/NeedGold"));
    }
    /// <summary>
    /// Attack is a min/max pair. The row is dropped only when both ends are unchanged. For example,
    /// last 10–14 and now 12–14 give the arguments (10, 14, 2, 0).
    /// </summary>
    public static void AddItemArmyAttack(GameObject parent, GameObject prefab, int upID, bool bCmp)
    {
        int type = Research_Upgrade.GetType(upID);
        CArmyType armyType = (CArmyType)Research.GetObjectID(type);
        string attackValue;
        int level = Research_Upgrade.GetLevel(upID);
        int armyId = ArmyUtil.GetArmyID(armyType, level);
        int fightId = ArmyUtil.GetFightID(armyId);
        int MinNow = FightTempUtil.GetAttackMinVal(fightId);
        int MaxNow = FightTempUtil.GetAttackMaxVal(fightId);
        if (bCmp == false || Research_Upgrade.HasNoPreID(upID))
        {
            attackValue = string.Format(I2.Loc.ScriptLocalization.Get("Science/Up/AttackValueFormat"), MinNow, MaxNow);
        }
        else
        {
            int LastLevel = Research_Upgrade.GetLevel(Research_Upgrade.GetPreID(upID));
            int lastArmyId = ArmyUtil.GetArmyID(armyType, LastLevel);
            int lastfightId = ArmyUtil.GetFightID(lastArmyId);
            int MinLast = FightTempUtil.GetAttackMinVal(lastfightId);
            int MaxLast = FightTempUtil.GetAttackMaxVal(lastfightId);
            attackValue = string.Format(I2.Loc.ScriptLocalization.Get("Science/Up/AttackValueFormat2"),
                MinLast, MaxLast, MinNow - MinLast, MaxNow - MaxLast);
            if( MinNow == MinLast && MaxNow == MaxLast )
                return;
        }
        // The tooltip always shows the current range, even in comparison mode.
        AddItem(parent, prefab, I2.Loc.ScriptLocalization.Get("Science/Up/Attack"), attackValue, "combat",
            string.Format(I2.Loc.ScriptLocalization.Get("Science/Up/AttackTooltip"), MinNow, MaxNow));
    }
    /// <summary>
    /// Builds one NGUI colour-tagged entry per level up to the current one. With a predecessor and
    /// bCmp set, level 3 gives "[482419]x1 [482419]x2 [02DE96]x3". Unlike the other comparison
    /// helpers, it never skips the row.
    /// </summary>
    public static void AddItemAuto(GameObject parent , GameObject prefab , int upID , bool bCmp )
    {
        string value = string.Empty;
        int level = Research_Upgrade.GetLevel(upID);
        for (int i = 0; i < level - 1; ++i)
        {
            value += "[482419]x" + (i+1).ToString() + " ";
        }
        if (bCmp == false || Research_Upgrade.HasNoPreID(upID))
        {
            value += "[482419]x" + level.ToString();
        }
        else
        {
            value += "[02DE96]x" + level.ToString();
        }

        AddItem(parent, prefab, I2.Loc.ScriptLocalization.Get("Science/Up/Auto") 
            , value
            , "auto"
            , string.Format(I2.Loc.ScriptLocalization.Get("Science/Up/Auto")));
    }
    /// <summary>
    /// Hit points of the army at this level against the previous level. For example, now 500 and
    /// last 450 are formatted as (450, 50), while equal values add no row.
    /// </summary>
    public static void AddItemArmyHP(GameObject parent, GameObject prefab, int upID, bool bCmp)
    {
        int type = Research_Upgrade.GetType(upID);
        CArmyType armyType = (CArmyType)Research.GetObjectID(type);
        string hpValue;
        int level = Research_Upgrade.GetLevel(upID);
        int armyId = ArmyUtil.GetArmyID(armyType, level);
        int fightId = ArmyUtil.GetFightID(armyId);
        int now = FightTempUtil.GetHP(fightId);

        if (bCmp == false || Research_Upgrade.HasNoPreID(upID))
        {
            hpValue =string.Format(I2.Loc.ScriptLocalization.Get("Science/Up/ItemValueFormat"), now);
        }
        else
        {
            int lastLevel = Research_Upgrade.GetLevel(Research_Upgrade.GetPreID(upID));
            int lastArmyId = ArmyUtil.GetArmyID(armyType, lastLevel);
            int lastfightId = ArmyUtil.GetFightID(lastArmyId);
            int last = FightTempUtil.GetHP(lastfightId);
            hpValue = string.Format(I2.Loc.ScriptLocalization.Get("Science/Up/ItemValueFormat2"), last, now - last);

            if (now == last) return;
        }
        AddItem(parent, prefab, I2.Loc.ScriptLocalization.Get("Science/Up/HP"), hpValue, "curhp",
            string.Format(I2.Loc.ScriptLocalization.Get("Science/Up/HPTip"), now));
    }

    public static void AddItemArmyRecruitTime(GameObject parent, GameObject prefab, int upID, bool bCmp)
    {
    }

    /// <summary>
    /// Returns the recruit time of the army at this upgrade's level, run through TimeUtil.Format
    /// and then the generic single-value format.
    /// </summary>
    public static string GetArmyRecruitTime(int upID)
    {
        int type = Research_Upgrade.GetType(upID);
        CArmyType armyType = (CArmyType)Research.GetObjectID(type);

        int level = Research_Upgrade.GetLevel(upID);
        int armyId = ArmyUtil.GetArmyID(armyType, level);

        int time = Army_Temp.GetRecruitTime(armyId);
        return string.Format(I2.Loc.ScriptLocalization.Get("Science/Up/ItemValueFormat"), TimeUtil.Format(time));
    }

    /// <summary>
    /// The trap template id is the trap's object id times 100 plus the level. For example, object 7
    /// at level 4 reads template 704, and a previous upgrade at level 3 reads 703.
    /// </summary>
    public static void AddItemTrapDamage(GameObject parent, GameObject prefab, int upID, bool bCmp)
    {
        int type = Research_Upgrade.GetType(upID);
        int trapID = Research.GetObjectID(type);

        string hpValue;
        int level = Research_Upgrade.GetLevel(upID);
        int TrapId = trapID * 100 + level;
        int now = Trap_Template.GetEffectValue(TrapId);

        if (bCmp == false || Research_Upgrade.HasNoPreID(upID))
        {
            hpValue =string.Format(I2.Loc.ScriptLocalization.Get("Science/Up/ItemValueFormat"), now);
        }
        else
        {
            int lastLevel = Research_Upgrade.GetLevel(Research_Upgrade.GetPreID(upID));
            int lastTrapId = trapID * 100 + lastLevel;
            int last = Trap_Template.GetEffectValue(lastTrapId);
            hpValue = string.Format(I2.Loc.ScriptLocalization.Get("Science/Up/ItemValueFormat2"), last, now - last);

            if (now == last) return;
        }
        AddItem(parent, prefab, I2.Loc.ScriptLocalization.Get("Science/Up/UpTrapDamage"), hpValue, "hurt",
            I2.Loc.ScriptLocalization.Get("Science/Up/UpTrapDamage"));
    }

    /// <summary>
    /// These four tables are indexed by the tactic object id. Entry 0 is empty, so ids 1 to 5 are
    /// the usable range; any other id makes AddItemTactics throw ArgumentOutOfRangeException.
    /// </summary>
    static List<string> tacticsformat = new List<string>()
    {
        string.Empty,
        "Science/Up/ItemValueFormat4",
        "Science/Up/ItemValueFormat4",
        "Science/Up/ItemValueFormat4",
        "Science/Up/ItemValueFormat4",
        "Science/Up/ItemValueFormat4"
    };

    static List<string> tacticsformat2 = new List<string>()
    {
        string.Empty,
        "Science/Up/ItemValueFormat3",
        "Science/Up/ItemValueFormat3",
        "Science/Up/ItemValueFormat3",
        "Science/Up/ItemValueFormat3",
        "Science/Up/ItemValueFormat3"
    };

    static List<string> tacticseffect = new List<string>()
    {
        string.Empty,
        "Science/Up/TacticeEffect_1",
        "Science/Up/TacticeEffect_2",
        "Science/Up/TacticeEffect_3",
        "Science/Up/TacticeEffect_4",
        "Science/Up/TacticeEffect_5",
    };

    static List<string> tacticsicon = new List<string>()
    {
        string.Empty,
        "addition",
        "remission",
        "addition",
        "remission",
        "addition",
    };

    /// <summary>
    /// Reads the tactic value at this level and picks its format, effect text and icon from the
    /// tables above by tactic id. The effect text serves as both label and tooltip.
    /// </summary>
    public static void AddItemTactics(GameObject parent, GameObject prefab, int upID, bool bCmp)
    {
        int type = Research_Upgrade.GetType(upID);
        int tacticType = Research.GetObjectID(type);

        string tacticValue;
        int level = Research_Upgrade.GetLevel(upID);
        int tacticId = Tactics_Template.GetID(tacticType, level);
        int now = Tactics_Template.GetValue(tacticId);

        if (bCmp == false || Research_Upgrade.HasNoPreID(upID))
        {
            tacticValue = string.Format(I2.Loc.ScriptLocalization.Get(tacticsformat[tacticType]), now);
        }
        else
        {
            int lastLevel = Research_Upgrade.GetLevel(Research_Upgrade.GetPreID(upID));
            int lastTacticId = Tactics_Template.GetID(tacticType, lastLevel);
            int last = Tactics_Template.GetValue(lastTacticId);
            // The comparison format takes the previous value and the difference. For example, last
            // 5 and now 8 give (5, 3).
            tacticValue = string.Format(I2.Loc.ScriptLocalization.Get(tacticsformat2[tacticType]), last, now - last);

            if (now == last) return;
        }

        string description = I2.Loc.ScriptLocalization.Get(tacticseffect[tacticType]);
        AddItem(parent, prefab, description, tacticValue, tacticsicon[tacticType],
            description);
    }

    /// <summary>
    /// Reads the attack_value column of the NuQi config row keyed by army id. The value is parsed
    /// as a decimal, so fractional values survive the subtraction. Text that is not a number makes
    /// Decimal.Parse throw.
    /// </summary>
    public static void AddItemArmyAnger(GameObject parent, GameObject prefab, int upID, bool bCmp)
    {
        int type = Research_Upgrade.GetType(upID);
        CArmyType armyType = (CArmyType)Research.GetObjectID(type);
        string attackValue;
        int level = Research_Upgrade.GetLevel(upID);
        int armyId = ArmyUtil.GetArmyID(armyType, level);
        decimal NewAttack = Decimal.Parse(GameConfig.GeneralConfig[ConfigTableName.NuQi][armyId.ToString()][NuQi_Conf.attack_value]);
        if (bCmp == false || Research_Upgrade.HasNoPreID(upID))
        {
            attackValue = string.Format(I2.Loc.ScriptLocalization.Get("Science/Up/ItemValueFormat"), NewAttack);
        }
        else
        {
            int LastLevel = Research_Upgrade.GetLevel(Research_Upgrade.GetPreID(upID));
            int lastArmyId = ArmyUtil.GetArmyID(armyType, LastLevel);
            decimal LastAttack = Decimal.Parse(GameConfig.GeneralConfig[ConfigTableName.NuQi][lastArmyId.ToString()][NuQi_Conf.attack_value]);
            attackValue = string.Format(I2.Loc.ScriptLocalization.Get("Science/Up/ItemValueFormat2"),
                LastAttack, NewAttack - LastAttack);
            if (NewAttack == LastAttack)
                return;
        }
        AddItem(parent, prefab, I2.Loc.ScriptLocalization.Get("Science/Up/DemagePercent"), attackValue, "hurt",
            I2.Loc.ScriptLocalization.Get("Science/Up/DemagePercent"));
    }

    /// <summary>
    /// Shows only the first buff listed in the self_buffid JSON array of the army's NuQi row. The
    /// buff's type column decides the icon and label, and its value column decides the number.
    /// </summary>
    public static void AddItemArmyBuffer(GameObject parent, GameObject prefab, int upID, bool bCmp)
    {
        int type = Research_Upgrade.GetType(upID);
        CArmyType armyType = (CArmyType)Research.GetObjectID(type);
        string attackValue;
        int level = Research_Upgrade.GetLevel(upID);
        int armyId = ArmyUtil.GetArmyID(armyType, level);
        System.Collections.Generic.List<int> buffer = LitJson.JsonMapper.ToObject<List<int>>(GameConfig.GeneralConfig[ConfigTableName.NuQi][armyId.ToString()][NuQi_Conf.self_buffid]);
        
        // The list needs at least one element, or the indexer throws. A first id of 0 means the
        // army has no buff, and no row is added.
        int NewBufferId = buffer[0];
        if(NewBufferId == 0) return;

        int NewBufferType = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Buff][NewBufferId.ToString()][Buff_Conf.eff_type]);

        string NewBufferValue = GameConfig.GeneralConfig[ConfigTableName.Buff][NewBufferId.ToString()][Buff_Conf.eff_val];
        if (bCmp == false || Research_Upgrade.HasNoPreID(upID))
        {
            decimal newdata = decimal.Parse(NewBufferValue);
            // With the "#.##" pattern, 2 renders as "2" and 0.5 as ".5". The comparison branch
            // uses "0.##", which renders 0.5 as "0.5".
            attackValue = string.Format(I2.Loc.ScriptLocalization.Get("Science/Up/ItemValueFormat"), newdata.ToString("#.##"));
        }
        else
        {
            int LastLevel = Research_Upgrade.GetLevel(Research_Upgrade.GetPreID(upID));
            int lastArmyId = ArmyUtil.GetArmyID(armyType, LastLevel);
            System.Collections.Generic.List<int> lastbuffer = LitJson.JsonMapper.ToObject<List<int>>(GameConfig.GeneralConfig[ConfigTableName.NuQi][lastArmyId.ToString()][NuQi_Conf.self_buffid]);
            int LastBufferId = lastbuffer[0];
            int LastBufferType = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Buff][LastBufferId.ToString()][Buff_Conf.eff_type]);
            string LastBufferValue = GameConfig.GeneralConfig[ConfigTableName.Buff][LastBufferId.ToString()][Buff_Conf.eff_val];
            decimal lastdata = decimal.Parse(LastBufferValue);
            decimal NewData = decimal.Parse(NewBufferValue);
            attackValue = string.Format(I2.Loc.ScriptLocalization.Get("Science/Up/ItemValueFormat2"),
                lastdata.ToString("0.##"), (NewData - lastdata).ToString("0.##"));
            // Equal previous and current values add no row, whatever the buff type.
            if ( lastdata == NewData)
                return;
        }

        // Types 1, 3, 6 and 7 get their own icons. Any other type that still reaches AddItem gets
        // an empty icon name.
        string icon_str = string.Empty;
        if (NewBufferType == 1)
        {
            icon_str = "gongjilitisheng";
        }
        else if (NewBufferType == 3)
        {
            icon_str = "ewaishanghai";
        }
        else if (NewBufferType == 6)
        {
            icon_str = "xixuebili";
        }
        else if (NewBufferType == 7)
        {
            icon_str = "jianshexishu";
        }

        // Types 2, 4 and 5 add no row even when the value changed. This check runs after the
        // comparison, so an unchanged value has already returned above.
        if (NewBufferType == 2 || NewBufferType == 4 || NewBufferType == 5)
        {
            return;
        }

        // The label key is built from the type. For example, type 3 reads "Science/Buff_Type_3".
        string des = I2.Loc.ScriptLocalization.Get("Science/Buff_Type_" + NewBufferType.ToString());

        AddItem(parent, prefab, I2.Loc.ScriptLocalization.Get("Science/Buff_Type_" + NewBufferType.ToString()), attackValue, icon_str,
                (des));
    }
    /// <summary>
    /// Must be assigned before either upgrade button is clicked, because both handlers read
    /// researchType.
    /// </summary>
    public int ResearchType
    {
        set { researchType = value; }
    }

    /// <summary>
    /// Runs for every panel, including those that never created a model.
    /// </summary>
    void OnDestroy()
    { 
        ModelCamera.Instance.DeleteModel();
    }

    /// <summary>
    /// Loads the prefab only while the static field is null. If the resource is missing, the field
    /// stays null and the next call tries again.
    /// </summary>
    public static void CreateItem()
    {
        if (prefabGroupItem == null)
        {
            prefabGroupItem = Resources.Load("Prefab/UI/ScienceDevelop/Prefabs/ItemAtti") as GameObject;
        }
    }

    /// <summary>
    /// Loading here means the prefab is ready once the component is awake.
    /// </summary>
    void Awake()
    {
        CreateItem();
    }

    void Start ()
    {
        // Hands lt and rb to ModelCamera before any button can be used.
        ModelCamera.Instance.ChangeViewTransform(lt, rb);

        EventDelegate.Add(Back.onClick, () => { DialogNode.GoPre(); });
        EventDelegate.Add(Close.onClick, () => { DialogNode.CloseAll(); });
        // Dialogs are closed before the building check, so a refusal leaves only the tip message
        // on screen.
        EventDelegate.Add(btnUp.onClick, () =>
        {
            DialogNode.CloseAll();

            if (!BuildCheck())
            {
                return;
            }

            // costGold starts as the full price. When the player lacks gold, the block below
            // changes it to the player's whole balance and sets costDiamond to Gold2D of the full
            // price.
            int costGold = Gold;
            int costDiamond = 0;

            DateTime forSrvCheck;
            // Diamonds needed to finish research already running in the current building.
            // forSrvCheck receives a time that SpeedResearching later sends to the server.
            int researchingDiamond = ScienceSys.Instance().GetResearchingCost(ScienceSys.GetCurBuildingType(),out forSrvCheck);

            if (Gold > DataManager.Instance().Player.Gold)
            {
                costGold = Gold - DataManager.Instance().Player.Gold;
                costDiamond = ScienceSys.Gold2D(Gold);
                costGold = DataManager.Instance().Player.Gold;
            }

            // Four cases follow: research running and gold short, research running only, gold
            // short only, or neither. Only the last one upgrades without a dialog.
            if (researchingDiamond > 0)
            {
                if (costDiamond > 0)
                {
                    // One dialog charges for both finishing the running research and buying the
                    // missing gold. The item list shows the gold shortfall.
                    int diamonds = costDiamond + researchingDiamond;

                    List<ResourceData> items = new List<ResourceData>();
                    items.Add(new ResourceData((int)resource_type.GOLD, (int)(Gold - DataManager.Instance().Player.Gold)));

                    BuyResWindow.GetDialog().ShowDialog(
                        true
                        , I2.Loc.ScriptLocalization.Get("Science/Up/SpendDiamond/Title")
                        , I2.Loc.ScriptLocalization.Get("Science/Up/SpendDiamond/Content/SpeedOneAndBuyRes")
                        , diamonds
                        , items
                        , () =>
                        {
                            // The diamond balance is checked when the player confirms, not when
                            // the dialog opens. A shortfall sends the player to recharge instead.
                            if (diamonds > DataManager.Instance().Player.Diamond)
                            {
                                GotoRecharge.Show();
                            }
                            else
                            {
                                research_data data = ScienceSys.Instance().Researching(ScienceSys.GetCurBuildingType());
                                // If nothing is researching any more at confirm time, the speed-up
                                // is skipped and only the upgrade is sent.
                                if (data != null)
                                {
                                    SpeedResearching(researchingDiamond, forSrvCheck);
                                    //花费变息了，重新算一下
                                    costDiamond = ScienceSys.Gold2D(Gold);
                                }
                                Up(costGold, costDiamond);
                            }
                        }
                    );
                }
                else
                {
                    // A researchType that maps to building type 1 names the B_SCIENCE building;
                    // any other value names B_DOCK. The first building of that type supplies the
                    // name.
                    building_type buildingType = Research.GetBuildingType(researchType) == 1 ? building_type.B_SCIENCE : building_type.B_DOCK;
                    string buildingName = Construction.BuildingManager.Instance.GetByType((int)buildingType)[0].name;
                    string title = string.Format(I2.Loc.ScriptLocalization.Get("Science/Up/SpeedOneAndUpAnother/Title"), buildingName);
                    string content = I2.Loc.ScriptLocalization.Get("Science/Up/SpeedOneAndUpAnother/Content");
                    int diamond = researchingDiamond;

                    SpendDiamondsWindow.GetDialog().ShowDialog(
                        title
                        , content
                        , diamond
                        , () =>
                        {
                            if (diamond > DataManager.Instance().Player.Diamond)
                            {
                                GotoRecharge.Show();
                            }
                            else
                            {
                                research_data data = ScienceSys.Instance().Researching(ScienceSys.GetCurBuildingType());
                                if (data != null)
                                {
                                    SpeedResearching(researchingDiamond, forSrvCheck);
                                }
                                // Gold covers the upgrade in this branch, so the upgrade is sent
                                // with no diamonds.
                                Up(costGold, 0);
                            }
                        }
                    );
                }
            }
            else
            {
                if (costDiamond > 0)
                {
                    int diamonds = costDiamond;
                    List<ResourceData> items = new List<ResourceData>();
                    items.Add(new ResourceData((int)resource_type.GOLD, (int)(Gold - DataManager.Instance().Player.Gold)));

                    BuyResWindow.GetDialog().ShowDialog(
                        true
                        , I2.Loc.ScriptLocalization.Get("Science/Up/SpendDiamond/Title")
                        , I2.Loc.ScriptLocalization.Get("Science/Up/SpendDiamond/Content")
                        , diamonds
                        , items
                        , () =>
                        {
                            if (diamonds > DataManager.Instance().Player.Diamond)
                            {
                                GotoRecharge.Show();
                            }
                            else
                            {
                                Up(costGold, costDiamond);
                            }
                        }
                    );
                }
                else
                {
                    // The player has enough gold and nothing is researching, so the upgrade is
                    // sent straight away.
                    Up(costGold, costDiamond);
                }
            }
        });
        EventDelegate.Add(Finish.onClick, () =>
        {
            DialogNode.CloseAll();

            if (!BuildCheck())
            {
                return;
            }

            int costGold = 0;
            int costDiamond = 0;
            // Both cost locals are zero here, so diamonds equals the Diamond price computed by the
            // UpID setter.
            int diamonds = costGold + costDiamond + Diamond;

            SpendDiamondsWindow.GetDialog().ShowDialog(I2.Loc.ScriptLocalization.Get("Science/Up/ImeFinish")
                , string.Format(I2.Loc.ScriptLocalization.Get("Science/Up/ImeFinishTitle")
                        , diamonds, I2.Loc.ScriptLocalization.Get(Research.GetName(Research_Upgrade.GetType(upID))))
                , diamonds
                , () =>
                {
                    if (diamonds > DataManager.Instance().Player.Diamond)
                    {
                        GotoRecharge.Show();
                    }
                    else
                    {
                        ImmediatResearch(researchType, diamonds);
                    }
                }
            );
        });
    }

    /// <summary>
    /// Updates local state first: it raises the research level by one with a finish time, deducts
    /// diamonds, adds experience, and marks the research finished. It then tells the server and
    /// compares the server's reply with these local numbers.
    /// </summary>
    void ImmediatResearch(int type , int spendDiamond)
    {
        research_data data = ScienceSys.Instance().GetResearchData(type);
        ScienceSys.Instance().UpdateResearchData(data.Research_type, data.Level + 1, TimeUtil.GetDateTime( TimeUtil.FinishTime));
        // The award is looked up by the type and level read from data.
        int upID = Research_Upgrade.GetID(data.Research_type, data.Level);

        int cost_diamond = spendDiamond;
        int award_exp = Research_Upgrade.GetAwardExp(upID);
        DataManager.Instance().Player.Diamond -= cost_diamond;
        DataManager.Instance().Player.Experience += award_exp;
        ScienceSys.Instance().ResearchFinish(data.Research_type);
		AudioManager.Play ("science_upgrade");
        TipShow.MsgTipInfo(string.Format(I2.Loc.ScriptLocalization.Get("GetExp"), award_exp));

        // The request carries the current time converted to GMT and an empty cost object.
        Network.Client.immediately_finish_research(type, TimeUtil.GetDateTime(TimeUtil.Local2GMT()), new cost(), delegate(MethodInfo mi, object obj)
        {
            try
            {
                immediately_finish_research_data result = RpcResult.getResult<immediately_finish_research_data>(mi, obj);
                LogDebug.Log("exp:" + result.Award_exp);
                // A mismatch in either diamonds or experience raises research_exception with code
                // OTHERS. The catch below sends that code to the inconsistency handler, and any
                // other code becomes a warning.
                if (result.Diamond != cost_diamond || result.Award_exp != award_exp)
                {
                    LogDebug.Log("科研立即升级消耗不一致，客户端《钻石：" + cost_diamond + " 获得经验：" + award_exp + "》 服务端《钻石：" + result.Diamond + " 获得经验：" + result.Award_exp + "》科研类型：" + result.Research_type + "科研等级：" + result.Level);
                    throw new research_exception() { Error_code = research_exception_errcode.OTHERS };
                }
                // Reached only when the server agrees with the local diamond and experience
                // values.
                UM.UseDiamond(DiamondUse.ResearchAtOnce, result.Diamond);
            }
            catch (research_exception e)
            {
                if (e.Error_code == research_exception_errcode.OTHERS)
                {
                    ClientDataAsNotConsistentWidthServer.HandleException(e);
                } else
                {
                    WarningWindow.Warning(e.ToString());
                }
                
            }
        }
        );
    }

    /// <summary>
    /// Needs research to be running in the current building, because data is dereferenced without a
    /// null check. Both callers check data for null first.
    /// </summary>
    void SpeedResearching(int costSpend , DateTime forSrvCheck)
    {
        research_data data = ScienceSys.Instance().Researching(ScienceSys.GetCurBuildingType());
        // Local research, player diamonds and experience change before the server replies, in the
        // same way as in ImmediatResearch.
        ScienceSys.Instance().Speed(data.Research_type, data.Level + 1);
        int upID = Research_Upgrade.GetID(data.Research_type, data.Level);

        
        int award_exp = Research_Upgrade.GetAwardExp(upID);
        DataManager.Instance().Player.Diamond -= costSpend;
        ScienceSys.Instance().ResearchFinish(data.Research_type);
        DataManager.Instance().Player.Experience += award_exp;
        PlayerRes.RequestPlayerInfo();
        ScienceSys.Instance().EndExplore(data.Research_type);

        // The time captured when the cost was computed is sent with the request.
        Network.Client.speedup_research(data.Research_type, TimeUtil.GetDateTime(forSrvCheck), new cost(), delegate(MethodInfo mi, object obj)
        {
            try
            {
                speedup_research_data result = RpcResult.getResult<speedup_research_data>(mi, obj);
                // Any difference between the server's diamond cost or experience and the local
                // values is routed to the inconsistency handler through the OTHERS code.
                if (result.Diamond != costSpend || result.Award_exp != award_exp)
                {
                    LogDebug.Log("科研加速升级消耗不一致，客户端《钻石：" + costSpend + " 获得经验：" + award_exp + "》 服务端《钻石：" + result.Diamond + " 获得经验：" + result.Award_exp + "》科研类型：" + data.Research_type + "科研等级：" + data.Level);
                    throw new research_exception() { Error_code = research_exception_errcode.OTHERS };
                }
                UM.UseDiamond(DiamondUse.ResearchSpeedup, result.Diamond);
            }
            catch (research_exception e)
            {
                if (e.Error_code == research_exception_errcode.OTHERS)
                {
                    ClientDataAsNotConsistentWidthServer.HandleException(e);
                } else
                {
                    WarningWindow.Warning(e.ToString());
                }
                
            }
        }
        );
    }

    /// <summary>
    /// Blocks research actions while the building that hosts research is itself upgrading. The
    /// building is the first one of the type chosen by GetCurBuildingType: 1 maps to B_SCIENCE,
    /// anything else to B_DOCK.
    /// </summary>
    bool BuildCheck()
    {
        building_type buildingType = ScienceSys.GetCurBuildingType() == 1 ? building_type.B_SCIENCE : building_type.B_DOCK;
        Construction.BuildingData data = Construction.BuildingManager.Instance.GetByType((int)buildingType)[0];

        if (data.Upgrading())
        {
            TipShow.MsgTipInfo(I2.Loc.ScriptLocalization.Get("Science/Up/BuildUping"));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Sends the stored upgrade id and research type along with the gold and diamond amounts chosen
    /// by the btnUp handler.
    /// </summary>
    void Up(int cost_gold , int cost_diamond)
    {
            ScienceSys.Instance().Up(upID, researchType, cost_gold, cost_diamond);
    }

}
