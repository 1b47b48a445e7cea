/*
 * Keeps the player's research state on the client and changes it ahead of the server. Start, timed
 * finish, cancel and diamond speed-up each update the local research_data, the researching slots
 * and the player's resources at once. Each then sends the matching request and compares the
 * server's reply, passing any mismatch or research_exception to
 * ClientDataAsNotConsistentWidthServer.HandleException. GetResearchData fills the dictionary from
 * the server, InitData rebuilds the slots from it, and Tick completes any research whose finish
 * time has passed. Begin and end events per building let screens refresh, and the static helpers
 * open the research screens and price time and gold in diamonds.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The player's research: one research_data per research type, and the research running in each
/// of the two research buildings (1 the war academy, 2 the library).
/// </summary>
public class ScienceSys
{
    /// <summary>
    /// Created lazily on the first Instance call.
    /// </summary>
    private static ScienceSys instance;
    public static ScienceSys Instance()
    {
        if (instance == null)
        {
            instance = new ScienceSys();
        }
        return instance;
    }

    /// <summary>
    /// The research building whose screens are open: 1 or 2.
    /// </summary>
    public static int curBuildingType = 1;

    /// <summary>
    /// Raised through Notify: the Keyan pair for building 1 and the Tushuguan pair for any other
    /// number. The Begin events come from Up, the End events from ResearchFinish.
    /// </summary>
    public event OnVoidHandler OnKeyanBegin;
    public event OnVoidHandler OnKeyanEnd;
    public event OnVoidHandler OnTushuguanBegin;
    public event OnVoidHandler OnTushuguanEnd;

    /// <summary>
    /// Keyed by research type. GetResearchData adds a default row for an unknown type; Level does
    /// not.
    /// </summary>
    private Dictionary<int, research_data> datas = new Dictionary<int, research_data>();
    /// <summary>
    /// Indexed by building number (1 or 2), and null means the building has nothing running. The
    /// array has length 3, so Researching throws for any index outside 0 to 2.
    /// </summary>
    private research_data[] researching = new research_data[3];

    /// <summary>
    /// Asks the server for every research the player has.
    /// </summary>
    public void GetResearchData()
    {
        // Only research_exception is caught here; a later row with the same type overwrites an
        // earlier one.
        Network.Client.get_research((MethodInfo mi, object obj) =>
        {
            try
            {
                List<research_data> list = RpcResult.getResult<List<research_data>>(mi, obj);
                // Cleared only after a successful result, so a failed reply keeps the old data.
                datas.Clear();
                for (int i = 0; i < list.Count; i++)
                {
                    datas[list[i].Research_type] = list[i];
                }
                // The slots are rebuilt from the fresh rows, so they stop pointing at the replaced
                // objects.
                InitData();
            }
            catch (research_exception e)
            {
                ClientDataAsNotConsistentWidthServer.HandleException(e);
            }
        });
    }

    /// <summary>
    /// A research the player never started reads as level 0 and finished.
    /// </summary>
    public research_data GetResearchData(int research_type)
    {
        research_data data;
        if (!datas.TryGetValue(research_type, out data))
        {
            // The default row is stored, so later calls and UpdateResearchData work on this same
            // object.
            data = new research_data();
            data.Research_type = research_type;
            data.Level = 0;
            data.Finish_time = TimeUtil.GetDateTime(TimeUtil.FinishTime);
            datas[research_type] = data;
        }
        return data;
    }

    /// <summary>
    /// Finds the research still running in each building.
    /// </summary>
    public void InitData()
    {
        // Both slots are cleared first, so a building with nothing still running ends up null. If
        // two rows of one building are still running, the one enumerated last takes the slot.
        researching[1] = null;
        researching[2] = null;
        // Finish times are compared on the same GMT clock that Up and Tick use.
        DateTime now = TimeUtil.Local2GMT();
        foreach (research_data data in datas.Values)
        {
            if (TimeUtil.GetDateTime(data.Finish_time) > now)
            {
                researching[Research.GetBuildingType(data.Research_type)] = data;
            }
        }
    }

    public int Level(int research_type)
    {
        research_data data;
        // Unlike GetResearchData, an unknown type is not added to the dictionary.
        return datas.TryGetValue(research_type, out data) ? data.Level : 0;
    }

    public void UpdateResearchData(int research_type, int level, datetime finish_time)
    {
        // Goes through GetResearchData so an unknown type gets a row before it is written; the
        // researching slots are left unchanged.
        research_data data = GetResearchData(research_type);
        data.Level = level;
        data.Finish_time = finish_time;
    }

    public research_data Researching(int building)
    {
        return researching[building];
    }

    public bool InResearching()
    {
        return Researching(curBuildingType) != null;
    }

    public research_data GetKeyanResearching()
    {
        return Researching(1);
    }

    public research_data GetTushuguanResearching()
    {
        return Researching(2);
    }

    public bool KeyanHasResearch()
    {
        return HasResearch(1);
    }

    public bool TushuguanhasResearch()
    {
        return HasResearch(2);
    }

    /// <summary>
    /// True when some research of the building has a next level whose castle and building levels
    /// are reached.
    /// </summary>
    private bool HasResearch(int building)
    {
        // Building 1 looks up ZHANZHENGXUEYUAN and any other number looks up TUSHUGUAN; only the
        // first building found has its level compared.
        List<Construction.BuildingData> buildings = Construction.BuildingManager.Instance.GetByType(building == 1 ? (int)building_type.ZHANZHENGXUEYUAN : (int)building_type.TUSHUGUAN);
        if (buildings.Count == 0 || Construction.BuildingManager.Instance.GetCastle() == null)
        {
            return false;
        }
        int castle_level = Construction.BuildingManager.Instance.GetCastle().level;
        // Walks every Research config row; the row key is the research type as text, so a
        // non-numeric key makes int.Parse throw.
        foreach (KeyValuePair<string, ConfigRow> row in GameConfig.GeneralConfig[ConfigTableName.Research])
        {
            int type = int.Parse(row.Key);
            if (Research.GetBuildingType(type) != building || Research.GetStrongholdLevel(type) > castle_level)
            {
                continue;
            }
            // Example: a type at level 2 looks up the upgrade row for level 3. It counts when
            // IsHighest says no for that row and the row's institute level is at most the
            // building's level.
            int up_id = Research_Upgrade.GetID(type, Level(type) + 1);
            if (!Research_Upgrade.IsHighest(up_id) && Research_Upgrade.GetInstituteLevel(up_id) <= buildings[0].level)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Full length in seconds of the level being researched.
    /// </summary>
    public int GetSearchingTimeLimit(research_data data)
    {
        // Level + 1 is used because Level rises only when the research finishes, in Tick or Speed,
        // so the running upgrade is the next one.
        return Research_Upgrade.GetTime(Research_Upgrade.GetID(data.Research_type, data.Level + 1));
    }

    /// <summary>
    /// Diamonds that finish the building's research now; now is the time the price was taken at,
    /// which the server checks it against.
    /// </summary>
    public int GetResearchingCost(int building, out DateTime now)
    {
        // now is set before the null check, so the caller gets a time even when the price is 0.
        now = TimeUtil.Local2GMT();
        research_data data = Researching(building);
        if (data == null)
        {
            return 0;
        }
        // Remaining whole seconds, cut toward zero; a research that is already due costs nothing.
        int remain = (int)(TimeUtil.GetDateTime(data.Finish_time) - now).TotalSeconds;
        if (remain <= 0)
        {
            return 0;
        }
        // Example: 90 s left of a 600 s research is priced as 2 of 10 minutes through Time2D.
        return Time2D(remain, GetSearchingTimeLimit(data));
    }

    /// <summary>
    /// Starts researching the level upID names, paid with cost_gold and cost_diamond.
    /// </summary>
    public void Up(int upID, int research_type, int cost_gold, int cost_diamond)
    {
        // Level is left unchanged here; only the finish time moves, and Tick adds the level once
        // that time passes.
        research_data data = GetResearchData(research_type);
        DateTime now = TimeUtil.Local2GMT();
        // The finish time is now plus the upgrade's duration. The same now is sent to the server,
        // so both sides can reach the same finish time.
        data.Finish_time = TimeUtil.GetDateTime(now.AddSeconds(Research_Upgrade.GetTime(upID)));
        // Gold and diamonds are taken locally before the server answers; a refused request ends in
        // HandleException.
        DataManager.Instance().Player.Gold -= cost_gold;
        DataManager.Instance().Player.Diamond -= cost_diamond;
        PlayerRes.RequestPlayerInfo();
        int building = Research.GetBuildingType(research_type);
        // The building's slot is overwritten with this research, whatever it held before.
        researching[building] = data;
        AudioManager.Play("start_lev");
        // Listeners are told after the slot is set, so they already see the running research.
        Notify(building, true);

        cost pay = new cost();
        pay.Gold = cost_gold;
        pay.Diamond = cost_diamond;
        Network.Client.start_research(research_type, TimeUtil.GetDateTime(now), pay, (MethodInfo mi, object obj) =>
        {
            try
            {
                research_data result = RpcResult.getResult<research_data>(mi, obj);
                // A reply whose level or finish time differs from the local row is turned into a
                // research_exception, so it takes the same path as a server error.
                if (result.Level != data.Level || TimeUtil.GetDateTime(result.Finish_time) != TimeUtil.GetDateTime(data.Finish_time))
                {
                    LogDebug.LogError("科研开始数据不一致 类型:" + research_type + " 等级:" + data.Level + " 服务端等级:" + result.Level);
                    throw new research_exception() { Error_code = research_exception_errcode.OTHERS };
                }
            }
            catch (research_exception e)
            {
                ClientDataAsNotConsistentWidthServer.HandleException(e);
            }
        });
    }

    /// <summary>
    /// Marks the research done at level; its building is freed by EndExplore.
    /// </summary>
    public void Speed(int research_type, int level)
    {
        // Sets the new level with the finished time; freeing the slot and raising the events are
        // left to EndExplore and ResearchFinish, which Speedup calls after this.
        UpdateResearchData(research_type, level, TimeUtil.GetDateTime(TimeUtil.FinishTime));
    }

    public void EndExplore(int research_type)
    {
        int building = Research.GetBuildingType(research_type);
        // Clears the slot only when it still holds this research type, so ending one research
        // cannot free a building that is running another.
        if (researching[building] != null && researching[building].Research_type == research_type)
        {
            researching[building] = null;
        }
    }

    /// <summary>
    /// Tells the listeners of the research's building that its research ended.
    /// </summary>
    public void ResearchFinish(int research_type)
    {
        // Fresh player info is requested before the building's end event is raised.
        PlayerRes.RequestPlayerInfo();
        Notify(Research.GetBuildingType(research_type), false);
    }

    /// <summary>
    /// A research whose time is up gains its level and the experience, and the server is told.
    /// </summary>
    public void Tick()
    {
        // One now is used for both buildings and is also sent with finish_research.
        DateTime now = TimeUtil.Local2GMT();
        for (int building = 1; building <= 2; building++)
        {
            research_data data = researching[building];
            if (data == null || TimeUtil.GetDateTime(data.Finish_time) > now)
            {
                continue;
            }
            // The slot is emptied before the level rises, so a later Tick cannot finish the same
            // research a second time.
            researching[building] = null;
            data.Level += 1;
            // Exp is read at the new level: a research going up from level 2 finishes at 3 and
            // awards the exp of the upgrade row for (type, 3).
            int award_exp = Research_Upgrade.GetAwardExp(Research_Upgrade.GetID(data.Research_type, data.Level));
            DataManager.Instance().Player.Experience += award_exp;
            TipShow.MsgTipInfo(string.Format(I2.Loc.ScriptLocalization.Get("GetExp"), award_exp));
            AudioManager.Play("science_upgrade");
            ResearchFinish(data.Research_type);
            // The level is copied, so the callback compares the server's level with the level
            // reached now even if data changes before the reply.
            int level = data.Level;
            Network.Client.finish_research(data.Research_type, TimeUtil.GetDateTime(now), (MethodInfo mi, object obj) =>
            {
                try
                {
                    research_data result = RpcResult.getResult<research_data>(mi, obj);
                    if (result.Level != level)
                    {
                        LogDebug.LogError("科研完成数据不一致 客户端等级:" + level + " 服务端等级:" + result.Level);
                        throw new research_exception() { Error_code = research_exception_errcode.OTHERS };
                    }
                }
                catch (research_exception e)
                {
                    ClientDataAsNotConsistentWidthServer.HandleException(e);
                }
            });
        }
    }

    private void Notify(int building, bool begin)
    {
        OnVoidHandler handler = building == 1 ? (begin ? OnKeyanBegin : OnKeyanEnd) : (begin ? OnTushuguanBegin : OnTushuguanEnd);
        if (handler != null)
        {
            handler();
        }
    }

    public static int GetCurBuildingType()
    {
        return curBuildingType;
    }

    /// <summary>
    /// Opens the war academy's research screens.
    /// </summary>
    public static void CreateDlg()
    {
        OpenPanel(1);
    }

    /// <summary>
    /// Opens the library's research screens.
    /// </summary>
    public static void CreateTuShuGuan()
    {
        OpenPanel(2);
    }

    private static void OpenPanel(int building)
    {
        // Set first, so InResearching and GetCurBuildingType already follow this building while
        // the panel is built.
        curBuildingType = building;
        Camera camera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
        GameObject panel = NGUITools.AddChild(camera.gameObject, Resources.Load(PathConst.ResUIRoot + "ScienceDevelop/SDPanel") as GameObject);
        panel.GetComponent<SDPanel>().building_type = building;
    }

    /// <summary>
    /// Stops the building's research after a confirm; half its gold comes back.
    /// </summary>
    public static void CancelBuiding(int building)
    {
        // With nothing running in the building, no dialog is shown.
        research_data data = Instance().Researching(building);
        if (data == null)
        {
            return;
        }
        string name = I2.Loc.ScriptLocalization.Get(Research.GetName(data.Research_type));
        ConfirmWindow.GetDialog().ShowDialog(true, I2.Loc.ScriptLocalization.Get("Science/CancelResearch"),
            string.Format(I2.Loc.ScriptLocalization.Get("Science/CancelResearchDes"), name), (bool yes) =>
        {
            // Checked again when the player answers: if the research finished or was replaced
            // while the dialog was open, nothing happens.
            if (!yes || Instance().Researching(building) != data)
            {
                return;
            }
            // Half the upgrade's gold, rounded down by integer division: 1001 gold refunds 500.
            int refund = Research_Upgrade.GetGold(Research_Upgrade.GetID(data.Research_type, data.Level + 1)) / 2;
            // The finish time is reset so the row reads as finished, then the slot is freed; the
            // level stays where it was.
            data.Finish_time = TimeUtil.GetDateTime(TimeUtil.FinishTime);
            Instance().EndExplore(data.Research_type);
            DataManager.Instance().Player.Gold += refund;
            Instance().ResearchFinish(data.Research_type);
            Network.Client.cancel_research(data.Research_type, (MethodInfo mi, object obj) =>
            {
                try
                {
                    research_data result = RpcResult.getResult<research_data>(mi, obj);
                    // Cancelling keeps the level, so the server's level must match the unchanged
                    // local one.
                    if (result.Level != data.Level)
                    {
                        throw new research_exception() { Error_code = research_exception_errcode.OTHERS };
                    }
                }
                catch (research_exception e)
                {
                    ClientDataAsNotConsistentWidthServer.HandleException(e);
                }
            });
        });
    }

    /// <summary>
    /// Finishes the building's research now for diamonds, after a confirm.
    /// </summary>
    public static void Speedup(int building)
    {
        research_data data = Instance().Researching(building);
        if (data == null)
        {
            return;
        }
        DateTime price_time;
        // price_time is when the price was taken. It is sent with the request, so the server
        // prices the same moment even if the player confirms later.
        int diamonds = Instance().GetResearchingCost(building, out price_time);
        string name = I2.Loc.ScriptLocalization.Get(Research.GetName(data.Research_type));
        SpendDiamondsWindow.GetDialog().ShowDialog(I2.Loc.ScriptLocalization.Get("FinishNow"),
            string.Format(I2.Loc.ScriptLocalization.Get("Science/SpeedupDes"), name, diamonds), diamonds, () =>
        {
            // Checked at confirm time against the current balance; a player who is short is sent
            // to recharge and nothing changes.
            if (diamonds > DataManager.Instance().Player.Diamond)
            {
                GotoRecharge.Show();
                return;
            }
            // If the research ended or was replaced while the dialog was open, the stale price is
            // not charged.
            if (Instance().Researching(building) != data)
            {
                return;
            }
            // Speed raises data.Level by one, so the next line reads the exp of the level just
            // reached, as Tick does.
            Instance().Speed(data.Research_type, data.Level + 1);
            int award_exp = Research_Upgrade.GetAwardExp(Research_Upgrade.GetID(data.Research_type, data.Level));
            DataManager.Instance().Player.Diamond -= diamonds;
            DataManager.Instance().Player.Experience += award_exp;
            Instance().EndExplore(data.Research_type);
            Instance().ResearchFinish(data.Research_type);
            TipShow.MsgTipInfo(string.Format(I2.Loc.ScriptLocalization.Get("GetExp"), award_exp));
            // An empty cost is sent, and the reply must report the same diamonds and exp that were
            // applied locally.
            Network.Client.speedup_research(data.Research_type, TimeUtil.GetDateTime(price_time), new cost(), (MethodInfo mi, object obj) =>
            {
                try
                {
                    speedup_research_data result = RpcResult.getResult<speedup_research_data>(mi, obj);
                    if (result.Diamond != diamonds || result.Award_exp != award_exp)
                    {
                        throw new research_exception() { Error_code = research_exception_errcode.OTHERS };
                    }
                    // Runs only once the reply has matched the local values.
                    UM.UseDiamond(DiamondUse.ResearchSpeedup, result.Diamond);
                }
                catch (research_exception e)
                {
                    ClientDataAsNotConsistentWidthServer.HandleException(e);
                }
            });
        });
    }

    /// <summary>
    /// Shows the research screen of an army type at a level, for any camp.
    /// </summary>
    public static void ShowArmy(ResearchType type, int level, CampBelongType camp, OnVoidHandler back, OnVoidHandler close, int area)
    {
        Camera camera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
        GameObject window = NGUITools.AddChild(camera.gameObject, Resources.Load(PathConst.ResUIRoot + "ScienceDevelop/SDArmy") as GameObject);
        // The army type is mapped to its research type before the screen is set up; back and close
        // are wrapped in SDItemInfo's delegate types.
        window.GetComponent<SDArmy>().Init(Research.GetResearchTypeOfArmy((int)type), level, camp, new SDItemInfo.BtnBack(back), new SDItemInfo.BtnClose(close), area);
    }

    /// <summary>
    /// The research's round portrait: an army's troop icon, else the research's own icon.
    /// </summary>
    public static Texture GetHeadTexture(int research_type, CampBelongType camp)
    {
        // Object type 1 selects the troop icon; GetSquareHeadTexture makes the same choice using
        // the square icon name.
        if (Research.GetObjectType(research_type) == 1)
        {
            return Resources.Load<Texture>(PathConst.ResArmyIconRoot + ArmyUtil.GetRoundIconName(HeadArmyID(research_type), camp));
        }
        return Resources.Load<Texture>(PathConst.ResFacilityIconRoot + Research.GetIcon(research_type));
    }

    public static Texture GetSquareHeadTexture(int research_type, CampBelongType camp)
    {
        if (Research.GetObjectType(research_type) == 1)
        {
            return Resources.Load<Texture>(PathConst.ResArmyIconRoot + ArmyUtil.GetSquareIconName(HeadArmyID(research_type), camp));
        }
        return Resources.Load<Texture>(PathConst.ResFacilityIconRoot + Research.GetIcon(research_type));
    }

    private static int HeadArmyID(int research_type)
    {
        // The level is at least 1, so a research that was never started (level 0) shows the
        // level-1 troop.
        return ArmyUtil.GetArmyID((CArmyType)Research.GetObjectID(research_type), Mathf.Max(1, Instance().Level(research_type)));
    }

    /// <summary>
    /// Diamonds for the gold the player lacks.
    /// </summary>
    public static int Gold2D(int gold)
    {
        return ResourceConvert.ResourceToDiamondsInBuilding(resource_type.GOLD, gold, true);
    }

    /// <summary>
    /// Diamonds for all the gold, when the research is bought outright.
    /// </summary>
    public static int Gold2D_Imme(int gold)
    {
        return ResourceConvert.ResourceToDiamondsInBuilding(resource_type.GOLD, gold, false);
    }

    /// <summary>
    /// Diamonds for remain of total seconds, counted in started minutes.
    /// </summary>
    public static int Time2D(int remain, int total)
    {
        // Both times are rounded up to whole minutes: 61 s left of 3600 s becomes 2 of 60 minutes.
        return ResourceConvert.TimeToDiamondsInBuilding(Mathf.CeilToInt(remain / 60f), Mathf.CeilToInt(total / 60f));
    }
}
