using UnityEngine;

namespace PlaneHexMap
{
    /// <summary>
    /// On an enemy unit: while enabled, its renderers are drawn only when the hex it stands on is
    /// visible.
    /// </summary>
    public class PlaneFowRenderers : MonoBehaviour
    {
        private Renderer[] mRenderers;

        /// <summary>
        /// Collects the renderers again after the model changed.
        /// </summary>
        public void Rebuild()
        {
            mRenderers = GetComponentsInChildren<Renderer>(true);
        }

        void LateUpdate()
        {
            PlaneFowSystem fow = PlaneFowSystem.GetInstance();
            if (fow == null)
            {
                return;
            }
            if (mRenderers == null)
            {
                Rebuild();
            }
            int idx = WorldCoordUtil.GetBelongsIdx(new Vector2(transform.position.x, transform.position.z));
            bool visible = fow.IsVisible(idx);
            for (int i = 0; i < mRenderers.Length; ++i)
            {
                if (mRenderers[i] != null)
                {
                    mRenderers[i].enabled = visible;
                }
            }
        }
    }
}
