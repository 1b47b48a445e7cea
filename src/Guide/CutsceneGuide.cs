/*
 * Runs a guide step as a CutsceneDialog built from the guide's Param1 ("portrait:Side") and Param2
 * (';'-separated dialog keys). OnBegin shows the first key. Each later OnClick re-reads Param2 and
 * advances dialog_index, then shows the next line or, after the last one, destroys the dialog and
 * finishes the guide. OnUpdate accumulates stay so that clicks arriving within wait_time of the
 * previous line are ignored.
 */
using UnityEngine;

namespace Guide
{
    /// <summary>
    /// Shows the speech between army portraits, advancing on each click.
    /// Like 《Plants vs Zoombie》
    /// </summary>
    public class CutsceneGuide : GuideHandler
    {
        public int dialog_index;
        /// <summary>
        /// Seconds since the current line appeared; it is reset to 0 whenever a new line is shown.
        /// </summary>
        public float stay;
        static float wait_time = 0.5f;
        public CutsceneGuide(uint guide_id)
            : base(guide_id)
        {

        }

        override public void OnBegin()
        {

            base.OnBegin();

            Guide cutscene_guide = Singleton<GuideManager>.Instance.GetGuide(GuideID);

            // Param1 is split at its first colon, e.g. "hero:BottomLeft" gives portrait "hero" and
            // side BottomLeft; the side text must be a UIAnchor.Side name or Enum.Parse throws.
            int index = cutscene_guide.Param1.IndexOf(":");
            string protrait_name = cutscene_guide.Param1.Substring(0, index);
            string side_str = cutscene_guide.Param1.Substring(index + 1, cutscene_guide.Param1.Length - index - 1);
            UIAnchor.Side side = (UIAnchor.Side)System.Enum.Parse(typeof(UIAnchor.Side), side_str);

            string dialog_keys = cutscene_guide.Param2;

            string[] dialog_keys_splited = dialog_keys.Split(';');
            dialog_index = 0;
            gameObject = CutsceneDialog.GetGuide(protrait_name, side, dialog_keys_splited[0]).gameObject;
            gameObject.SetActive(true);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            stay += Time.deltaTime;
        }
        /// <summary>
        /// Returns true without advancing while the current line is younger than 0.5 s, and false
        /// once the click is used; the base handler sees the click only when it closes the final
        /// line.
        /// </summary>
        override public bool OnClick(GameObject go)
        {
            if (stay < wait_time)
                return true;

            dialog_index++;
            Guide cutscene_guide = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            string dialog_keys = cutscene_guide.Param2;
            string[] dialog_keys_splited = dialog_keys.Split(';');

            if (dialog_index >= dialog_keys_splited.Length)
            {
                base.OnClick(go);
                GameObject.Destroy(gameObject);
                FinishGuide();
            }
            else
            {
                stay = 0;
                string key = dialog_keys_splited[dialog_index];
                gameObject.GetComponent<CutsceneDialog>().dialog_text.text = I2.Loc.ScriptLocalization.Get(key);
                gameObject.GetComponent<CutsceneDialog>().PlayAnimation();
            }
            return false;
        }

    }
}
