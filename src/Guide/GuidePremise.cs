/*
 * Decides whether a guide may start. HandlePremise looks up a handler by guide ID in the static
 * Handlers map, filled by Init, and lets any guide without an entry start at once. Handlers test
 * game state such as the current scene, battle state and buildings, and some rewrite the guide's
 * Param1 before returning true. Guide.Run calls HandlePremise on each run while the guide is
 * Ready, so a false result is simply retried later.
 */
using UnityEngine;
using System.Collections.Generic;
using Construction;
using RecruitSystem;
namespace Guide
{
	public class GuidePremise
	{
        /// <summary>
        /// Empty until Init runs, and while empty every guide passes.
        /// </summary>
        public static Dictionary<uint,Handle> Handlers = new Dictionary<uint,Handle>();

		/// <summary>
		/// 引导前提处理
		/// </summary>
		/// <returns><c>true</c>, if premise was handled, <c>false</c> otherwise.</returns>
		/// <param name="guide">Guide.</param>
        public static bool HandlePremise(Guide guide)
        {
            if (!Handlers.ContainsKey(guide.ID))
            {
                return true;
            }

            return Handlers[guide.ID](guide);

        }

        public static void Init()
        {
            // Keys are guide IDs, and entries are only assigned, so repeated calls from
            // GuideManager.Init leave the same eight entries.
            Handlers[200704] = HandleGuide0704;
            Handlers[8501] = HandleGuide801;
            Handlers[2001] = HandleGuide2001;
            Handlers[2201] = HandleGuide2201;
            Handlers[201107] = HandleGuide1107;
            Handlers[200712] = HandleGuide0712;
            Handlers[1000] = HandleGuideforBallistaAttack;
            Handlers[1100] = HandlerGuideforNuQiTrigger;
        }

        /// <summary>
        /// Every handler takes the guide being tested and returns whether it may start now.
        /// </summary>
        public delegate bool Handle(Guide guide);

