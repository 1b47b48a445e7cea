/*
 * Scene settings for the terrain layer: a plane terrain kind, prairie by default, and a height
 * offset of -0.05.
 */
using HoneyComb;
using UnityEngine;

namespace BattleEditor
{
    public class TerrainHub : MonoBehaviour
    {
        private Terrain t;

        [SerializeField]
        public PlaneTerrain plane_type = PlaneTerrain.Terrain_Prairie;

        public float offset_height = -0.05f;
    }
}
