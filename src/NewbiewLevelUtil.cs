/*
 * Static helpers for the newbie levels. They identify these levels by ID or by the Level config's
 * level_type, build attacker forces from the Level_Extension config, and wire up level-specific
 * checkers at load. levelArray holds four level IDs, and the numbered helpers compare against its
 * entries by index. The class also keeps static state for the delayed discovery event in level
 * 2004.
 */
using HoneyComb;
using PlaneHexMap;
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class NewbiewLevelUtil
{
    /// <summary>
    /// Indexes 0 to 3 hold 2001 to 2004. IsLevelExAIBuilding, IsNewbiewLevel2003 and one half of
    /// IsGoingRunAwayStrategy all read index 2.
    /// </summary>
    static long[] levelArray = new long[] { 
        2001, 2002, 2003, 2004
    };

    public static bool CurrentLevelIsNewbiewLevel()
    {
        // Checks only battleData for null, while the _Ex helpers below also check island and data.
        if (WorldBattle.GetInstance().battleData != null)
        {
            long battleId = WorldBattle.GetInstance().battleData.island.data.Level_player_id;
            return IsNewbiewLevel(battleId);
        }

        return false;
    }

    public static bool IsNewbiewLevel(long levelID)
    {
        // Levels absent from the Level table are not treated as newbie levels.
        if (GameConfig.GeneralConfig[ConfigTableName.Level].ContainsKey(levelID.ToString()))
        {
            int typVal = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Level][levelID.ToString()][Level.level_type]);
            return typVal == 3; //level 3 为新手关卡类型
        }

        return false;
    }

    public static bool IsAwardTipShow(long levelID)
    {
        return levelID == 2002;
    }

    public static bool IsLevelExAIBuilding(long levelID)
    {
        return levelArray[2] == levelID;
    }

    public static attacker_forces GetForces(long levelID)
    {
        attacker_forces attackers = new attacker_forces();
        attackers.Mercenaries = new List<force>();
        attackers.Own_forces = new List<force>();
        attackers.Support = new List<force>();

        // armys is a JSON array of strings, each in the form objectId:class:x,y. For example,
        // 12:1:3,4 gives object 12, class 1 and grid (3, 4).
        string strArmys = GameConfig.GeneralConfig[ConfigTableName.Level_Extension][levelID.ToString()][Level_Extension.armys];

        List<string> armysList = LitJson.JsonMapper.ToObject<List<string>>(strArmys);

        for (int i = 0; i < armysList.Count; ++i)
        {
            string[] forceItem = armysList[i].Split(':');
            force forceArmy = new force();
            forceArmy.Anger_id = 0;
            forceArmy.Army_object_id = int.Parse(forceItem[0]);
            forceArmy.Ext_id = 0;
            forceArmy.Force_class = (force_class)int.Parse(forceItem[1]);
            string[] pos = forceItem[2].Split(',');
            forceArmy.Grid_x = int.Parse(pos[0]);
            forceArmy.Grid_y = int.Parse(pos[1]);

            // Entries whose class is none of these three are parsed but left out of the result.
            if (forceArmy.Force_class == force_class.OWN_FORCE)
            {
                attackers.Own_forces.Add(forceArmy);
            }
            else if (forceArmy.Force_class == force_class.MERCENARY)
            {
                attackers.Mercenaries.Add(forceArmy);
            }
            else if (forceArmy.Force_class == force_class.SUPPORT)
            {
                attackers.Support.Add(forceArmy);
            }

        }

        return attackers;
    }

    // 以下Util是为避免代码定位不方便考虑
    public static bool IsNewbiewLevel2000(long level)
    {
        return level == 2000L;
    }

    public static bool IsNewbiewLevel2001(long level)
    {
        return level == levelArray[0];
    }

    public static bool IsNewbiewLevel2002(long level)
    {
        return level == levelArray[1];
    }

    public static bool IsNewbiewLevel2004(long level)
    {
        return level == levelArray[3];
    }

    public static bool IsNewbiewLevel2004_Ex()
    {
        if (WorldBattle.GetInstance().battleData != null && WorldBattle.GetInstance().battleData.island != null && WorldBattle.GetInstance().battleData.island.data != null)
        {
            return IsNewbiewLevel2004(WorldBattle.GetInstance().battleData.island.data.Level_player_id);
        }

        return false;
    }

    public static bool IsNewbiewLevel2003(long level)
    {
        return level == levelArray[2];
    }

    public static bool IsNewbiewLevel2003_Ex()
    {
        if (WorldBattle.GetInstance().battleData != null && WorldBattle.GetInstance().battleData.island != null && WorldBattle.GetInstance().battleData.island.data != null)
        {
            return IsNewbiewLevel2003(WorldBattle.GetInstance().battleData.island.data.Level_player_id);
        }

        return false;
    }

    public static bool IsGoingRunAwayStrategy(long level)
    {
        return level == levelArray[2] || level == levelArray[3];
    }

    /// <summary>
    /// Expects at least two comma-separated integers; int.Parse throws otherwise.
    /// </summary>
    static Vector2i ParsePos(string szPos)
    {
        Vector2i pos = Vector2i.zero;
        string[] xy = szPos.Split(',');
        pos.x = int.Parse(xy[0]);
        pos.y = int.Parse(xy[1]);

        return pos;
    }

    public static void Load()
    {
        // Assumes battleData, island and data are set. Each Load call checks the level itself and
        // does nothing for other levels.
        long levelID = WorldBattle.GetInstance().battleData.island.data.Level_player_id;

        TrapCheckerHandler.Load(levelID);
        TriggerGuideCheck2003Handler.Load(levelID);

    }



    // 用于2004代码
    private static bool _discoverBure = false;
    /// <summary>
    /// Set to true by the first qualifying DiscoverBure call; this class never clears it.
    /// </summary>
    public static bool _trigger2004Discover = false;

    // 2004黑武士出现延时，期间剧情对话
    public static void DiscoverBure(bool val, float delay)
    {
        long levelId = WorldBattle.GetInstance().battleData.island.data.Level_player_id;

        //黑武士出现在新手引导流程中
        if (levelId == 2004L && _trigger2004Discover == false)
        {
            _trigger2004Discover = true;
            BattleController.Instance().Pause();
            new Task(Waitformoment(val, delay));
        }
    }

    static System.Collections.IEnumerator Waitformoment(bool val, float delay)
    {
        yield return new WaitForSeconds(delay);
        SetDiscoverBure(val);
    }

    public static void SetDiscoverBure(bool val)
    {
        _discoverBure = val;
    }

    public static bool IsDiscoverBure()
    {
        return _discoverBure;
    }
}
