/*
 * Guide step that finishes itself as soon as it begins, then calls MajorCitySceneHandler.Run.
 */
namespace Guide
{
    public class GuideSceneToHandler : GuideHandler
    {
        public GuideSceneToHandler(uint guideID) : base(guideID)
        {}

        public override void OnBegin()
        {
            base.OnBegin();

            FinishGuide();

            MajorCitySceneHandler.Run();
        }
    }
}
