/*
 * Recruits an army unit. It reuses the unit already registered under the new clientID, or creates
 * one from the command's data. It then collects prefab paths: the soldier model is always
 * included, and skill and buff effects only in normal or report mode. After loading them, it puts
 * one instance of each into the scene pool and adapts the unit's behavior. It plays the completion
 * sound and effect, then notifies the scheduler.
 */
using UnityEngine;
using System.Collections.Generic;


/******************************************************************************************/
public class GenArmy3DExecutor : BaseGenArmyExecutor
{

    /// <summary>
    /// Holds the completion effect once it has been spawned, so later recruits reuse the same
    /// instance.
    /// </summary>
    public Transform zhaomuwancheng;

    public GenArmy3DExecutor(ZentafenCommand command)
        : base(command)
    {

    }

    public override bool Execute()
    {
        if (base.Execute())
        {
            DoExecute();
            return true;
        }
        return false;
    }

    private void DoExecute()
    {
        GenArmyCommand c = command as GenArmyCommand;
        ArmyUnit unit = HubDataUtil.Get_ArmyUnit(c.newClientID);

        //如果是实时招募，是有数据对象的要复用一下的
        if (unit == null)
        {
            // Builds fresh data with Unknown belong type and Normal state when no unit is
            // registered under the new clientID.
            SUnitData data = new SUnitData(0, c.objID, c.idx, BelongType.Unknown, c.isAI, c.angerID, 0, SEState.SES_Normal);
            unit = HubDataUtil.Create_ArmyUnit(data, c.newClientID);
        }

        //增加资源引用及预加载
        List<string> resList = new List<string>();
        ComAttribute com = unit.GetAttribute<ComAttribute>();
        FightAttribute ft = unit.GetAttribute<FightAttribute>();
        resList.Add(PathConst.ResModelRoot + "Soldiers/" + ArmyUtil.GetPrefabModleName(com.tempID, ft.areaSwap) + ".prefab");
        if (IBtInitializer.IsNormal() || IBtInitializer.IsReport())
        {
            resList.Add(PathConst.ResEffectRoot + BattleUtil.GetCommonReleasedSkill(ft.armyType) + ".prefab");
            resList.Add(PathConst.ResEffectRoot + BattleUtil.GetStrikeReleaseSkill(ft.armyType) + ".prefab");
            // 战斗效果资源在武将模型身上
            List<string> buffs = BattleUtil.GetBuffs(ft.armyType);
            for (int i = 0; i < buffs.Count; ++i)
            {
                string bufpath = buffs[i];
                // Empty buff entries and paths already in the list are skipped, so each prefab is
                // loaded and pooled only once.
                if (string.IsNullOrEmpty(bufpath)) continue;
                string path = PathConst.ResEffectRoot + bufpath + ".prefab";
                if (resList.Contains(path) == true) continue;

                resList.Add(path);
            }
        }

        Asset.Load(resList, delegate()
        {
            for(int i = 0 ; i < resList.Count ; ++i)
				Asset.AddPrefabTo(Scene.GetPool(), Asset.Get<GameObject>(resList[i]),1);
            // The executor is made inactive and the scheduler notified only inside the load
            // callback, after the unit has been adapted and the effect started.
            unit.behavior.DoAdapter();

            AudioManager.Play("recruit_complete");
            PlayEndRecruitEffect(unit.behavior.transform);

            InActiveExecutor();
            ExecuteFinishNotifyCommandScheduler(command.actorID);
        });
    }

    public void PlayEndRecruitEffect(Transform parent)
    {
        // The effect is spawned once. Later recruits move it to the new parent's position and
        // replay its particle systems there.
        if (null == zhaomuwancheng)
        {
            // The first call spawns the effect from the pool at the parent's position.
            zhaomuwancheng = Scene.GetPool().Spawn("zhaomuwancheng", parent.position, Quaternion.identity);
        }
        else
        {
            zhaomuwancheng.position = parent.position;
            ParticleSystem[] lstPs = zhaomuwancheng.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < lstPs.Length; i++)
            {
                // Stopping before playing restarts each particle system from the beginning.
                lstPs[i].Stop();
                lstPs[i].Play();
            }
        }

    }
}
