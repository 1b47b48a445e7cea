/*
 * Drives the units shown inside a barracks and the barracks' recruiting state. The two attack
 * controllers script a looping sparring display: Begin places and scales two units and attaches a
 * controller to each. When recruiting, it also starts the first attack, and animation events keep
 * the loop going. Barrack is a per-hole state machine that moves between NEW, EMPTY, RECRUITING
 * and FULL. It stamps a GMT finish time from the army's configured recruit time, tells its
 * building view about each change, and on Tick hands an overdue recruit to RecruitManager.
 */
using System;

using UnityEngine;

using GameConfigs;

using Object = System.Object;

namespace RecruitSystem
{
    #region ARM_Melee
    /// <summary>
    /// Melee pair in which each unit holds the other as its target, so attacks pass back and forth.
    /// </summary>
    public class AttackCampMelee : BaseActionEvtController
    {
        /// <summary>  目标   </summary>
        public ActionFSM target;
        /// <summary> 自己   </summary>
        public ActionFSM self;
        /// <summary>   是否首次攻击 </summary>
        public bool first_attack = false;

        public override void OnAttackStartEvent()
        {
        }

        /// <summary>
        /// When a hit lands, the other unit plays its defense state.
        /// </summary>
        public override void OnAttackNotifyEnemyHurtedEvent()
        {
            target.DoActionState(ActionFSM.ActionState.Defense);
        }

        /// <summary>
        /// After an attack ends, the attacker goes idle and the target attacks back, which keeps
        /// the exchange going without any timer.
        /// </summary>
        public override void OnAttackOverEvent()
        {
            self.DoActionState(ActionFSM.ActionState.Idle);
            target.DoActionState(ActionFSM.ActionState.Attack);
        }

        public static void Begin(ActionFSM left, ActionFSM right, bool recruiting)
        {
            left.transform.localPosition = RecruitUtil.LeftPos;
            right.transform.localPosition = RecruitUtil.RightPos;

            left.SetAnimator(left.GetComponent<Animator>());
           right.SetAnimator(right.GetComponent<Animator>());
            left.transform.localScale = RecruitUtil.Scale;
            right.transform.localScale = RecruitUtil.Scale;

            // Each unit gets its own controller; the cross assignment makes left target right and
            // right target left.
            var _left = left.gameObject.AddComponent<AttackCampMelee>();
            var _right = right.gameObject.AddComponent<AttackCampMelee>();
            _left.target = _right.self = right;
            _left.self = _right.target = left;

			// Only while recruiting do the units face each other and left opens the loop;
			// otherwise both just stand in ReadyDir.
			if(recruiting)
			{
				left.transform.localEulerAngles = RecruitUtil.LeftDir;
				right.transform.localEulerAngles = RecruitUtil.RightDir;
				left.DoActionState(ActionFSM.ActionState.Attack);
			}
			else
			{
				left.transform.localEulerAngles = RecruitUtil.ReadyDir;
				right.transform.localEulerAngles = RecruitUtil.ReadyDir;
			}
        }
    }
    #endregion

    #region ARM_Range
    /// <summary>
    /// Ranged units do not interact: each repeats its own attack.
    /// </summary>
    public class AttackCampRange : BaseActionEvtController
    {
        /// <summary>   自己    </summary>
        public ActionFSM self;
        /// <summary>   是否首次攻击 </summary>
        public bool first_attack = false;

        public void Start()
        {
            // Begin leaves first_attack false, so units set up there start through Begin's own
            // DoActionState calls instead.
            if (first_attack)
            {
                self.DoActionState(ActionFSM.ActionState.Attack);
            }
        }

        public override void OnAttackStartEvent()
        {
        }

        public override void OnAttackNotifyEnemyHurtedEvent()
        {
        }

        /// <summary>
        /// Going idle and then requesting Attack with 1.5f queues the same unit's next shot, so
        /// each unit loops alone.
        /// </summary>
        public override void OnAttackOverEvent()
        {
            self.DoActionState(ActionFSM.ActionState.Idle);
            self.DoActionState(ActionFSM.ActionState.Attack, 1.5f);
        }

