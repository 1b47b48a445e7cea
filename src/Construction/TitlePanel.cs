/*
 * Fills a title panel with an object's name and level, then shows or hides it. The object id is
 * split into a type and a template id, and building or army lookups fill the two labels.
 * ShowPanel(bool, int) refreshes the labels before it activates the panel, so the tween opens on
 * current text.
 */
using UnityEngine;

namespace Construction
{
    public class TitlePanel : MonoBehaviour
    {
        public UIPanel self_panel;
        public UILabel building_name;
        public UILabel level;

        public void UpdateContent(int object_id)
        {
            editor_object_type type = ObjectUtil.ObejctId2Type(object_id);
            int templte_id = ObjectUtil.ObjectId2TemplateId(object_id);

            switch (type)
            {
                case editor_object_type.BUILDING:
                {
                    int building_type = BuildingConfig.BuildingId2Type(templte_id);
                    building_name.text = BuildingConfig.GetBuildingName(building_type);
                    // The name is looked up from the template id, but the level is read from the
                    // full object_id.
                    level.text = string.Format(I2.Loc.ScriptLocalization.Get("MajorCity/BuildingLevel"), BuildingConfig.BuildingId2Level(object_id));
                    break;
                }
                case editor_object_type.ARMY:
                {
                    building_name.text = ArmyUtil.GetName(templte_id);
                    level.text = string.Format(I2.Loc.ScriptLocalization.Get("MajorCity/BuildingLevel"), ArmyUtil.GetArmyLevel(templte_id));
                    break;
                }
                // Other object types leave both labels showing whatever the previous object set.
                default:
                    break;
            }
        }

        public void ShowPanel(bool show, int object_id)
        {
            if (show)
            {
                UpdateContent(object_id);
            }

            // When hiding, object_id is ignored and the labels keep their old text.
            if (show) ShowPanel();
            else HidePanel();
        }

        public void ShowPanel()
        {
            this.gameObject.SetActive(true);

            UITweener tween = this.GetComponentInChildren<UITweener>();

            if (tween != null)
            {
                // Resetting first makes each reopening replay the tween from its start instead of
                // staying at its end state.
                tween.ResetToBeginning();
                tween.PlayForward();
                tween.duration = 0.16f;
            }
        }

        public void HidePanel()
        {
            this.gameObject.SetActive(false);
        }
    }
}
