/*
 * Fills the top-left battle panel for investigation battles with the target island's level, name,
 * medal count and resource rewards. Nothing happens until the battle event system raises the
 * UI-init event. The handler then records the editor-placed positions of the four resource rows as
 * slots and fills them in order. Rows with a zero amount are hidden and the remaining rows move
 * into the front slots, while the widest count label decides where the plus-labels sit.
 * GetIslandName is static and builds the localized display name from island data alone.
 */
using System.Collections.Generic;
using UnityEngine;
using PlaneHexMap;
using Planet;
using I2.Loc;

public class InvesTopLeftMenu : MonoBehaviour
{
    public Transform transNamePVEPos;

    public Transform transGuanKaName;

    public Transform transMedal;

    public UILabel labelLevel;

    public UILabel labelName;

    public UILabel labelEnemyMedalCount;

    public UILabel labelGoldCount;

    public UILabel labelGoldAddCount;

    public UILabel labelWoodCount;

    public UILabel labelWoodAddCount;

    public UILabel labelStoneCount;

    public UILabel labelStoneAddCount;

    public UILabel labelMedalCount;
    public Transform _transGold;
    public Transform _transWood;
    public Transform _transStone;
    public Transform _transPK;

    /// <summary>
    /// Slot positions taken from the gold, wood, stone and medal rows in that order; shown rows
    /// take slots from the front.
    /// </summary>
    private List<Vector3> _lstPos = new List<Vector3>();

    /// <summary>
    /// Widest count label seen so far; SetRes grows it and ResetAddValPos reads it.
    /// </summary>
    private float tempWidth = 0.0f;

    void Awake()
    {
        // Registered under this object's hash code, the same key OnDestroy uses to drop every
        // listener it added.
        EventDispatcher.RegisterEvent(BattleController.Instance().eventSys, (int)ZentafenEvent.UI_INIT_START,
           this.GetHashCode(), OnUIInitStartEvent);
    }

    void OnDestroy()
    {
        EventDispatcher.RemoveAllEventsOnListener(BattleController.Instance().eventSys, GetHashCode());
    }

    private void OnUIInitStartEvent(ZentafenEventArgs args)
    {
        // The event ID check skips other events on this channel, and the panel stays unfilled
        // outside investigation mode.
        if (args != null && args.eventID == (int)ZentafenEvent.UI_INIT_START && IBtInitializer.IsInvesigation())
        {
            // Positions must be captured before InitRes moves any row, or the slots would hold
            // positions of rows already moved.
            _lstPos.Add(_transGold.position);
            _lstPos.Add(_transWood.position);
            _lstPos.Add(_transStone.position);
            _lstPos.Add(_transPK.position);

            InitGuankaInfo();
            InitRes();
        }
    }

    private void InitGuankaInfo()
    {
        Planet.WorldIslandData data = WorldBattle.GetInstance().battleData.island;

        // In PVE the name moves to the PVE anchor and the enemy medal is hidden whatever its
        // value.
        if (WorldBattle.GetInstance().IsBattlePve())
        {
            transGuanKaName.position = transNamePVEPos.position;
            transMedal.gameObject.SetActive(false);
        }
        else if (data.data.Pk > 0)
        {
            labelEnemyMedalCount.text = data.data.Pk.ToString();
        }
        else
        {
            transMedal.gameObject.SetActive(false);
        }

        labelLevel.text = data.data.Level.ToString();
        labelName.text = GetIslandName(data.data);
    }

    public static string GetIslandName(island_data data)
    {
        string islandName = string.Empty;
        // Creep, boss and activity islands use the localized level name looked up by their level
        // id. Resource points use owner-based texts, and any other type shows the raw name.
        if (data.Enemy_type == enemy_type.Creeps ||
            data.Enemy_type == enemy_type.Boss ||
            data.Enemy_type == enemy_type.Activity)
        {
            islandName = ScriptLocalization.Get(World_Map_Level.GetName((int)data.Level_player_id));
        }
        else if (data.Enemy_type == enemy_type.ResourcePoint)
        {
            if (string.IsNullOrEmpty(data.Name))
            {
                islandName = ScriptLocalization.Get("WorldPlanet/IslandName/NoOwner");
            }
            else
            {
                // The localized template receives the owner's name as format argument 0.
                islandName = string.Format(ScriptLocalization.Get("WorldPlanet/IslandName/SomebodyIsland"), data.Name);
            }
        }
        else if (data.Enemy_type == enemy_type.ResourcePointOwn)
        {
            islandName = ScriptLocalization.Get("WorldPlanet/IslandName/YourIsland");
        }
        else
        {
            islandName = data.Name;
        }
        return islandName;
    }

