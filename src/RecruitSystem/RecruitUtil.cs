/*
 * Static helpers for recruit. They convert between army types and the ids that key the Army config
 * table, turn time into a diamond price, and read recruit costs from config. They also rebuild or
 * animate the two soldier models on an attack camp building. The id combines the army type with
 * its research level, so every config lookup here depends on ScienceSys's current level for that
 * type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace RecruitSystem
{
    public static class RecruitUtil
    {
        // 生成兵种id
        public static int ArmyType2ID(army_type army_type)
        {
            // The id is the type times 100 plus the research level of that type. Example: type 3
            // at level 5 gives 305.
            int research = Research.GetResearchTypeOfArmy((int)army_type);
            return (int)army_type * 100 + ScienceSys.Instance().Level(research);
        }
        public static army_type ArmyID2Type(int army_id)
        {
            // Inverts ArmyType2ID by integer division, which drops the level: 305 / 100 = 3. This
            // holds while levels stay below 100.
            return (army_type)(army_id / 100);
        }

        /// <summary>
        /// Charges one diamond per started 6 minutes of the span, rounded up. Example: 10 minutes
        /// gives 10 / 6 = 1.67, so 2; a zero span gives 0.
        /// </summary>
        public static int TimeToDiamonds(TimeSpan span)
        {
            float total_second = Convert.ToSingle(span.TotalMinutes);
            return Mathf.CeilToInt(total_second / 6);
        }
        /// <summary>
        /// Each barrack is priced and rounded separately before summing; an empty list costs 0.
        /// </summary>
        public static int CalculateSpeedupDiamonds(List<Barrack> ava_list)
        {
            int diamonds = 0;
            for (int i = 0; i < ava_list.Count; i++)
            {
		        diamonds += ResourceConvert.TimeToDiamondsInRecruit(
					ava_list[i].RemainMins(),ava_list[i].RecruitMins());
            }

            return diamonds;
        }

        public static int GetRecruitGold(army_type army_type)
        {
            int research_type_id = RecruitUtil.ArmyType2ID(army_type);
            // int.Parse throws if the config cell does not hold an integer.
            return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Army][research_type_id.ToString()][Army_Temp.need_gold]);
        }
        public static int GetRecruitHorse(army_type army_type)
        {
            int research_type_id = RecruitUtil.ArmyType2ID(army_type);
            int horse = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Army][research_type_id.ToString()][Army_Temp.horse]);
            return horse;
        }
        public static string GetArmyTexture(army_type army_type)
        {
            int research_type_id = RecruitUtil.ArmyType2ID(army_type);
            return ArmyUtil.GetSquareIconName(research_type_id, CampBelongType.Camp_Mine);
        }

        /// <summary>
        /// Removes every child object that holds a BaseActionEvtController under the building. When
        /// the camp is RECRUITING or FULL it then spawns two soldiers of the current type and
        /// starts the ranged or melee loop. Any other status leaves the building without soldiers,
        /// and holes not in BuildingManager are skipped.
        /// </summary>
        public static void UpdateAttackCampBehavior(Barrack camp)
        {
            if (Construction.BuildingManager.Instance.Contain(camp.hole_id))
            {
            GameObject root = Construction.BuildingManager.Instance.Get(camp.hole_id).behavior.gameObject;
            foreach (BaseActionEvtController ctrl in root.GetComponentsInChildren<BaseActionEvtController>())
            {
                UnityEngine.Object.Destroy(ctrl.gameObject);
            }

            if (camp.status == camp_status.RECRUITING || camp.status == camp_status.FULL)
            {
                int research_type_id = RecruitUtil.ArmyType2ID(camp.cur_army_type);
                List<GameObject> units1 =
                    UnitFactory.Instance().AllocSoldiers(research_type_id, 1, root.transform);
                List<GameObject> units2 =
                    UnitFactory.Instance().AllocSoldiers(research_type_id, 1, root.transform);
                // 弓箭手、弩兵和投石车是远程,其他的是近战
                if ( camp.cur_army_type == army_type.GONGJIANSHOU ||
                     camp.cur_army_type == army_type.NUBING || 
                     camp.cur_army_type == army_type.TOUSHICHE )
                {
                    // The last argument is true while recruiting and false once the camp is full.
                    AttackCampRange.Begin(
                        units1[0].AddComponent<ActionFSM>(), 
                        units2[0].AddComponent<ActionFSM>(),
                        camp.status == camp_status.RECRUITING);
                }
                else
                {
                    AttackCampMelee.Begin(
                        units1[0].AddComponent<ActionFSM>(), 
                        units2[0].AddComponent<ActionFSM>(),
                        camp.status == camp_status.RECRUITING);
                }

            }
            }
        }

        /// <summary>
        /// Only a full camp reacts: every ActionFSM under the building switches to IdleEx when
        /// cheer is true, or back to Idle otherwise, starting at time 0.
        /// </summary>
        public static void CheerAttackCamp(Barrack camp, bool cheer = true)
        {
            if (Construction.BuildingManager.Instance.Contain(camp.hole_id))
            {
            GameObject root = Construction.BuildingManager.Instance.Get(camp.hole_id).behavior.gameObject;
            if (camp.Full())
            {
                foreach (ActionFSM ctrl in root.GetComponentsInChildren<ActionFSM>())
                {
                    if (cheer)
                        ctrl.DoActionState(ActionFSM.ActionState.IdleEx, 0.0f);
                    else
                        ctrl.DoActionState(ActionFSM.ActionState.Idle, 0.0f);
                }
            }
            }
        }


        /// <summary>
        /// These are public static fields, not readonly, so any assignment changes them for every
        /// reader.
        /// </summary>
        public static Vector3 LeftPos = new Vector3(0.107f,0.081f,0.079f);
        public static Vector2 LeftShotZ = new Vector2(0.054f,0.144f);
        public static Vector3 LeftDir = new Vector3(0,-90,0);
        public static Vector3 RightPos = new Vector3(-0.077f,0.081f,0.079f);
        public static Vector3 RightDir = new Vector3(0,90,0);
        public static Vector3 ReadyDir = new Vector3(0,0,0);
        public static Vector3 Scale = new Vector3(0.5f,0.5f,0.5f);
    }
}
