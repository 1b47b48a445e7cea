/*
 * Holds no behaviour of its own; SupprotHub derives from it.
 */
using HoneyComb;
using UnityEngine;

namespace BattleEditor
{
    [ExecuteInEditMode]
    public class ArmyHub : MonoBehaviour
    {
        public void Awake()
        {
        }
    }
}
