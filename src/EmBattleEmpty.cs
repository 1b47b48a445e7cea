/*
 * Declares an empty MonoBehaviour component with no fields or methods.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using HoneyComb;
using I2.Loc;
 
using PlaneHexMap;
 
public class EmBattleEmpty : MonoBehaviour {
}
