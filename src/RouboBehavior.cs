/*
 * Declares a subclass of BaseSoldierBehavior that adds no members.
 */
using UnityEngine;

public class RouboBehavior : BaseSoldierBehavior {

}
