/*
 * Empty component with no fields or behaviour.
 */
using HoneyComb;
using UnityEngine;

namespace BattleEditor
{
	public class GroundHub : MonoBehaviour
    { }
}