        public static void Begin(ActionFSM left, ActionFSM right, bool recruiting)
        {
            var _left = left.gameObject.AddComponent<AttackCampRange>();
            var _right = right.gameObject.AddComponent<AttackCampRange>();
            _left.self = left;
            _right.self = right;

            left.SetAnimator(left.GetComponent<Animator>());
            right.SetAnimator(right.GetComponent<Animator>());
            left.transform.localScale = RecruitUtil.Scale;
            right.transform.localScale = RecruitUtil.Scale;


            // Both units start at LeftPos and differ only in Z, taken from the x and y of
            // LeftShotZ, so they stand in a line facing the same way.
            left.transform.localPosition = RecruitUtil.LeftPos;
            left.transform.SetLocalPositionZ(RecruitUtil.LeftShotZ.x);
            right.transform.localPosition = RecruitUtil.LeftPos;
            right.transform.SetLocalPositionZ(RecruitUtil.LeftShotZ.y);

			if(recruiting)
			{
				right.transform.localEulerAngles = RecruitUtil.LeftDir;
				left.transform.localEulerAngles = RecruitUtil.LeftDir;
				left.DoActionState(ActionFSM.ActionState.Attack);
				// Right starts with argument 1 so that the two shots are offset from each other.
				right.DoActionState(ActionFSM.ActionState.Attack, 1);
			}
			else
			{
				right.transform.localEulerAngles = RecruitUtil.ReadyDir;
				left.transform.localEulerAngles = RecruitUtil.ReadyDir;
				// In the ready pose the right unit is moved to RightPos, overriding the LeftPos
				// placement above.
				right.transform.localPosition = RecruitUtil.RightPos;
			}
        }

        public static void Begin(GameObject parent, bool recruting, army_type type)
        {
           
        }
    }
    #endregion

    /// <summary>
    /// Recruiting state of one barracks slot, keyed by hole_id. Transitions: NEW or EMPTY to
    /// RECRUITING by Recruit, EMPTY to RECRUITING by RecruitLst, FULL to RECRUITING by Change,
    /// RECRUITING to FULL by Finish, and RECRUITING back to NEW or EMPTY by Cancel. Each state
    /// change is made before behavior, if set, is told about it.
    /// </summary>
    public class Barrack
    {
        public int hole_id;
        /// <summary>
        /// Stays -1 until a type is chosen; RecruitSeconds looks the army up in config by this id.
        /// </summary>
        public int cur_army_id = -1;
        /// <summary>
        /// lst_army_type remembers the last completed type for RecruitLst and decides whether
        /// Cancel returns to NEW or EMPTY.
        /// </summary>
        public army_type cur_army_type, lst_army_type;
        public DateTime finish_time;
        public camp_status status; //兵营状态
        public IBarrackBuilding behavior;

        public int RemainMins()
        {
            // Rounds up against GMT now: 90 seconds left gives 1.5 minutes, rounded to 2. Once
            // overdue, the value is 0 or negative.
            return Mathf.CeilToInt(Convert.ToSingle((finish_time - TimeUtil.Local2GMT()).TotalMinutes));
        }

        public int RemainSeconds()
        {
            return Mathf.CeilToInt(Convert.ToSingle((finish_time - TimeUtil.Local2GMT()).TotalSeconds));
        }

        public int RecruitMins()
        {
            // recruit_time is treated as seconds here: 150 gives 2.5, rounded up to 3.
            return Mathf.CeilToInt(RecruitSeconds() / 60f);
        }

        public int RecruitSeconds()
        {
            var time = GameConfigs.Config.Instance.Get<GameConfigs.Army>(cur_army_id).recruit_time;
            return time;
        }


        public bool Full()
        {
            return status == camp_status.FULL;
        }

        public bool Empty()
        {
            return status == camp_status.EMPTY;
        }

		public bool New()
		{
			return status == camp_status.NEW;
        }

