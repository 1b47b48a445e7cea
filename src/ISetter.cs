/*
 * Holds a single fog-of-war setter chosen by initialization type: Normal gets NormalSetter,
 * Abnormal and AbMock get AbnormalSetter, and anything else gets NullSetter. The base methods only
 * check that both attributes exist and the unit is not AI; subclasses do the line-of-sight work
 * when that holds.
 */
using System;
using UnityEngine;

public class ISetter {
	private static ISetter _instance;
	
	public ISetter(){}
	
	/// <summary>
	/// Created lazily on first access; Unload drops it so the next call re-reads the initialization
	/// type.
	/// </summary>
	public static ISetter Setter() {
		if(_instance == null) {
			Init();
		}
		return _instance;
	}
	
	public static void Unload() {
		_instance = null;
	}
	
	private static void Init() {
		InitType iType = IBtInitializer.Type();
		switch(iType) {
			case InitType.Normal:
				_instance = new NormalSetter();
				break;
				
			case InitType.Abnormal:
			case InitType.AbMock:
				_instance = new AbnormalSetter();
				break;
				
			default:
				_instance = new NullSetter();
				break;
		}
	}
	
	public virtual bool Set_ArmyUnitFieldsofViewOnLogical(ComAttribute ca, FightAttribute fa, int lastVision, bool bVisible) {
		return (ca != null && fa != null && !ca.isAI);
	}

	//assert: true表示在逻辑层藏起的单位要在表现上显示出来，false表示要表现层上和逻辑层表现一致
	public virtual bool Set_ArmyUnitFieldsofViewOnBehavior(ComAttribute ca, FightAttribute fa, int lastvision, bool bVisible, float delay = 0f) {
		return (ca != null && fa != null && !ca.isAI);
	}
	
	/// <summary>
	/// Reveals or hides vision around the unit's current tile. bLogical picks whether vision comes
	/// from the unit's attribute or the behavior's.
	/// </summary>
	protected void SetArmyUnitFieldofView(ArmyUnit armyUnit, BaseBehavior behavior, bool bLogical, bool bVisible) {
		ComAttribute ca = armyUnit.GetAttribute<ComAttribute>();
		FightAttribute fa = armyUnit.GetAttribute<FightAttribute>();
		ComAttribute btca = armyUnit.GetAttribute<ComAttribute>();
		FightAttribute btfa = behavior.GetAttribute<FightAttribute>();
		int posIdx = bLogical ? btca.curPosIdx : btca.curPosIdx;
		int vision = bLogical ? fa.curVision : btfa.curVision;
		WorldFogUtil.UpdateLos(posIdx, vision, bVisible);
	}
}
