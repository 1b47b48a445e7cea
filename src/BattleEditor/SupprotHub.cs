/*
 * Takes ArmyHub as it is and adds nothing.
 */
using HoneyComb;
using UnityEngine;

namespace BattleEditor
{
	public class SupprotHub : ArmyHub
    { }
}
