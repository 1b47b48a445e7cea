/*
 * Shows a localized tip message when this component's GameObject is clicked; the handler is
 * registered once in Start.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using HoneyComb;
using I2.Loc;
 
using PlaneHexMap;
 
public class EmBattleArmyCamp : MonoBehaviour {
	static UIEventListener.VoidDelegate aci;
	void Start () {
		UIEventListener.Get (gameObject).onClick = delegate(GameObject go) {
			TipShow.MsgTipInfo (ScriptLocalization.Get("Battle/EmBattle/CanBuildCamp"));
		};
	}
}