    private void InitRes()
    {
        // iIndex is the next free slot and each shown row uses one. For example, gold 0, wood 50,
        // stone 20 puts wood in the first slot and stone in the second.
        int iIndex = 0;
        SetGoldCount(ref iIndex);
        SetWoodCount(ref iIndex);
        SetStoneCount(ref iIndex);
        // Runs after the three count rows so tempWidth already holds their widest label. The medal
        // row has no plus-label and is placed afterward.
        ResetAddValPos();
        SetPKValue(ref iIndex);
    }

    private void SetRes(UILabel label, int count, UILabel addLabel, int addCount)
    {
        label.text = count.ToString();
        // The plus-label shows the value passed in; every caller here passes 0, so it reads +0.
        addLabel.text = "+" + addCount.ToString();
        
        // Width is read right after the text is set, and the largest width decides the plus-label
        // column.
        if (label.width > tempWidth)
        {
            tempWidth = label.width;
        }
    }

    private void SetGoldCount(ref int iIndex)
    {
        int gold = WorldBattle.GetInstance().battleData.island.data.Gold;
        this._transGold.gameObject.SetActive(gold > 0);
        if (gold > 0)
        {
            this._transGold.position = this._lstPos[iIndex];
            SetRes(labelGoldCount, gold, labelGoldAddCount, 0);
            iIndex++;
        }
    }

    private void SetWoodCount(ref int iIndex)
    {
        int wood = WorldBattle.GetInstance().battleData.island.data.Wood;
        this._transWood.gameObject.SetActive(wood > 0);
        if (wood > 0)
        {
            this._transWood.position = this._lstPos[iIndex];
            SetRes(labelWoodCount, wood, labelWoodAddCount, 0);
            iIndex++;
        }
    }

    private void SetStoneCount(ref int iIndex)
    {
        // Stone counts as zero, and its row is hidden, whenever the player's stone capacity is not
        // positive.
        int stone = DataManager.Instance().Player.StoneCapcity > 0 ? WorldBattle.GetInstance().battleData.island.data.Stone : 0;
        this._transStone.gameObject.SetActive(stone > 0);
        if (stone > 0)
        {
           this._transStone.position = this._lstPos[iIndex];
           SetRes(labelStoneCount, stone, labelStoneAddCount, 0);
            iIndex++;
        }
    }

    private void SetPKValue(ref int iIndex)
    {
        int medalValue = 0;
        BattleData battleData = WorldBattle.GetInstance().battleData;
        // The PVE reward wins when both exist; with neither, the medal row is hidden.
        if (battleData.pve_data != null)
        {
            medalValue = battleData.pve_data.Reward_pk;
        }
        else if (battleData.pvp_objs != null)
        {
            medalValue = battleData.pvp_objs.Reward_pk;
        }
        this._transPK.gameObject.SetActive(medalValue > 0);
        if (medalValue > 0)
        {
            this._transPK.position = this._lstPos[iIndex];
            labelMedalCount.text = medalValue.ToString();
            iIndex++;
        } 
    }

    private void ResetAddValPos()
    {
        // Each plus-label moves to its count label's x plus the widest width plus a 20-unit gap
        // and keeps its own y and z. For example, x 10 with a widest width of 60 gives x 90.
        float val = 20f;
        Vector3 pos = new Vector3(labelGoldCount.transform.localPosition.x + tempWidth + val,
            labelGoldAddCount.transform.localPosition.y, labelGoldAddCount.transform.localPosition.z);
        labelGoldAddCount.transform.localPosition = pos;
        pos = new Vector3(labelWoodCount.transform.localPosition.x + tempWidth + val,
            labelWoodAddCount.transform.localPosition.y, labelWoodAddCount.transform.localPosition.z);
        labelWoodAddCount.transform.localPosition = pos;
        pos = new Vector3(labelStoneCount.transform.localPosition.x + tempWidth + val,
            labelStoneAddCount.transform.localPosition.y, labelStoneAddCount.transform.localPosition.z);
        labelStoneAddCount.transform.localPosition = pos;
    }
}
