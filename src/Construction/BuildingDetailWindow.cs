/*
 * Builds and lays out the detail popup for one building id. ShowDetail sets the icon, the title
 * with level, and the description, and fills two NGUI tables: property rows (effect, storage
 * capacity, combat) and unlocked army icons. SetContentBg then shows, hides, resizes and moves the
 * backgrounds and feature text according to which tables have children. Both tables must be filled
 * before SetContentBg runs, because every layout choice reads their child counts. GetWindow
 * creates a fresh instance under the UI root, and closing it goes through DestroyWindow.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Construction
{
    public class BuildingDetailWindow : BaseWindow
    {
        /// <summary>
        /// Holds the id last passed to ShowDetail.
        /// </summary>
        public int cur_building_id;
        public UITexture unlock_pre;
        /// <summary>
        /// Index 0 is used when the unlock table has children and index 1 when it is empty.
        /// </summary>
        private int[] properbg_heigh = { 235, 253 };
        /// <summary>
        /// Index 0 is used when both tables have children and index 1 otherwise.
        /// </summary>
        private int[] desbg_heigh = { 88, 107 };
        /// <summary>
        /// Index 1 is used only when both tables are empty, which moves the title up to 63;
        /// otherwise index 0 (-104) is used.
        /// </summary>
        private int[] feature_y = { -104, 63 };
        /// <summary>
        /// Index 0 is used when the property table has children and index 1 (100) when it is empty.
        /// </summary>
        private int[] unlock_y = { 0, 100 };
        /// <summary>
        /// Paired with feature_y: index 1 (-14) when both tables are empty, otherwise index 0
        /// (-165).
        /// </summary>
        private int[] des_y = { -165, -14 };
        public UIButton close;
        public UITexture building_icon;
        public UILabel building_name;
        public UILabel feature_title;
        public UILabel feature_des;
        public UITable property_table;
        public GameObject unlock_object;
        public UITable unlock_table;
        public UISprite down_bg;
        public UISprite whole_bg;
        public UISprite up_bg;

        /// <summary>
        /// Wires the close button to HideWindow.
        /// </summary>
        public void Start()
        {
            EventDelegate.Set(close.onClick, new EventDelegate(
                delegate()
                {
                    HideWindow();
                }));
        }

        /// <summary>
        /// Each table is cleared before it is refilled, and SetContentBg comes last because it
        /// reads the resulting child counts.
        /// </summary>
        public void ShowDetail(int building_id)
        {
            cur_building_id = building_id;
            SetIcon(building_id);

            //name
            SetNameAndLevel(building_id);

            ClearProperties();
            SetProperties(building_id);
            SetCapacity(building_id);
            SetFightProperties(building_id);

            ClearUnlock();
            SetUnlock(building_id);

            SetDes(building_id);
            SetContentBg();
            ShowWindow(WindowShowEffect.COMMON);
        }

        /// <summary>
        /// Hides through the base class with DestroyWindow as the completion callback.
        /// </summary>
        public override void HideWindow()
        {
            base.HideWindow(DestroyWindow);
        }

        /// <summary>
        /// Each step reads the child counts of the two tables as they are at this point.
        /// </summary>
        private void SetContentBg()
        {
            SetUpBg();
            SetDownBg();
            SetFeature();
            SetWholeBg();
        }

        private void SetWholeBg()
        {
            // Both tables empty: the title and description move up, and the full background
            // replaces the split ones.
            if (unlock_table.GetChildList().Count <= 0 && property_table.GetChildList().Count <= 0)
            {
                feature_title.transform.SetLocalPositionY(feature_y[1]);
                feature_des.transform.SetLocalPositionY(des_y[1]);
                whole_bg.gameObject.SetActive(true);
            }
            else
            {
                feature_title.transform.SetLocalPositionY(feature_y[0]);
                feature_des.transform.SetLocalPositionY(des_y[0]);
                whole_bg.gameObject.SetActive(false);
            }
        }

        private void SetFeature()
        {
            // The feature title is hidden only when both tables have rows; with zero or one filled
            // table it stays visible.
            if (unlock_table.GetChildList().Count > 0 && property_table.GetChildList().Count > 0)
            {
                feature_title.gameObject.SetActive(false);
            }
            else
            {
                feature_title.gameObject.SetActive(true);
            }
        }

        private void SetDes(int building_id)
        {
            int building_type = BuildingConfig.BuildingId2Type(building_id);
            string content = BuildingConfig.GetBuildingDes(building_type);
            feature_des.text = content;
        }

        private void SetDownBg()
        {
            // The lower background shows if either table has children, and it is shorter (88) only
            // when both do, otherwise 107.
            if (unlock_table.GetChildList().Count > 0 || property_table.GetChildList().Count > 0)
            {
                down_bg.gameObject.SetActive(true);
            }
            else
            {
                down_bg.gameObject.SetActive(false);
            }
            if (unlock_table.GetChildList().Count > 0 && property_table.GetChildList().Count > 0)
            {
                down_bg.height = desbg_heigh[0];
            }
            else
            {
                down_bg.height = desbg_heigh[1];
            }
        }

        private void SetIcon(int building_id)
        {
            building_icon.mainTexture = Resources.Load<Texture>(PathConst.ResBuildingIconRoot + BuildingConfig.GetBuildingIcon(building_id));
        }

        private void SetNameAndLevel(int building_id)
        {
            int type = BuildingConfig.BuildingId2Type(building_id);
            // The last two digits of the id give the level, e.g. id 1205 gives level 5.
            int level = building_id % 100;
            building_name.text = string.Format(I2.Loc.ScriptLocalization.Get("MajorCity/BuildingTitle"), BuildingConfig.GetBuildingName(type), level);
        }

        private void SetProperties(int building_id)
        {
            // An effect row is added only for a type other than NONE; the table is repositioned
            // either way.
            building_effect_type type = (building_effect_type)BuildingConfig.GetEffectType(building_id);
            if (type != building_effect_type.NONE)
            {
                int subType = BuildingConfig.GetEffectSubType(building_id);
                int effectNum = BuildingConfig.GetEffectValue(building_id);
                BuildingProperty.GetProperty(type, subType, effectNum, 0, property_table.gameObject);
            }
            property_table.Reposition();
            // Requires a UIScrollView on an ancestor of the table; the table is pulled back inside
            // the view's bounds.
            property_table.GetComponentInParent<UIScrollView>().RestrictWithinBounds(true);
        }

        private void SetFightProperties(int building_id)
        {
            int fightType = BuildingConfig.GetFightType(building_id);
            int fightID = BuildingConfig.GetFightID(building_id);
            // A combat row is added only when both the fight id and the fight type are positive.
            if (fightID > 0 & fightType > 0)
            {
                BuildingProperty.AddFightProperty(fightType, fightID, 0, property_table.gameObject);
            }
        }
        private void SetCapacity(int building_id)
        {
            // Capacity rows are added in the order gold, wood, stone, each only when its capacity
            // is above zero.
            building_store_type store_type = (building_store_type)BuildingConfig.GetStoreType(building_id);
            int woodStore = BuildingConfig.GetWoodCapacity(building_id);
            int goldStore = BuildingConfig.GetGoldCapacity(building_id);
            int stoneStore = BuildingConfig.GetStoneCapacity(building_id);
            if (goldStore > 0)
            {
                BuildingProperty.GetCapacityProperty(store_type, resource_type.GOLD, goldStore, 0, property_table.gameObject);
            }
            if (woodStore > 0)
            {
                BuildingProperty.GetCapacityProperty(store_type, resource_type.WOOD, woodStore, 0, property_table.gameObject);
            }
            if (stoneStore > 0)
            {
                BuildingProperty.GetCapacityProperty(store_type, resource_type.STONE, stoneStore, 0, property_table.gameObject);
            }
            // Flags the table to lay out its new rows on its next update.
            property_table.repositionNow = true;
        }

        private void SetUpBg()
        {
            // Visible only when property rows exist; it is taller (253) when there are no unlock
            // icons, otherwise 235.
            up_bg.gameObject.SetActive(property_table.GetChildList().Count > 0);
            if (unlock_table.GetChildList().Count > 0)
            {
                up_bg.height = properbg_heigh[0];
            }
            else
            {
                up_bg.height = properbg_heigh[1];
            }
        }

        private void ClearUnlock()
        {
            foreach (var item in unlock_table.GetChildList())
            {
                // Skips entries whose object is already gone.
                if (item.gameObject != null)
                {
                    GameObject.Destroy(item.gameObject);
                }
            }
        }

        private void SetUnlock(int building_id)
        {
            int type = BuildingConfig.BuildingId2Type(building_id);
            // Only these two building types list unlocked armies; for other types the unlock table
            // is left empty.
            if ((building_type)type == building_type.YUANZHENGYINGDI || (building_type)type == building_type.SHOUBEIYINGDI)
            {
                List<army_type> armTypes = new List<army_type>();
                if ((building_type)type == building_type.YUANZHENGYINGDI)
                {
                    // Availability is looked up by level, which is the id modulo 100.
                    armTypes = ArmyUtil.GetBarrackAvaliable(building_id % 100);
                }
                else
                {
                    armTypes = ArmyUtil.GetGarrisonAvaliable(building_id % 100);
                }
                for (int i = 0; i < armTypes.Count; i++)
                {
                    army_type armType = armTypes[i];
                    // Entries equal to none are skipped and add no icon.
                    if (armType != army_type.none)
                    {
                        int armID = ArmyUtil.GetArmyID((CArmyType)armType);
                        // Clones the hidden template icon into the table, activates it and hides
                        // its label.
                        GameObject obj = NGUITools.AddChild(unlock_table.gameObject, unlock_pre.gameObject);
                        obj.SetActive(true);
                        SetUnlockTexture(obj.GetComponent<UITexture>(), editor_object_type.ARMY, armID);
                        obj.GetComponentInChildren<UILabel>().gameObject.SetActive(false);
                        // armType is declared inside the loop, so each handler captures its own
                        // army type and shows that army's description.
                        UIEventListener.Get(obj).onClick = delegate(GameObject go)
                        {
                            string text = I2.Loc.ScriptLocalization.Get(Research.GetDes((int)armType));

                            EditorTooltip.Tooltip(text, obj.GetComponent<UITexture>(), false, EditorTooltip.CornerType.CB, EditorTooltip.TextOverflow.ResizeHeight);
                        };
                    }
                }
            }
            unlock_table.repositionNow = true;
            if (property_table.GetChildList().Count > 0)
            {
                // Without property rows the unlock section moves up, from 0 to 100.
                unlock_object.transform.SetLocalPositionY(unlock_y[0]);
            }
            else
            {
                unlock_object.transform.SetLocalPositionY(unlock_y[1]);
            }
            // The whole unlock section is hidden when no icons were added.
            unlock_object.gameObject.SetActive(unlock_table.GetChildList().Count > 0);
        }

        private void ClearProperties()
        {
            foreach (var item in property_table.GetChildList())
            {
                GameObject.Destroy(item.gameObject);
            }
        }

        public static BuildingDetailWindow GetWindow()
        {
            // Instantiates the detail window prefab under the UI root; every call creates a new
            // window.
            GameObject temp = NGUITools.AddChild(NGUITools.GetUIRoot().gameObject, Resources.Load(PathConst.GetDetailWindow()) as GameObject);
            return temp.GetComponent<BuildingDetailWindow>();
        }

        private void SetUnlockTexture(UITexture texture, editor_object_type type, int template_id)
        {
            // Object types outside these four cases leave the texture unchanged.
            string iconName = ObjectUtil.GetIconName(ObjectUtil.GetObjectId(type, template_id));
            switch (type)
            {
                case editor_object_type.ARMY:
                    // Army icons load the variant with a "_round" suffix.
                    texture.mainTexture = Resources.Load(PathConst.ResArmyIconRoot + iconName + "_round") as Texture;
                    break;
                case editor_object_type.BUILDING:
                    texture.mainTexture = Resources.Load(PathConst.ResBuildingIconRoot + iconName) as Texture;
                    break;
                case editor_object_type.TERRAIN:
                    texture.mainTexture = Resources.Load(PathConst.ResTerrainIconRoot + iconName) as Texture;
                    break;
                case editor_object_type.FACILITY:
                    texture.mainTexture = Resources.Load(PathConst.ResFacilityIconRoot + iconName) as Texture;
                    break;
            }
        }
    }
}
