/*
 * Animates a building's floating sub-object as a small state machine and can hand the main camera
 * over to it for a fly-through. SetStatus starts an iTween move whose completion message calls
 * SetStatus again with the next phase. Lifting rises to hover height and then starts Travelling.
 * Travelling keeps picking new random points. Landing first flies above the building, then
 * descends and ends in Stand. FixedUpdate places the shadow, holds the object on the building
 * while standing, and records its position in the shared saved_pos that Init reads.
 * BeginCameraTravel stores the camera state that CancelCameraTravel restores, so the two calls are
 * meant to be made in that order.
 */
using HoneyComb;
using UnityEngine;

namespace Construction
{
    public class ReqiqiuSubBuilding : SubBuilding
    {
        /// <summary>
        /// Flight phases; each value has a case in SetStatus, and SetStatus stores it in s.
        /// </summary>
        public enum Status
        {
            Lifting,
            Landing,
            Travelling,
            Stand,
        }

        /// <summary>
        /// Current flight destination, set by the Landing and Travelling cases and drawn by the
        /// selection gizmo.
        /// </summary>
        public Vector3 target_pos;
        /// <summary>
        /// Resting offset from the building's position; KeepStand, Init and the final landing tween
        /// add it, and the shadow height uses its y.
        /// </summary>
        public Vector3 land_local_pos = Vector3.up * 0.24f;
        /// <summary>
        /// The setter rebuilds the offset as purely vertical, so any x or z part is dropped:
        /// setting 0.5 gives (0, 0.5, 0).
        /// </summary>
        public float land_heigh
        {
            get { return land_local_pos.y; }
            set { land_local_pos = Vector3.up * value; }
        }
        /// <summary>
        /// World-space y used for the lift, for the approach above the building and for every
        /// random travel point.
        /// </summary>
        public readonly float hover_height = 2.0f;
        Transform shadow;

        /// <summary>
        /// Current phase; KeepStand acts only in Stand, and SetShadowPos chooses the shadow layer
        /// from it.
        /// </summary>
        public Status s = Status.Stand;
        /// <summary>
        /// Passed to iTween as "speed" rather than as a time, so longer trips take proportionally
        /// longer.
        /// </summary>
        public float speed = 0.2f;
        public bool camera_travel = false;
        private float turn_speed = 10.0f;
        private ConstructionModel castle;
        /// <summary>
        /// Static, so all instances share it and it outlives this object; FixedUpdate writes it and
        /// Init reads it, with Vector3.zero meaning nothing saved.
        /// </summary>
        public static Vector3 saved_pos = Vector3.zero; //进入超市之前的位置

        /// <summary>
        /// Camera target pose and field of view captured by BeginCameraTravel and written back by
        /// CancelCameraTravel.
        /// </summary>
        Vector3 lst_camera_pos;
        Vector3 lst_camera_euler;
        float lst_fov;
        Camera gui_camera;
        ReqiqiuMenu _menu;
        
        /// <summary>
        /// If several cameras are on the GUI layer, the last one in Camera.allCameras is kept; with
        /// none, gui_camera stays null.
        /// </summary>
        void Start()
        {
            castle = ConstructionManager.Instance.FindCastle();
            foreach (Camera cam in Camera.allCameras)
            {
                if (cam.gameObject.layer == LayerMask.NameToLayer("GUI"))
                {
                    gui_camera = cam;
                }
            }

            shadow = FindShadow();

        }

        /// <summary>
        /// Runs after the frame's updates and tweens, so the camera target sits at this object's
        /// final position for the frame and faces the castle.
        /// </summary>
        public void LateUpdate()
        {
            if (camera_travel)
            {
                ViewController.Instance.target.position = transform.position;
                ViewController.Instance.target.LookAt(castle.transform);
            }
        }
        /// <summary>
        /// Toggles up to three named children of the NGUI root, skipping any that do not exist.
        /// </summary>
        public void SetUI(bool show)
        {
            
            Transform root = NGUITools.GetUIRoot().transform;
            if (root.Find("ToWorld"))
                root.Find("ToWorld").gameObject.SetActive(show);
            if (root.Find("Menu"))
                root.Find("Menu").gameObject.SetActive(show);
            if (root.Find("Todo"))
                root.Find("Todo").gameObject.SetActive(show);
        }

