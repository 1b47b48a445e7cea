// Stand-in for the Mobile Movie Texture plug-in: there is no video decoder, so a movie plays for a fixed length of
// game time (scaled by PlaySpeed), loops LoopCount more times (-1: for ever) and then raises onFinished.
// RenderQueue sets the render queue of the object's material.
using UnityEngine;

namespace MMT
{
    public class MobileMovieTexture : MonoBehaviour
    {
        const double Length = 3.0;

        public delegate void OnFinished(MobileMovieTexture sender);
        public event OnFinished onFinished;

        public string Path;
        public int LoopCount;
        public float PlaySpeed = 1f;
        bool m_Playing;
        double m_Position;
        int m_Loops;

        public bool IsPlaying => m_Playing;
        /// <summary>Seconds into the movie.</summary>
        public double PlayPosition => m_Position;

        public void Play()
        {
            m_Playing = true;
            m_Position = 0.0;
            m_Loops = 0;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Position = 0.0;
        }

        void Update()
        {
            if (!m_Playing) return;
            m_Position += Time.deltaTime * PlaySpeed;
            if (m_Position < Length) return;
            if (LoopCount < 0 || m_Loops < LoopCount)
            {
                m_Loops++;
                m_Position -= Length;
                return;
            }
            m_Playing = false;
            if (onFinished != null) onFinished(this);
        }
    }

    public class RenderQueue : MonoBehaviour
    {
        public enum SortLayer { Background = 1000, Geometry = 2000, AlphaTest = 2450, Transparent = 3000, Overlay = 4000 }

        /// <summary>The material draws at the layer's base queue plus queue.</summary>
        public void SetLayer(SortLayer layer, int queue)
        {
            Renderer r = GetComponent<Renderer>();
            if (r != null) r.material.renderQueue = (int)layer + queue;
        }
    }
}
