/*
 * Soldier unit that uses BaseSoldierBehavior unchanged.
 */
using UnityEngine;

public class CommonBehavior : BaseSoldierBehavior
{
}
