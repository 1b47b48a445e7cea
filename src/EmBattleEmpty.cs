using UnityEngine;
using BehaviorDesigner.Runtime;
using HoneyComb;
using HoneyComb.Dbg;
using I2.Loc;
 
using dbg = HoneyComb.Dbg.SDbg;
using PhysicalBattleSystem;
using PlaneHexMap;
 
/// <summary>
/// Marker component with no behaviour.
/// </summary>
public class EmBattleEmpty : MonoBehaviour {
}