        private static SelectionFilter bdl;
        /// <summary>
        /// Instantiates the menu prefab under the UI root on first use and returns the same
        /// component on later calls.
        /// </summary>
        public ReqiqiuMenu GetMenu()
        {
            if (_menu == null)
            {
                GameObject obj = NGUITools.AddChild(NGUITools.GetUIRoot().gameObject, Resources.Load<GameObject>(PathConst.ResMajorCity+"ReqiqiuMenu"));
                _menu = obj.GetComponent<ReqiqiuMenu>();
            }
            return _menu;
        }

        [ContextMenu("Begin")]
        public void BeginCameraTravel()
        {
            // ViewController is disabled so it cannot move the target that LateUpdate now drives.
            camera_travel = true;
            ViewController.Instance.enabled = false;

            gui_camera.enabled = false;
            // Saved before field of view and input are changed, so Cancel can restore them.
            lst_camera_euler = ViewController.Instance.target.localEulerAngles;
            lst_camera_pos = ViewController.Instance.target.position;
            lst_fov = ViewController.Instance.referCamera.fieldOfView;

            ViewController.Instance.referCamera.fieldOfView = 65;
            NewMajorCity.Instance.SelectedModel = null;
            // A filter that rejects every click, blocking city input during the fly-through.
            NewMajorCity.Instance.TouchHandler().allow_click = (x)=>{return false;};
            SetUI(false);
            GetMenu().gameObject.SetActive(true);
 
        }

        [ContextMenu("Cancel")]
        public void CancelCameraTravel()
        {
            // Restores the values that BeginCameraTravel stored; without a prior Begin, those
            // fields still hold their default zero values.
            camera_travel = false;
            gui_camera.enabled = true;

            ViewController.Instance.enabled = true;
            ViewController.Instance.target.localEulerAngles = lst_camera_euler;
            ViewController.Instance.target.position = lst_camera_pos;
            ViewController.Instance.referCamera.fieldOfView = lst_fov;
            // Puts back the handler's own AllowClick method as the click filter in place of the
            // reject-all lambda.
            NewMajorCity.Instance.TouchHandler().allow_click = NewMajorCity.Instance.TouchHandler().AllowClick;
            SetUI(true);
            GetMenu().gameObject.SetActive(false);

        }

        /// <summary>
        /// Returns the first direct child of sub_object whose name contains "yinying", or null if
        /// there is none or no sub_object.
        /// </summary>
        private Transform FindShadow()
        {
            if (null == sub_object) return null;
            for (int i = 0; i < sub_object.transform.childCount; i++)
            {
                if (sub_object.transform.GetChild(i).name.Contains("yinying"))
                {
                    return sub_object.transform.GetChild(i);
                }
            }
            return null;
        }
        private void SetShadowPos()
        {
            // Repeats the lookup when the reference is null; Unity's == also treats a destroyed
            // object as null, so the shadow is found again after EndOperate rebuilds sub_object.
            if (null == shadow) shadow = FindShadow();
            if (null == shadow) return;

            // The world y stays just above the landing height while the object flies, so the
            // shadow stays near the ground.
            shadow.SetPositionY(land_local_pos.y + 0.01f);
            // Outside Travelling the shadow uses the Default layer, and during Travelling it moves
            // to the GUI layer.
            if(s != Status.Travelling)
            {
                shadow.gameObject.layer = LayerMask.NameToLayer("Default");
            }
            else
            {
                shadow.gameObject.layer = LayerMask.NameToLayer("GUI");
            }
        }

        void OnClick()
        {
            Debug.Log("ClickReqiqiu");
        }
        /// <summary>
        /// Order per physics step: place the shadow, snap to the building if standing, then record
        /// the final position for saved_pos.
        /// </summary>
        void FixedUpdate()
        {
            SetShadowPos();
            KeepStand();
            saved_pos = self.position;
        }

        public void OnDrawGizmosSelected()
        {
            // The line follows the object's forward axis with a length equal to the distance to
            // target_pos, so it reaches the sphere only when the object faces the target.
            Gizmos.DrawLine(self.position, self.position + self.forward * Vector3.Distance(self.position, target_pos));
            Gizmos.DrawWireSphere(target_pos, 0.2f);


        }

        /// <summary>
        /// Re-parents and snaps every physics step while standing, so the object follows the
        /// building if the building moves.
        /// </summary>
        public void KeepStand()
        {
            if (s== Status.Stand)
            {
                self.parent = behavior.gameObject.transform.parent;
                self.position = behavior.gameObject.transform.position + land_local_pos;
            }
            
        }

