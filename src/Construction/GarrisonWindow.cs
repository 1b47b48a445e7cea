/*
 * Shows a defence camp's garrison choices and applies the player's pick. GetWindow creates a new
 * window under the UI camera on every call. OpenGarrison fills it with one item per troop type the
 * camp's level allows and highlights the type already garrisoned. Unless view_only is set, it
 * wires each item to change the garrison and close. Closing destroys the window, so each opening
 * needs a new GetWindow.
 */
using UnityEngine;
using RecruitSystem;

namespace Construction
{
    /// <summary>
    /// The window of one defence camp: the troop types its level allows; a pick makes the camp
    /// keep that type.
    /// </summary>
    public class GarrisonWindow : BaseWindow
    {
        public UILabel title;
        public UIGrid container;
        public GameObject item_template;

        /// <summary>
        /// Kept for the click handlers, which run after OpenGarrison returns.
        /// </summary>
        private int hole_id;

        public static GarrisonWindow GetWindow()
        {
            Camera camera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
            GameObject window = NGUITools.AddChild(camera.gameObject, Resources.Load(PathConst.ResUIRoot + "Recruit/GarrisonWindow") as GameObject);
            return window.GetComponent<GarrisonWindow>();
        }

        /// <summary>
        /// view_only lists the troops without letting the player pick one.
        /// </summary>
        public void OpenGarrison(int hole, bool view_only)
        {
            hole_id = hole;
            ShowWindow(WindowShowEffect.COMMON);
            // The hole must belong to a known building; its name titles the window and its level
            // bounds the list.
            BuildingData building = BuildingManager.Instance.Get(hole);
            title.text = building.name;
            Garrison garrison = GarrisonManager.Instance.Get(hole);
            foreach (GameConfigs.ArmyType row in GameConfigs.Config.Instance.GetTable<GameConfigs.ArmyType>().Values())
            {
                // A row shows only when its garrison_level is from 1 up to the building level. A
                // level 3 camp lists rows with levels 1, 2 and 3; rows with 0 or less never
                // appear.
                if (row.garrison_level <= 0 || row.garrison_level > building.level)
                {
                    continue;
                }
                army_type type = (army_type)row.army_type;
                GameObject go = NGUITools.AddChild(container.gameObject, item_template);
                // The copy is activated explicitly, so the template object can stay hidden.
                go.SetActive(true);
                go.name = "army_" + row.army_type;
                go.GetComponentInChildren<UITexture>().mainTexture = Resources.Load<Texture>(PathConst.ResArmyIconRoot + RecruitUtil.GetArmyTexture(type));
                UILabel label = go.GetComponentInChildren<UILabel>();
                label.text = I2.Loc.ScriptLocalization.Get(row.army_name);
                // The current garrison, if there is one, is matched by troop type, and its entry
                // is drawn green.
                if (garrison != null && RecruitUtil.ArmyID2Type(garrison.army_id) == type)
                {
                    label.color = Color.green;
                }
                if (!view_only)
                {
                    UIEventListener.Get(go).onClick = (GameObject o) =>
                    {
                        // type is a new local on each pass, so every item's handler keeps its own
                        // troop type.
                        GarrisonManager.Instance.ChangeGarrisonType(hole_id, type);
                        HideWindow();
                    };
                }
            }
            // Laid out once, after all the items are added.
            container.Reposition();
        }

        public override void HideWindow()
        {
            HideWindow(() =>
            {
                DestroyWindow();
            });
        }
    }
}
