/*
 * Touch handling for the city view. A tap selects the model under the touch that passes
 * allow_click. A press on the already selected model, if allow_drag accepts it, sets
 * dragging_model, and the drag callbacks then move that model, show grids and update BuildingHelp
 * until release. dragging_model, was_touch_ui and lst_select are shared between the press and drag
 * callbacks, so OnPress(true) must come before the drag calls.
 */
using UnityEngine;
using HoneyComb;
namespace Construction
{
    public class NewMajorCityTouchHandler : ITouchHandle
    {
        public NewMajorCityTouchHandler()
        {
            // The filters are stored as SelectionFilter delegates so
            // ConstructionSelection.GetModel can apply them.
            allow_click = AllowClick;
            allow_drag = AllowDragModel;
        }

        public bool AllowClick(ConstructionModel x) {
            if(x.IsTemplated) 
                return false;
            return true;
        }

        public bool AllowDragModel(ConstructionModel x) {
            if(x.IsTemplated) 
                return false;

            // Instance ids at or above resource_block_instanceid_base cannot be dragged, though
            // they can still be clicked.
            if(x.InstanceId >= zentafenConstants.resource_block_instanceid_base)
                return false;

            return true;
        }

        public bool MoveViewController() {
            // Also true between presses, because PressUp sets was_touch_ui.
            return dragging_model || was_touch_ui || disable_view_move;
        }

        public void OnClick() {
            // Taps on UI leave the selection unchanged.
            if(IsTouchUI(UICamera.currentTouch.pos)) return;

            Vector2 mouse_pos = TouchManager.GetTouchPosVec2(UICamera.currentTouch.pos);
            NewMajorCity.Instance.SelectedModel = ConstructionSelection.GetModel(mouse_pos,allow_click,null);
        }

        public void OnDoubleClick() {
        }

        public void OnDragStart() {
            if(dragging_model) {
                ConstructionModel model = NewMajorCity.Instance.SelectedModel;
                model.OnDragStart();

                BuildProduct.ShowPanel = false;
                //显示网格
                ConstructionManager.Instance.ShowGrids();
                ConstructionManager.Instance.ShowAndUpdateControllArea();
                // lst_select holds the building's instance id, or -1 for other types. OnDrag
                // passes it to BuildingHelp.Select with false, and a valid drop passes it with
                // true.
                if(ObjectUtil.ObejctId2Type(model.ObjectId) == editor_object_type.BUILDING)
                    lst_select = model.InstanceId;
                else
                    lst_select = -1;
            }
        }

        public void OnDragEnd() {
            if(dragging_model) {
                if(!NewMajorCity.Instance.ConstructingMode) {
                    BuildProduct.ShowPanel = true;
                }
                // OnDragEnd reports whether the spot is valid. Grids are hidden either way, but
                // the selection is re-confirmed only on success.
                bool can_put = NewMajorCity.Instance.SelectedModel.OnDragEnd();
                ConstructionManager.Instance.HideGrids();

                if(can_put)
                    BuildingHelp.Instance.Select(lst_select, true);
            }
        }

        public void OnDrag(Vector2 delta) {
            if(dragging_model) {           
                NewMajorCity.Instance.SelectedModel.OnDrag(delta);
                BuildingHelp.Instance.Select(lst_select, false);
            }
        }

        public void OnLongPress() {
        }

        public void OnPress(bool isPress) {
            if(isPress)
                PressDown();
            else
                PressUp();
        }

        private void PressDown() {
            Vector2 mouse_pos = TouchManager.GetTouchPosVec2(UICamera.currentTouch.pos);
            // The current selection is passed to GetModel along with allow_drag, and dragging
            // starts only if the hit is that same model; otherwise dragging_model is not set.
            if(NewMajorCity.Instance.SelectedModel != null && ConstructionSelection.GetModel(mouse_pos,allow_drag,NewMajorCity.Instance.SelectedModel) == NewMajorCity.Instance.SelectedModel) {
                dragging_model = true;
            }

            was_touch_ui = IsTouchUI(UICamera.currentTouch.pos);
        }

        private void PressUp() {
            dragging_model = false;
            was_touch_ui = true;
        }

        private bool IsTouchUI(Vector2 touch_pos) {
            // With zero tracked touches no ray is cast and the result is false; otherwise the
            // first hit on the GUI or UI layer returns true.
            for(int i=0;i!=FingerGestures.Touches.Count;++i) {
                Ray ray         = Camera.main.ScreenPointToRay((Vector3)touch_pos); 				
                RaycastHit[] hits = Physics.RaycastAll(ray); 										
                foreach(RaycastHit hit in hits) {
                    if(hit.collider.gameObject.layer == LayerMask.NameToLayer("GUI") ||
                       hit.collider.gameObject.layer == LayerMask.NameToLayer("UI")
                       ) {
                        LogDebug.Log("Hit UI: " + hit.collider.name);
                        return true;
                    }
                }
            }
            return false;
        }

        bool was_touch_ui = false;
        public SelectionFilter allow_click;
        public SelectionFilter allow_drag;

        bool dragging_model = false;
        public bool disable_view_move = false;

        int lst_select = -1;
    }
}
