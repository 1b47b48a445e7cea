/*
 * Unity component whose Awake, RegistEvent and UnregistEvent methods have empty bodies.
 */
using UnityEngine;

namespace Construction
{
    public class BuildingUpgradeTip : MonoBehaviour
    {
        void Awake()
        {
        }

        void RegistEvent()
        {
        }

        void UnregistEvent()
        {
        }
    }
}
