/*
 * Takes the BaseHub hooks unchanged; it overrides nothing.
 */
using HoneyComb;
using UnityEngine;

namespace BattleEditor
{
	public class BuildingHub : BaseHub
    { }
}
