/*
 * Builds a scene object for a building unit, parents it under the battle transform, places it at
 * the unit's position index and attaches a facility behavior that is stored on the unit.
 */
using UnityEngine;

public class BuildingUnitBehaviorInitiator : IBehaviorInitiator
{
	public void Initializer(ArmyUnit unit)
	{
		GameObject gameObject = new GameObject();
		gameObject.transform.parent = BattleManager.GetTransform();
		gameObject.name = "BuilingUnit_" + unit.GetAttribute<ComAttribute>().clientID;
		gameObject.transform.position = MathCaUtil.ToVector3(unit.GetAttribute<BuildingAttribute>().curPosIdx, 0f);
		this.AddMonoBehavior(unit, gameObject);
	}

	private BaseBehavior AddMonoBehavior(ArmyUnit unit, GameObject obj)
	{
		BaseBehavior baseBehavior = obj.AddComponent<StaticFacilityBehavior>();
		// Init is skipped when IsAmbormal is true, but the behavior is still assigned to the unit.
		if (!IBtInitializer.IsAmbormal())
		{
			baseBehavior.Init(unit.GetAttributeValues(), new Director2D(), new Director3D());
		}
		unit.behavior = baseBehavior;
		return baseBehavior;
	}
}
