using UnityEngine;

namespace PlaneHexMap
{
    /// <summary>
    /// The fog overlay drawn by the battle camera; turning it off shows the map without fog.
    /// </summary>
    public class PlaneFowEffect : MonoBehaviour
    {
    }
}
