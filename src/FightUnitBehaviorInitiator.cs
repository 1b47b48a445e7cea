/*
 * Builds the on-field object for an army unit: a pooled "unit" object is spawned under the battle
 * transform, named after the unit's clientID, placed on its hex, and given a behavior component
 * chosen by army type, which is registered with its UnitController. The behavior is stored back on
 * the unit, and other code reaches it through unit.behavior. Fog-of-war components are then reset,
 * so each spawn decides again whether the object reveals fog or is hidden by it.
 */
using UnityEngine;

public class FightUnitBehaviorInitiator : IBehaviorInitiator
{
	public void Initializer(ArmyUnit unit)
	{
        ComAttribute comAttr = unit.GetAttribute<ComAttribute>();
        FightAttribute ftAttr = unit.GetAttribute<FightAttribute>();
		GameObject obj = ((Transform)PoolManager.Pools["Global"].Spawn(
                    "unit", 
                    BattleManager.GetTransform())).gameObject;
        obj.gameObject.name = "Unit_" + comAttr.clientID;
        // Buildings get height 0 and every other unit 0.01, passed to ToVector3 with the hex
        // index.
        float height = comAttr.isBuiling ? 0 : 0.01f;
        obj.transform.position = MathCaUtil.ToVector3(comAttr.curPosIdx, height);

    	//设置behavior
        obj.GetComponent<UnitController>().SetBehavior(comAttr.clientID, this.AddMonoBehavior(unit, obj));

        if (!comAttr.isAI)
        {
            // Only player-side units (isAI false) open line of sight when they spawn, using their
            // current vision.
            WorldFogUtil.UpdateLos(comAttr.curPosIdx, ftAttr.curVision, true);
        }

        // A pooled object can come back still carrying fog components from an earlier spawn.
        // DestroyImmediate removes them at once, whereas Destroy waits until the end of the frame
        // and would leave the old component beside the one added below.
        PlaneHexMap.PlaneFowRevealer fowRevealer = obj.GetComponent<PlaneHexMap.PlaneFowRevealer>();
        if (fowRevealer != null)
            UnityEngine.Object.DestroyImmediate(fowRevealer);
        PlaneHexMap.PlaneFowRenderers fowrender = obj.GetComponent<PlaneHexMap.PlaneFowRenderers>();
        if (fowrender != null)
            UnityEngine.Object.DestroyImmediate(fowrender);

        //ai部队需要 visible状态随着战争迷雾改变
        if (!IBtInitializer.IsInvesigation() && !IBtInitializer.IsReport())
        {
            // Player units reveal fog with their vision range, and AI units that start hidden get
            // a renderer component instead; investigation and report modes add neither.
            if (!comAttr.isAI)
            {
                fowRevealer = obj.AddComponent<PlaneHexMap.PlaneFowRevealer>();
                fowRevealer.SetLosValue(ftAttr.curVision);
            }
            else if (!IBtInitializer.IsAmbormal())
            {
                if (!comAttr.initVisible)
                {
                    obj.AddComponent<PlaneHexMap.PlaneFowRenderers>();
                }

            }
        }
	}

    private BaseBehavior AddMonoBehavior(ArmyUnit unit, GameObject obj)
    {
        BaseBehavior behav = null;
        FightAttribute ftAttr = unit.GetAttribute<FightAttribute>();
        // Army types not listed here fall back to CommonBehavior, so behav is never null after the
        // switch.
        switch (ftAttr.armyType)
        {
            case CArmyType.Roubo:
                behav = obj.AddComponent<CommonBehavior>();
                break;
            case CArmyType.Gongjianshou:
                behav = obj.AddComponent<CommonBehavior>();
                break;
            case CArmyType.Nuche:
                behav = obj.AddComponent<Ballista2Behavior>();
                break;
            case CArmyType.Zhucheng:
                behav = obj.AddComponent<CastleBehavior>();
                break;
            case CArmyType.Gongjianta:
            case CArmyType.Paota:
            case CArmyType.Gaota:
            case CArmyType.Nujianta:
            case CArmyType.Huopaota:
            case CArmyType.Huojianta:
            case CArmyType.Nupaota:
            case CArmyType.Toushita:
                behav = obj.AddComponent<ArcherTowerBehavior>();
                break;
            case CArmyType.Toushiche:
                behav = obj.AddComponent<CatapultBehavior>();
                break;
            case CArmyType.CityWall:
                behav = obj.AddComponent<CityWallBehavior>();
                break;
            case CArmyType.Shoubeibudui:
                behav = obj.AddComponent<ShouBeiBehavior>();
                break;
            default:
                behav = obj.AddComponent<CommonBehavior>();
                break;
        }

        // In IsAmbormal mode the component is still added, but Init is skipped and it gets no
        // attributes or directors here.
        if (!IBtInitializer.IsAmbormal())
        {
            behav.Init(unit.GetAttributeValues(), new Director2D(), new Director3D());
        }

        unit.behavior = behav;

        return behav;

    }
}
