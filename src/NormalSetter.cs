/*
 * Updates fog-of-war line of sight on the presentation side for the Normal initialization type,
 * either at once or after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NormalSetter : ISetter {
	
	public NormalSetter() {}
	
	public override bool Set_ArmyUnitFieldsofViewOnBehavior(ComAttribute ca, FightAttribute fa, int lastvision, bool visible, float delay = 0f) {
		if(base.Set_ArmyUnitFieldsofViewOnBehavior(ca, fa, lastvision, visible)) {
			if(delay > 0) {
				// A positive delay runs the update as a coroutine Task on BattleManager; zero or
				// less applies it immediately. Either way the method returns true once the base
				// check passes.
				new Task(BattleManager.Instance(), DelaySetFieldofView(ca, fa, lastvision, visible, delay), true, true);
			}
			else {
				SetFieldofView(ca, fa, lastvision, visible);
			}
			return true;
		}
		return false;
	}
	
	private IEnumerator DelaySetFieldofView(ComAttribute ca, FightAttribute fa, int lastvision, bool visible, float delay) {
		yield return new WaitForSeconds(delay);
		SetFieldofView(ca, fa, lastvision, visible);
	}
	
	private void SetFieldofView(ComAttribute ca, FightAttribute fa, int lastvision, bool visible) {
		// Old vision is cleared at the previous and current tiles before the new vision is
		// applied. Then every other live unit in the isAI-false dictionary re-reveals its area, so
		// the clearing does not hide what they see.
		WorldFogUtil.UpdateLos(ca.lastPosIdx, lastvision, false);
		WorldFogUtil.UpdateLos(ca.curPosIdx, lastvision, false);
		WorldFogUtil.UpdateLos(ca.curPosIdx, fa.curVision, visible);
		
		Dictionary<int, ArmyUnit> dictArmyUnit = HubDataUtil.Get_DictArmyUnits(false);
		var iter = dictArmyUnit.GetEnumerator();
		while(iter.MoveNext()) {
			if(iter.Current.Key != ca.clientID) {
				if(!iter.Current.Value.behavior.IsDestroied()) {
					ComAttribute CA1 = iter.Current.Value.behavior.GetAttribute<ComAttribute>();
					FightAttribute FA1 = iter.Current.Value.behavior.GetAttribute<FightAttribute>();
					WorldFogUtil.UpdateLos(CA1.curPosIdx, FA1.curVision, true);
				}
			}
		}
	}
}
