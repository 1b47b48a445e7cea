using System;
using System.Collections.Generic;
using UnityEngine;

namespace Construction
{
    /// <summary>
    /// The home city scene's controller: holds the selected model, the touch handler, the title
    /// and menu panels. Instance is null outside the city.
    /// </summary>
    public class NewMajorCity : MonoBehaviour
    {
        public static NewMajorCity Instance { get; private set; }

        public TitlePanel title_panel;
        public bool HideUpgrade = false;
        public bool ConstructingMode = false;

        /// <summary>
        /// Asked with the hole id before a model is selected; one false keeps it unselected.
        /// </summary>
        public List<Func<int, bool>> pre_select_event = new List<Func<int, bool>>();
        public List<Action<int, bool>> select_event = new List<Action<int, bool>>();

        private ConstructionModel selected_model;
        private NewMajorCityTouchHandler touch_handler = new NewMajorCityTouchHandler();
        private MenuPanelHandle menu_panel_handle = new MenuPanelHandle();

        public MenuPanelHandle MenuPanelHandle
        {
            get { return menu_panel_handle; }
        }

        public NewMajorCityTouchHandler TouchHandler()
        {
            return touch_handler;
        }

        /// <summary>
        /// The model waiting to be placed stays selected until constructing mode ends.
        /// </summary>
        public ConstructionModel SelectedModel
        {
            get { return selected_model; }
            set
            {
                if (ConstructingMode)
                {
                    return;
                }
                if (value != null)
                {
                    for (int i = 0; i < pre_select_event.Count; i++)
                    {
                        if (!pre_select_event[i](value.InstanceId))
                        {
                            value = null;
                            break;
                        }
                    }
                }
                ConstructionModel old = selected_model;
                selected_model = value;
                if (old != null && old != value)
                {
                    old.SetSelect(false);
                    Notify(old.InstanceId, false);
                }
                if (value != null && old != value)
                {
                    value.SetSelect(true);
                    Notify(value.InstanceId, true);
                }
                UpdateTitlePanel();
                menu_panel_handle.UpdateMenuPanel();
            }
        }

        private void Notify(int instance_id, bool selected)
        {
            Action<int, bool>[] handlers = select_event.ToArray();
            for (int i = 0; i < handlers.Length; i++)
            {
                handlers[i](instance_id, selected);
            }
        }

        /// <summary>
        /// A building's title reads its current level from its data, since the model's id may
        /// still name the level before.
        /// </summary>
        public void UpdateTitlePanel()
        {
            if (title_panel == null)
            {
                return;
            }
            if (selected_model == null || selected_model.ReadyToConstruct)
            {
                title_panel.HidePanel();
                return;
            }
            int object_id = selected_model.ObjectId;
            BuildingData data = BuildingManager.Instance.Get(selected_model.InstanceId);
            if (data != null && ObjectUtil.ObejctId2Type(object_id) == editor_object_type.BUILDING)
            {
                object_id = ObjectUtil.GetObjectId(editor_object_type.BUILDING, data.building_id);
            }
            title_panel.ShowPanel(true, object_id);
        }

        void Awake()
        {
            Instance = this;
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
