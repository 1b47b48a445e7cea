/*
 * Links two walls; IsEdge checks by reference whether a given wall is one of them.
 */
using UnityEngine;
using HoneyComb;

namespace Construction
{
    public class WallEdge : MonoBehaviour
    {
        GameObject self;
        // Use this for initialization
        void Awake()
        {
            self = gameObject;
        }
        public Wall wall_l;
        public Wall wall_r;

        public bool IsEdge(Wall wall)
        {
            return (wall_l == wall || wall_r == wall);
        }

        public void Init(Wall l, Wall r)
        {
            wall_l = l;
            wall_r = r;
        }

    }
}
