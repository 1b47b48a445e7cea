/*
 * Guide step that plays the epitasis13 video with matching music and sets isPlaying until it ends.
 * When the video finishes, VedioFinished restores the current scene's music and finishes the
 * guide. Clicks during playback return false without reaching the base handler.
 */
using UnityEngine;

namespace Guide
{
    /// <summary>
    ///  13 youdongshuiguo
    /// </summary>
    public class Epitasis13GuideHandler : GuideHandler
    {
        public static bool isPlaying = false;
        public Epitasis13GuideHandler(uint guideID)
            : base(guideID)
        {

        }

        public override void OnBegin()
        {
            base.OnBegin();
            Guide vedioGuide = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            isPlaying = true;

            AudioManager.Resume();

            AudioManager.PlaySceneMusic("epitasis13");

            NewVedioPlayer.Show("epitasis13.ogg", string.Empty, VedioFinished);

            // Finds the player instance by the guide's name plus Unity's "(Clone)" suffix, then
            // renames it to the guide's name without the suffix.
            GameObject vedioPlayer = GameObject.Find(vedioGuide.Name+"(Clone)");

            vedioPlayer.name = vedioGuide.Name;

        }

        override public bool OnClick(GameObject go)
        {
            return false;
        }

        void VedioFinished()
        {
            isPlaying = false;
            AudioManager.PlaySceneMusic(Singleton<SceneManager>.Instance.curScene.SceneName, false);
            FinishGuide();
        }
    }

}