        public bool EmptyOrNew()
        {
            return status == camp_status.NEW || status == camp_status.EMPTY;
        }

        public bool Recruiting()
        {
            return status == camp_status.RECRUITING;
        }


        public bool RecruitLstAvailable()
        {
            
            return lst_army_type != army_type.NONE && status == camp_status.EMPTY;
        }


        /// <summary>   满兵营招募换兵命令   </summary>
        /// <param name="army_type">    兵种类型</param>
        public void Change(army_type army_type)
        {
            if (!Full())
                throw new InvalidOperationException("无法更换招募,该兵营未满");
            // Both NONE and the type already set are rejected.
            if (army_type == army_type.NONE || cur_army_type == army_type)
                throw new ArgumentException("非法的更换招募类型");
            cur_army_type = army_type;
            status = camp_status.RECRUITING;
            // cur_army_id must be set before finish_time, because RecruitSeconds reads the config
            // entry for that id.
            cur_army_id = RecruitUtil.ArmyType2ID(army_type);
            finish_time = TimeUtil.Local2GMT().AddSeconds(RecruitSeconds());
            if (behavior != null)
                behavior.BeginRecruit(cur_army_type);
        }

        /// <summary>   空兵营招募命令 </summary>
        /// <param name="army_type">    兵种类型</param>
        public void Recruit(army_type army_type)
        {
            if (!EmptyOrNew())
                throw new InvalidOperationException("无法招募,该兵营不为空");
            if (army_type == army_type.NONE || cur_army_type == army_type)
                throw new ArgumentException("非法的招募类型");
            cur_army_type = army_type;
            status = camp_status.RECRUITING;
            cur_army_id = RecruitUtil.ArmyType2ID(army_type);
            finish_time = TimeUtil.Local2GMT().AddSeconds(RecruitSeconds());
            if (behavior != null)
                behavior.BeginRecruit(cur_army_type);
        }

        /// <summary>  结束招募  </summary>
        public void Finish()
        {
            if (!Recruiting())
                throw new InvalidOperationException("无法招募加速,该兵营不在招募中");
            // The finished type is kept as lst_army_type for a later RecruitLst.
            lst_army_type = cur_army_type;
            status = camp_status.FULL;
            cur_army_id = RecruitUtil.ArmyType2ID(cur_army_type);
            if (behavior != null)
                behavior.EndRecruit();
        }

        /// <summary>  空兵营上次招募命令  </summary>
        public void RecruitLst()
        {
            // Only EMPTY qualifies, not NEW; RecruitLstAvailable is the check that also requires
            // lst_army_type to be set.
            if (!Empty())
                throw new InvalidOperationException("无法招募上次,该兵营不为空");
            cur_army_type = lst_army_type;
            status = camp_status.RECRUITING;
            cur_army_id = RecruitUtil.ArmyType2ID(lst_army_type);
            finish_time = TimeUtil.Local2GMT().AddSeconds(RecruitSeconds());
            if (behavior != null)
                behavior.BeginRecruit(cur_army_type);
        }

        /// <summary>  取消募兵 </summary>
        public void Cancel()
        {
            if (!Recruiting())
                throw new InvalidOperationException("无法招募加速,该兵营不在招募中");
            cur_army_type = army_type.NONE;
			// A slot that never finished a recruit returns to NEW, otherwise to EMPTY; finish_time
			// is reset to now.
			status = lst_army_type == army_type.NONE ? camp_status.NEW : camp_status.EMPTY;
            finish_time = TimeUtil.Local2GMT();
            if (behavior != null)
                behavior.CancelRecruit();
        }

        public bool NeedNotify()
        {
            // True only once GMT now is strictly past finish_time.
            return status == camp_status.RECRUITING &&
                   TimeUtil.Local2GMT().CompareTo(finish_time) > 0;
        }

        public void Tick()
        {
            // Tick only reports the overdue slot by hole_id; completion itself goes through
            // RecruitManager.
            if (NeedNotify()) RecruitManager.Instance.Finish(hole_id);
        }
    }
}
