/*
 * Keeps the troop model standing on a barrack in step with that barrack's recruit state.
 * BarrackManager's record, found by barrack_id, gives the current army type and status. The model
 * lives under `building`, so barrack_id and building must be set before any call that creates a
 * model. NewArmy builds the model and returns the ActionFSM on its first child, which the recruit
 * methods and UpdateStatus use to pick an animation. EndRecruit also plays a sound and the
 * completion effect. OnDestroy clears the record's behavior link.
 */
using Construction;
using I2.Loc;
using UnityEngine;

namespace RecruitSystem
{
    public class BarrackBuilding : MonoBehaviour, IBarrackBuilding
    {
       
        public Transform zhaomuwancheng;   //招募完成特效

        public int barrack_id { get; set; }

        public GameObject building { get; set; }

        public GameObject army { get; set; }

        public void BeginRecruit(army_type type)
        {
            // Any earlier model is destroyed first, so one barrack never shows two models.
            if (army != null)
                NGUITools.Destroy(army);

            var action = NewArmy(type);
            // The state field is set directly on the new FSM; Attack is the same state
            // UpdateStatus uses while a barrack is RECRUITING.
            action.state = ActionFSM.ActionState.Attack;

            AudioManager.Play(ArmyUtil.GetPitchSound((CArmyType)type), null, 0.0f);
        }

        public void CancelRecruit()
        {
            if (army != null)
                NGUITools.Destroy(army);
        }

        public void EndRecruit()
        {
            if (null == army)
                return;

            ActionFSM action = army.GetComponentInChildren<ActionFSM>();
            if (action != null)
            {
                // Idle is applied at once and then IdleEx with 0.5 as the second argument, so the
                // finished troop drops out of the recruiting Attack loop.
                action.DoActionState(ActionFSM.ActionState.Idle, 0f);
                action.DoActionState(ActionFSM.ActionState.IdleEx, 0.5f);
            }

            AudioManager.Play("recruit_complete");

            PlayEndRecruitEffect();
        }

        public void PlayEndRecruitEffect()
        {
            // The first call spawns the effect from the scene pool as a child of this barrack and
            // keeps it; later calls reuse that instance.
            if (null == zhaomuwancheng)
            {
                zhaomuwancheng = Scene.GetPool().Spawn("zhaomuwancheng", transform.position, Quaternion.identity, transform);
            }
            else
            {
                var each = zhaomuwancheng.GetComponentsInChildren<ParticleSystem>();
                for (int i = 0; i < each.Length; i++)
                {
                    // Stop then Play restarts each particle system from its start, even when it is
                    // still playing from an earlier completion.
                    each[i].Stop();
                    each[i].Play();
                }
            }
        }

        public void UpdateStatus()
        {
            Barrack barrack = BarrackManager.Instance.Get(barrack_id);
            // A model is only created when none exists and the barrack holds a troop. The second
            // argument is drawn from Random.Range, so it varies from barrack to barrack. Any
            // status other than RECRUITING or FULL keeps the FSM as NewArmy left it.
            if (army == null && !barrack.EmptyOrNew())
            {
                ActionFSM action = NewArmy(barrack.cur_army_type);
                if (barrack.status == camp_status.RECRUITING)
                {
                    action.DoActionState(ActionFSM.ActionState.Attack, Random.Range(0.0f, 1.0f));
                }

                if (barrack.status == camp_status.FULL)
                {
                    action.DoActionState(ActionFSM.ActionState.IdleEx, Random.Range(0.0f, 2.0f));
                }
            }

            // Once the barrack is empty or new again, the model is removed at once and the
            // reference is cleared, so a later UpdateStatus can build a fresh one.
            if (null != army && barrack.EmptyOrNew())
            {
                NGUITools.DestroyImmediate(army);
                army = null;
            }
        }

        public void OnDestroy()
        {
            Barrack barrack = BarrackManager.Instance.Get(barrack_id);
            // This tolerates a record that is already gone, whereas UpdateStatus and NewArmy use
            // the record without a null check.
            if (barrack != null)
                barrack.behavior = null;
        }

        public void CheerCamp()
        {
        }

        ActionFSM NewArmy(army_type type)
        {
            Barrack barrack = BarrackManager.Instance.Get(barrack_id);
            // The unit template comes from the barrack's cur_army_type. The type argument only
            // decides the smaller 0.6 scale below.
            int troop_id = RecruitUtil.ArmyType2ID(barrack.cur_army_type);
            army = (GameObject)UnitFactory.Instance().CreateByTempID(troop_id, 1, "army", CampBelongType.Camp_Mine);

            army.transform.parent = building.transform;
            army.transform.localPosition = Vector3.zero;
            //兵种模型旋转增加少许变化
            if (type == army_type.NUBING || type == army_type.TOUSHICHE)
                army.transform.localScale = Vector3.one * 0.6f;

            // The model faces away from the building's forward, turned -30 degrees about up. For
            // an unrotated building facing +Z, the forward becomes about (0.5, 0, -0.866). It is
            // then moved 0.15 back along that forward, to about (-0.075, 0, 0.13), which replaces
            // the zero position set above.
            army.transform.forward = Quaternion.AngleAxis(-30, Vector3.up) * -building.transform.forward;
            army.transform.localPosition = -army.transform.forward * 0.15f;

            int template_id = Construction.BuildingManager.Instance.Get(barrack_id).building_id;
            // Y is then overwritten with the building template's height, so the troop sits on top
            // of the building.
            army.transform.SetLocalPositionY(Construction.BuildingConfig.GetBuildingHeight(template_id));

            // Both components go on the unit's first child, so the created unit must have at least
            // one child. The added ActionFSM is the one callers drive.
            NGUITools.AddMissingComponent<BaseActionEvtController>(army.transform.GetChild(0).gameObject);
            return NGUITools.AddMissingComponent<ActionFSM>(army.transform.GetChild(0).gameObject);
        }
    }
}