        /// <summary>
        /// Each moving case names this method as the iTween oncomplete handler, so finishing one
        /// tween chooses the next phase.
        /// </summary>
        public void SetStatus(Status new_s)
        {
            switch (new_s)
            {
                case Status.Lifting:
                    s = new_s;
                    // An exact float check: if y already equals hover_height, no tween runs and
                    // the object goes straight to Travelling.
                    if (self.position.y != hover_height)
                        iTween.MoveTo(base.gameObject, iTween.Hash(
                            "y", hover_height,
                            "speed", speed,
                            "oncomplete", "SetStatus",
                            "oncompleteparams", Status.Travelling,
                            "easetype", iTween.EaseType.linear));
                    else
                    {
                        SetStatus(Status.Travelling);
                    }
                    break;
                case Status.Landing:
                    s = new_s;
                    // Point directly above the building at hover height.
                    target_pos = new Vector3(behavior.gameObject.transform.position.x,
                        hover_height,
                        behavior.gameObject.transform.position.z);
                    // Landing takes two passes. While x or z differ, the object flies to the point
                    // above the building and calls Landing again. Once x and z match, the else
                    // branch descends to the rest offset and then sets Stand.
                    if (target_pos.x != self.position.x || target_pos.z != self.position.z)
                    {
                        iTween.MoveTo(base.gameObject, iTween.Hash(
                            "position", target_pos,
                            "speed", speed,
                            "oncomplete", "SetStatus",
                            "oncompleteparams", Status.Landing,
                            "easetype", iTween.EaseType.linear));
                    }
                    else
                    {
                        iTween.MoveTo(base.gameObject, iTween.Hash(
                            "position", behavior.gameObject.transform.position + land_local_pos,
                            "speed", speed,
                            "oncomplete", "SetStatus",
                            "oncompleteparams", Status.Stand,
                            "easetype", iTween.EaseType.linear));
                    }
                    break;
                case Status.Travelling:
                    s = new_s;
                    // A random point within 7 units of the world origin on the xz plane, lifted to
                    // hover height.
                    Vector2 val = UnityEngine.Random.insideUnitCircle * 7;
                    target_pos = new Vector3(val.x,
                        hover_height,
                        val.y);
                    // Turns to face the target over one second while the move tween runs.
                    iTween.LookTo(base.gameObject, target_pos, 1.0f);
                    // Completion calls Travelling again, which picks a new point, so wandering
                    // continues until another status is set.
                    iTween.MoveTo(base.gameObject, iTween.Hash(
                        "position", target_pos,
                        "speed", speed,
                        "oncomplete", "SetStatus",
                        "oncompleteparams", Status.Travelling,
                        "easetype", iTween.EaseType.linear));
                    break;
                case Status.Stand:
                    s = new_s;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Same effect as the base SetParentBehavior.
        /// </summary>
        public void SetBehavior(IBuildingBehavior b)
        {
            behavior = b;
        }

        [ContextMenu("SetLanding")]
        public override void BeginOperate()
        {
            SetStatus(Status.Landing);
        }

        [ContextMenu("SetLifting")]
        public override void EndOperate()
        {
            // Replaces the model with a fresh one built from the building id. It is parented with
            // zero local offset and rotation before lifting starts.
            GameObject.Destroy(sub_object);
            sub_object = SubBuildingManager.Creator.CreateSubObject(behavior.data.building_id, behavior.data.building_id.ToString());
            sub_object.transform.parent = self.transform;
            sub_object.transform.localPosition = Vector3.zero;
            sub_object.transform.localRotation = Quaternion.identity;
            SetStatus(Status.Lifting);
        }

        /// <summary>
        /// Places the object on the building first. If the building is not operating, it moves to
        /// the saved position and lifts off. Because zero marks "unset", a saved position exactly
        /// at the origin is ignored.
        /// </summary>
        public override void Init()
        {
            self.parent = behavior.gameObject.transform.parent;
            self.position = behavior.gameObject.transform.position + land_local_pos;

            if (behavior.data.IsOperating())
            {
                SetStatus(Status.Stand);
            }
            else
            {
                if (saved_pos != Vector3.zero)
                    self.position = saved_pos;
                SetStatus(Status.Lifting);
            }
        }

    }
}
