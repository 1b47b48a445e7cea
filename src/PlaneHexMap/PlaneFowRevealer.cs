using UnityEngine;

namespace PlaneHexMap
{
    /// <summary>
    /// On a player's unit: while enabled, the ground it passes within its line of sight becomes
    /// explored.
    /// </summary>
    public class PlaneFowRevealer : MonoBehaviour
    {
        protected int mLos;

        public void SetLosValue(int los)
        {
            mLos = los;
        }

        void Update()
        {
            PlaneFowSystem fow = PlaneFowSystem.GetInstance();
            if (fow != null)
            {
                fow.Explore(transform.position, mLos);
            }
        }
    }
}
