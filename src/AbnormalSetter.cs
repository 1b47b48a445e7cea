/*
 * Updates fog-of-war line of sight on the logical side for a unit that passes ISetter's base check
 * (both attributes present, not AI). ISetter.Setter returns this class for the Abnormal and AbMock
 * initialization types.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbnormalSetter : ISetter {
	
	public AbnormalSetter() {}
	
	public override bool Set_ArmyUnitFieldsofViewOnLogical(ComAttribute ca, FightAttribute fa, int lastVision, bool visible) {
		if(base.Set_ArmyUnitFieldsofViewOnLogical(ca, fa, lastVision, visible)) {
			// The old vision radius is cleared at both the previous and current tiles before the
			// new radius is applied, so no stale revealed area remains.
			WorldFogUtil.UpdateLos(ca.lastPosIdx, lastVision, false);
			WorldFogUtil.UpdateLos(ca.curPosIdx, lastVision, false);
			WorldFogUtil.UpdateLos(ca.curPosIdx, fa.curVision, visible);
			Dictionary<int, ArmyUnit> dictArmyUnit = HubDataUtil.Get_DictArmyUnits(false);
			var iter = dictArmyUnit.GetEnumerator();
			while(iter.MoveNext()) {
				// Clearing can hide tiles that other live units still see, so each of them
				// re-reveals its own area afterwards.
				if(iter.Current.Key != ca.clientID) {
					if(!iter.Current.Value.IsDestroied()) {
						ComAttribute ca1 = iter.Current.Value.GetAttribute<ComAttribute>();
						FightAttribute fa1 = iter.Current.Value.GetAttribute<FightAttribute>();
						WorldFogUtil.UpdateLos(ca1.curPosIdx, fa1.curVision, true);
					}
				}
			}
			return true;
		}
		return false;
	}
}