        public static bool HandleGuideforBallistaAttack(Guide guide)
        {
            if(Guide.IsInIdenticalScene(guide))
            {
                // True only in the guide's loaded scene, when IBtInitializer.IsNormal() holds and
                // the current army unit's armyType is CArmyType.Nuche.
                if (IBtInitializer.IsNormal())
                {
                    ArmyUnit armyUnit = HubDataUtil.Get_CurArmyUnit();
                    if (armyUnit != null)
                    {
                        if (armyUnit.GetAttribute<FightAttribute>().armyType == CArmyType.Nuche)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        public static bool HandlerGuideforNuQiTrigger(Guide guide)
        {
            if (Guide.IsInIdenticalScene(guide))
            {
                if (IBtInitializer.IsNormal())
                {
                    // Passes when any army unit that is not destroyed has a nuqiVal of at least
                    // 1.0 and ActivityAssistScheduler reports its key as active.
                    Dictionary<int, ArmyUnit> ArmyList = HubDataUtil.Get_DictArmyUnits(false);
                    foreach (KeyValuePair<int, ArmyUnit> army in ArmyList)
                    {
                        if (!army.Value.behavior.IsDestroied())
                        {
                            if (army.Value.behavior.GetAttribute<FightAttribute>().nuqiVal >= 1.0F)
                            {
                                if(ActivityAssistScheduler.Instance().IsActive(army.Key))
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        public static bool HandleGuide2001(Guide guide)
        {
            if (Guide.IsInIdenticalScene(guide) && BuildingManager.Instance.ContainType(20))
            {
                BuildingData data = BuildingManager.Instance.GetFirstByType(20);

                if (data.IsOperating())
                    return false;

                if (Object.FindObjectOfType<TodoSystem.TodoWindow>() != null)
                    Object.FindObjectOfType<TodoSystem.TodoWindow>().HideWindow();

                return true;
            }
            return false;
        }

        public static bool HandleGuide2201(Guide guide)
        {
            // Same check as HandleGuide2001 for building type 9, using the first entry of
            // GetByType(9).
            if (Guide.IsInIdenticalScene(guide) && BuildingManager.Instance.ContainType(9))
            {
                BuildingData data = BuildingManager.Instance.GetByType(9)[0];

                if (data.IsOperating())
                    return false;

                if (Object.FindObjectOfType<TodoSystem.TodoWindow>() != null)
                    Object.FindObjectOfType<TodoSystem.TodoWindow>().HideWindow();

                return true;
            }
            return false;
        }

        public static bool HandleGuide801(Guide guide)
        {
            if (Guide.IsInIdenticalScene(guide))
            {
                // While a BattleController exists and hasWarDamaged is false, the guide waits.
                if (BattleController.Instance() != null && !BattleController.hasWarDamaged)
                    return false;
                //根据空置栏位 不同引导参数 

                foreach (Barrack barrack in BarrackManager.Instance.Get())
                {
                    // Each barrack that is empty or new writes its hole_id into Param1 of guides
                    // 8502, 8503 and 8504, so the last matching barrack in iteration order wins.
                    if (barrack.EmptyOrNew())
                    {

                        GuideManager.Instance.GetGuide(8502).Param1 = (barrack.hole_id).ToString();
                        GuideManager.Instance.GetGuide(8503).Param1 = (barrack.hole_id).ToString();
                        GuideManager.Instance.GetGuide(8504).Param1 = (barrack.hole_id).ToString();
                    }
                }

                return true;
            }
            return false;
        }
        public static bool HandleGuide0704(Guide guide)
        {
            // Needs BattleController.Instance() to exist; the guide starts only while the battle
            // is active.
            return BattleController.Instance().isActive;
        }
        public static bool HandleGuide1107(Guide guide)
        {
            // All three must hold: normal initializer state, an active battle and
            // NewbiewLevelUtil.IsDiscoverBure().
            bool isFinished = IBtInitializer.IsNormal() && BattleController.Instance().isActive && NewbiewLevelUtil.IsDiscoverBure();
            return isFinished;
        }
        public static bool HandleGuide0712(Guide guide)
        {
            // Starts only in round 2, on the player's own operation, with no interlude animation
            // playing.
            return IBtInitializer.IsNormal() && BattleController.Instance().RoundIndex == 2 && BattleController.Instance().isMyOperation && !InterludeAnimation.IsActiveNow();
        }
        public static bool Handle101(Guide guide)
        {
            if (!Guide.IsInIdenticalScene(guide))
                return false;
            return false;
        }

        public static bool Handle104(Guide guide)
        {
            //战斗后
            if (!Guide.IsInIdenticalScene(guide))
                return false;

            // After the scene check, the guide waits until hasWarDamaged is set.
            if (!BattleController.hasWarDamaged)
                return false;

            return true;
        }

        public static bool Handle501(Guide guide)
        {
            if (!Guide.IsInIdenticalScene(guide))
                return false;
            // True once the player's wood reaches or exceeds its capacity.
            if (DataManager.Instance().Player.Wood >= DataManager.Instance().Player.WoodCapcity)
                return true;
            return false;
        }

        //插件引导
        public static bool Handle99001(Guide guide)
        {
            return false;
        }
       
        //兵营满
        public static bool Handle10201(Guide guide)
        {
            // Param2 holds a barrack hole number, and int.Parse throws on a non-numeric value. The
            // guide starts only when that hole exists and its status is FULL.
            int hole = int.Parse(guide.Param2);
            if (BarrackManager.Instance.Contain(hole) && BarrackManager.Instance.Get(hole).status == camp_status.FULL)
                return true;
            return false;
        }
        //城堡升级引导
        public static bool HandleOpenEditor(Guide guide)
        {
            if (Guide.IsInIdenticalScene(guide))
            {
                // Param1 is read as 'buildingID;value'. When that building exists and is not
                // operating, Param1 is replaced by the part after the semicolon, so later reads
                // see only the value; for example, '5;abc' becomes 'abc'.
                string[] strs = guide.Param1.Split(';');
                int id = int.Parse(strs[0]);

                if (BuildingManager.Instance.Contain(id))
                {
                    BuildingData data = BuildingManager.Instance.Get(id);
                    if (!data.IsOperating())
                    {
                        guide.Param1 = strs[1];
                        return true;
                    }
                    return false;
                }


                return false;
            }
            return false;
        }

        //开迷雾引导
        public static bool HandleTriggerOpenFog(Guide guide)
        {
			if (Guide.IsInIdenticalScene(guide) && Singleton<GuideManager>.Instance.IsMainTaskFinish && WorldPlanetUtil.Instance().HasAttackIsland())
            {
                // Needs the main task finished and an attackable island. GetCanOpenFog returning
                // -1 means nothing can be opened; otherwise its ID goes into Param1.
                int id = WorldPlanetUtil.Instance().GetCanOpenFog();
                if (id != -1)
                {
                    guide.Param1 = id.ToString();
                    return true;
                }
            }
            return false;
        }
		//法师开场后
		public static bool HandleGuide96801(Guide guide)
		{
            // Reads the island of the current world battle, whose Level_player_id must exceed
            // 2005; false when there is no battle data, island or BattleController.
            if (PlaneHexMap.WorldBattle.GetInstance().battleData != null && PlaneHexMap.WorldBattle.GetInstance().battleData.island != null && BattleController.Instance() != null)
                return PlaneHexMap.WorldBattle.GetInstance().battleData.island.data.Level_player_id > 2005 && BattleController.Instance().isActive && IBtInitializer.IsNormal();
            return false;
		}

        //=====打开开矿引导弹窗后触发引导=====
        public static bool HandleGuide401(Guide guide)
        {
            if (Guide.IsInIdenticalScene(guide) && DataManager.Instance().PlanetMiUnReadData.Defence_castle_failure_count > 0)
            {
                return true;
            }
            return false;
        }
        //=====建造工匠需要10s=====
        public static bool HandleSpeedupRecruit(Guide guide)
        {
            // True when any barrack's current army type is GONGJIANSHOU; the scene is not checked.
            if (RecruitSystem.BarrackManager.Instance != null)
            {
                foreach (RecruitSystem.Barrack barrack in RecruitSystem.BarrackManager.Instance.Get())
                {
                    if (barrack.cur_army_type == army_type.GONGJIANSHOU)
                        return true;
                }
            }
            return false;
        }

        //=====解锁弓箭手(部队招募)=======
        public static bool HandleGongJianShou1(Guide guide)
        {
            if (Guide.IsInIdenticalScene(guide))
            {
                // Param1 is read as 'level;value'. When the castle level is at least the first
                // part, Param1 becomes the second part; for example, '3;x' with castle level 4
                // leaves 'x'. Fewer than two parts never passes.
                string[] strs = guide.Param1.Split(';');
                if (strs.Length >= 2)
                {
                    if (BuildingManager.Instance.GetCastle().level >= int.Parse(strs[0]))
                    {
                        guide.Param1 = strs[1];
                        return true;
                    }
                }
            }

            return false;
        }
        //=====弓箭手建造完成=====
        public static bool HandleGongJianShou2(Guide guide)
        {
            if (Guide.IsInIdenticalScene(guide))
            {
                ConfigTable typeTable = GameConfig.GeneralConfig[ConfigTableName.Army_Type];
                ConfigRow typeRow;
                int level;
                // Reads barracks_level from Army_Type row '2', then passes when any type-10
                // building whose building_id modulo 100 reaches that level is not operating. For
                // example, building_id 1005 gives 5, which is enough for a required level of 4.
                typeRow = typeTable[2.ToString()];
                level = int.Parse(typeRow[Army_Type.barracks_level]);
                List<BuildingData> barracks = BuildingManager.Instance.GetByType(10);

                foreach (BuildingData data in barracks)
                {
                    if (data.building_id % 100 >= level)
                    {
                        if (!data.IsOperating())
                        {
                            return true;
                        }
                    }

                }
            }

            return false;
        }
        //=====解锁齐兵(部队招募)======
        public static bool HandleQiBing(Guide guide)
        {
            if (Guide.IsInIdenticalScene(guide))
            {
                ConfigTable typeTable = GameConfig.GeneralConfig[ConfigTableName.Army_Type];
                ConfigRow typeRow;
                int level;
                // Same test as HandleGongJianShou2, using Army_Type row '4'.
                typeRow = typeTable[4.ToString()];
                level = int.Parse(typeRow[Army_Type.barracks_level]);
                List<BuildingData> barracks = BuildingManager.Instance.GetByType(10);
                foreach (BuildingData data in barracks)
                {
                    if (data.building_id % 100 >= level)
                    {
                        if (!data.IsOperating())
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        //=====怒车=======
        public static bool HandleNuChe(Guide guide)
        {
            if (Guide.IsInIdenticalScene(guide))
            {
                ConfigTable typeTable = GameConfig.GeneralConfig[ConfigTableName.Army_Type];
                ConfigRow typeRow;
                int level;
                // Same test, using Army_Type row '3'.
                typeRow = typeTable[3.ToString()];
                level = int.Parse(typeRow[Army_Type.barracks_level]);
                List<BuildingData> barracks = BuildingManager.Instance.GetByType(10);
                foreach (BuildingData data in barracks)
                {
                    if (data.building_id % 100 >= level)
                    {
                        if (!data.IsOperating())
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        //=====城墙升级=====
        public static bool HandleChengQaing(Guide guide)
        {
            if (Guide.IsInIdenticalScene(guide))
            {
                // Castle level 4 or higher.
                if (BuildingManager.Instance.GetCastle().level >= 4)
                {
                    return true;
                }
            }
            return false;
        }
        //=====箭塔升级=======
        public static bool HandleJianTa(Guide guide)
        {
            if (Guide.IsInIdenticalScene(guide))
            {
                // Same Param1 'level;value' rewrite as HandleGongJianShou1.
                string[] strs = guide.Param1.Split(';');
                if (strs.Length >= 2)
                {
                    if (BuildingManager.Instance.GetCastle().level >= int.Parse(strs[0]))
                    {
                        guide.Param1 = strs[1];
                        return true;
                    }
                }
            }
            return false;
        }
        //=====铸坊建造=======
        public static bool HandleZhuFang(Guide guide)
        {
            if (Guide.IsInIdenticalScene(guide))
            {
            }
            return false;
        }
        //=====铸坊完成=====
        public static bool HandleZhuFang2(Guide guide)
        {
            // Scene check only.
            if (Guide.IsInIdenticalScene(guide))
            {
                return true;
            }
            return false;
        }
        //=====更换部队=====
        public static bool HandleChangeTroop(Guide guide)
        {
            // Castle level strictly above 2, meaning 3 or more.
            if (Guide.IsInIdenticalScene(guide) && BuildingManager.Instance.GetCastle().level > 2)
            {
                return true;
            }

            return false;
        }

        //=====自动战斗=====
        public static bool HandleAutoBattle(Guide guide)
        {
            // Requires, in order, the scene check, world battle data with an island at
            // Level_Static.PLAYER_LV_2006, an active battle and normal initializer state. The &&
            // chain stops at the first failure, so later members are not read.
            if (Guide.IsInIdenticalScene(guide) && PlaneHexMap.WorldBattle.GetInstance().battleData != null && PlaneHexMap.WorldBattle.GetInstance().battleData.island != null && PlaneHexMap.WorldBattle.GetInstance().battleData.island.data.Level_player_id == Level_Static.PLAYER_LV_2006 && BattleController.Instance().isActive && IBtInitializer.IsNormal())
            {
                return true;
            }
            return false;
        }
     }
}
