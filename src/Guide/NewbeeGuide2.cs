/*
 * Tutorial step handlers that point a guide arrow at a player building, or at a child object of
 * one, and end their step when a game condition is met. Each step reads its target from the guide
 * record's Param1, which GuideManager supplies and which is parsed as an integer building id. The
 * click-to-select steps limit city touch input to that one building while they run. When they
 * finish, they put back the touch handler's own AllowClick and AllowDragModel predicates and turn
 * view movement back on. The other steps poll in OnUpdate and finish once BuildingManager reports
 * that construction has stopped, or once the player's own selection lands on the target.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Construction;
using I2.Loc;

namespace Guide
{
    //3D新手引导
    
    /// <summary>
    /// 点击选中某建筑
    /// </summary>
    public class SelectModel2102 : Guide3DHandler
    {
        /// <summary>
        /// The building's scene object, set in OnBegin. FindGameObject parents the arrow under it,
        /// so OnBegin must run before FindGameObject.
        /// </summary>
        private GameObject target;
        /// <summary>
        /// Building id parsed from Param1. It is -1 until OnBegin runs.
        /// </summary>
        private int instance_id = -1;

        public SelectModel2102(uint guide_id)
            : base(guide_id)
        { }

        public override void OnBegin()
        {
            base.OnBegin();

            Guide guide = GuideManager.Instance.GetGuide(GuideID);
            // Int32.Parse throws FormatException on a non-numeric Param1, so a bad guide record
            // fails here, before any touch state is changed.
            instance_id = System.Int32.Parse(guide.Param1);

            ConstructionModel model = ConstructionManager.Instance.GetPlayerModel(instance_id);
            // A missing building aborts the step with an exception. The touch restrictions below
            // are applied only after the target has been found.
            if (null == model)
            {
                throw new ArgumentException("新手引导找不到建筑" + guide.Param1);
            }
            target = model.gameObject;

            // Passes the building's world position to ViewController.FeaturePoint before view
            // movement is disabled a few lines below.
            ViewController.Instance.FeaturePoint(model.transform.position, 6, 0.4f);
            // While the step runs, only the target building accepts clicks and no model can be
            // dragged. FinishGuide swaps these predicates back to the handler's defaults.
            NewMajorCity.Instance.TouchHandler().allow_click = x =>
            {
                return x.InstanceId == instance_id;
            };
            NewMajorCity.Instance.TouchHandler().allow_drag = x =>
            {
                return false;
            };
            NewMajorCity.Instance.TouchHandler().disable_view_move = true;
        }

        public override GameObject FindGameObject()
        {
            // The arrow prefab is parented to the building and placed 0.7 units above its pivot in
            // local space, so it moves with the building.
            var target = GameObject.Instantiate(prefabArrowFollow) as GameObject;
            target.transform.parent = this.target.transform;
            target.transform.localPosition = Vector3.zero + Vector3.up * 0.7f;
            target.name = "guide_tip";

            return target;
        }

        protected override void CreateArrow()
        {
            Guide guide = GuideManager.Instance.GetGuide(GuideID);
            // GetComponentInChildren returns the first GuideArrowFollow3D under this handler's
            // object. That arrow is aimed using the guide record's Dir.
            GuideArrowFollow3D arrow = this.gameObject.GetComponentInChildren<GuideArrowFollow3D>();
            arrow.ArrowDenote(this.gameObject.name, guide.Dir);
            // Removes the first BoxCollider found under this handler's object. Unity carries out
            // Destroy at the end of the current frame.
            UnityEngine.GameObject.Destroy(this.gameObject.GetComponentInChildren<BoxCollider>());
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // Polled every frame, so the step also ends without a click as soon as the building
            // stops constructing.
            if (!BuildingManager.Instance.Get(instance_id).Constructing())
            {
                FinishGuide();
            }
        }

        public override void OnGameObjectClick(GameObject go)
        { }

        public override bool OnClick(GameObject go)
        {
            // Converts the current NGUI touch position to a screen vector. It then picks a model
            // there, with the filter letting only the target building match.
            Vector2 vec = TouchManager.GetTouchPosVec2(UICamera.currentTouch.pos);

            ConstructionModel hit_model = ConstructionSelection.GetModel(vec, x =>
            {
                return x.InstanceId == instance_id;
            });

            // A miss keeps the step open and shows a localized hint. The method returns true
            // whether or not the target was hit.
            if (null != hit_model && hit_model.InstanceId == instance_id)
            {
                FinishGuide();
            }
            else
            {
                TipShow.MsgTipInfo(ScriptLocalization.Get("NewbieGuide_ClickIndicateArea"));
            }
            return true;
        }

        public override void FinishGuide()
        {
            // The arrow is removed and the base cleanup runs first. Then the selection is forced
            // onto the target, so it ends up selected even if the click itself did not select it.
            DestroyArrow();
            base.FinishGuide();
            if (NewMajorCity.Instance.SelectedModel == null || NewMajorCity.Instance.SelectedModel.InstanceId != instance_id)
            {
                NewMajorCity.Instance.SelectedModel = ConstructionManager.Instance.GetPlayerModel(instance_id);
            }
            // Restores the touch handler's own click and drag predicates and re-enables view
            // movement, undoing what OnBegin set.
            NewMajorCity.Instance.TouchHandler().allow_click = NewMajorCity.Instance.TouchHandler().AllowClick;
            NewMajorCity.Instance.TouchHandler().allow_drag = NewMajorCity.Instance.TouchHandler().AllowDragModel;
            NewMajorCity.Instance.TouchHandler().disable_view_move = false;
        }
    }

    /// <summary>
    /// 提速建造中
    /// </summary>
    public class SpeedConstruct2103 : ConstructGuide2
    {
        public SpeedConstruct2103(uint id) : base(id)
        { }

        public override void OnUpdate()
        {
            base.OnUpdate();

            //在建造状况 会一直推送
            if (BuildingManager.Instance.Contain(hole_id))
            {
                // hole_id comes from ConstructGuide2. Contain is checked first so that Get only
                // runs for a building BuildingManager holds. The step ends on the first frame in
                // which construction is no longer in progress.
                if (!BuildingManager.Instance.Get(hole_id).Constructing())
                {
                    FinishGuide();
                }
            }
        }
    }

    //提示2101【提示创建建造】：点击“提速”按钮
    //具体实现：使用2d做
    public class SpeedupConfirm : Guide2DHandler
    {
        /// <summary>
        /// Building id parsed from Param1 in OnBegin. It is -1 until then.
        /// </summary>
        private int hole_id = -1;
        public SpeedupConfirm(uint guide_id)
            : base(guide_id)
        { }


        public override void OnBegin()
        {
            base.OnBegin();
            Guide guide = GuideManager.Instance.GetGuide(GuideID);
            hole_id = System.Int32.Parse(guide.Param1);
        }


        public override void OnUpdate()
        {
            base.OnUpdate();

            //在建造状况 会一直推送
            if (BuildingManager.Instance.Contain(hole_id))
            {
                if (!BuildingManager.Instance.Get(hole_id).Constructing())
                {
                    // When construction ends, a SpendDiamondsWindow that is still open is hidden.
                    // FindObjectOfType returns a single active instance, or null when there is
                    // none.
                    SpendDiamondsWindow window = GameObject.FindObjectOfType<SpendDiamondsWindow>();
                    if (window != null)
                    {
                        window.HideWindow();
                    }
                    // The arrow is destroyed before the step finishes, in the same frame that the
                    // window is hidden.
                    DestroyArrow();
                    FinishGuide();
                }
            }
        }
    }

    /// <summary>
    /// 完成播放提示之后，提示2402，点击达官贵人房子
    /// </summary>
    public class HintSelectModel : Guide3DHandler
    {
        private ConstructionModel model;
        /// <summary>
        /// Filled in by FindGameObject, not by OnBegin. OnUpdate compares the current selection
        /// against it, so the step can only complete after FindGameObject has run.
        /// </summary>
        private int instance_id = -1;

        public HintSelectModel(uint guide_id) : base(guide_id) { }

        public override void OnBegin()
        {
            base.OnBegin();
        }


        public override GameObject FindGameObject()
        {
            var target = GameObject.Instantiate(prefabArrowFollow) as GameObject;

            Guide guide = GuideManager.Instance.GetGuide(GuideID);
            // Param1 is parsed here and stored in the field that OnUpdate reads. The arrow is then
            // parented 0.7 units above that building's pivot.
            instance_id = Int32.Parse(guide.Param1);
            ConstructionModel model = ConstructionManager.Instance.GetPlayerModel(instance_id);
            target.transform.parent = model.transform;
            target.transform.localPosition = Vector3.zero + Vector3.up * 0.7f;
            target.name = "guide_tip";

            return target;
        }

        protected override void CreateArrow()
        {
            Guide guide = GuideManager.Instance.GetGuide(GuideID);
            GuideArrowFollow3D arrow = this.gameObject.GetComponentInChildren<GuideArrowFollow3D>();
            arrow.ArrowDenote(this.gameObject.name, guide.Dir);
            UnityEngine.GameObject.Destroy(this.gameObject.GetComponentInChildren<BoxCollider>());

        }


        public override void OnUpdate()
        {
            base.OnUpdate();
            // Finishes once the player's own selection is the target building. The null checks let
            // this run before the city exists or before anything is selected.
            if (NewMajorCity.Instance != null && NewMajorCity.Instance.SelectedModel != null && NewMajorCity.Instance.SelectedModel.InstanceId == instance_id)
            {
                FinishGuide();
            }
        }

        public override bool OnClick(GameObject go)
        {
            // Returns false and, unlike SelectModel, neither picks models nor restricts touch
            // input. Selection is left to the normal city handling.
            return false;
        }

        public override void FinishGuide()
        {
            DestroyArrow();
            base.FinishGuide();
        }

    }

    /// <summary>
    /// 点击选中某建筑
    /// </summary>
    public class SelectModel : Guide3DHandler
    {
        private GameObject target;
        private int instance_id = -1;

        public SelectModel(uint guide_id)
            : base(guide_id)
        { }

        public override void OnBegin()
        {
            base.OnBegin();

            Guide guide = GuideManager.Instance.GetGuide(GuideID);
            instance_id = int.Parse(guide.Param1);

            ConstructionModel model = ConstructionManager.Instance.GetPlayerModel(instance_id);
            if (null == model)
            {
                throw new ArgumentException("新手引导找不到建筑" + guide.Param1);
            }
            target = model.gameObject;

            ViewController.Instance.FeaturePoint(model.transform.position, 6, 0.4f);
            NewMajorCity.Instance.TouchHandler().allow_click = x =>
            {
                return x.InstanceId == instance_id;
            };
            NewMajorCity.Instance.TouchHandler().allow_drag = x =>
            {
                return false;
            };
            NewMajorCity.Instance.TouchHandler().disable_view_move = true;
        }

        public override GameObject FindGameObject()
        {
            var target = GameObject.Instantiate(prefabArrowFollow) as GameObject;
            target.transform.parent = this.target.transform;
            target.transform.localPosition = Vector3.zero + Vector3.up * 0.7f;
            target.name = "guide_tip";

            return target;
        }

        protected override void CreateArrow()
        {
            Guide guide = GuideManager.Instance.GetGuide(GuideID);
            GuideArrowFollow3D arrow = this.gameObject.GetComponentInChildren<GuideArrowFollow3D>();
            arrow.ArrowDenote(this.gameObject.name, guide.Dir);
            UnityEngine.GameObject.Destroy(this.gameObject.GetComponentInChildren<BoxCollider>());
        }

        /// <summary>
        /// Nothing in this class finishes the step from OnUpdate. Here the step ends through
        /// OnClick.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        public override void OnGameObjectClick(GameObject go)
        { }

        public override bool OnClick(GameObject go)
        {
            Vector2 vec = TouchManager.GetTouchPosVec2(UICamera.currentTouch.pos);

            ConstructionModel hit_model = ConstructionSelection.GetModel(vec, x =>
            {
                return x.InstanceId == instance_id;
            });

            if (null != hit_model && hit_model.InstanceId == instance_id)
            {
                FinishGuide();
            }
            else
            {
                TipShow.MsgTipInfo(ScriptLocalization.Get("NewbieGuide_ClickIndicateArea"));
            }
            return true;
        }

        public override void FinishGuide()
        {
            // Re-picks the model under the current touch, using the same filter. If the selection
            // differs from that hit, which includes when nothing was hit, the target is selected
            // by id. In this class the selection happens before DestroyArrow and base.FinishGuide,
            // which is the reverse of SelectModel2102.
            Vector2 vec = TouchManager.GetTouchPosVec2(UICamera.currentTouch.pos);

            ConstructionModel hit_model = ConstructionSelection.GetModel(vec, x =>
            {
                return x.InstanceId == instance_id;
            });

            if (NewMajorCity.Instance.SelectedModel != hit_model)
            {
                NewMajorCity.Instance.SelectedModel = ConstructionManager.Instance.GetPlayerModel(instance_id);
            }
            DestroyArrow();
            base.FinishGuide();
            // Restores the touch handler's own click and drag predicates and re-enables view
            // movement.
            NewMajorCity.Instance.TouchHandler().allow_click = NewMajorCity.Instance.TouchHandler().AllowClick;
            NewMajorCity.Instance.TouchHandler().allow_drag = NewMajorCity.Instance.TouchHandler().AllowDragModel;
            NewMajorCity.Instance.TouchHandler().disable_view_move = false;
        }
    }

    /// <summary>
    /// Points the arrow at a child object of a player building. The building is chosen by Param1
    /// and the child is found by guide.Name.
    /// </summary>
    public class OpenBuildingPanel : Guide23DHandler
    {
        public OpenBuildingPanel(uint guide_id) : base(guide_id)
        { }

        public override void OnBegin()
        {
            base.OnBegin();
            // Blocks model dragging and view movement, but leaves click filtering as it was.
            // FinishGuide undoes only these two settings.
            NewMajorCity.Instance.TouchHandler().allow_drag = x => { return false; };
            NewMajorCity.Instance.TouchHandler().disable_view_move = true;
        }

        public override void FinishGuide()
        {
            base.FinishGuide();
            NewMajorCity.Instance.TouchHandler().allow_drag = NewMajorCity.Instance.TouchHandler().AllowDragModel;
            NewMajorCity.Instance.TouchHandler().disable_view_move = false;
        }

        public override GameObject FindGameObject()
        {
            Guide guide = GuideManager.Instance.GetGuide(GuideID);
            ConstructionModel target_model = ConstructionManager.Instance.GetPlayerModel(System.Int32.Parse(guide.Param1));
            if (null == target_model)
            {
                LogDebug.LogError("新手引导找不到该建筑" + guide.Param1);
            }

            List<Transform> target = new List<Transform>();
            // Finder walks the building's transform hierarchy and collects the transforms that
            // match guide.Name. The first match is used as the target.
            Finder.Find(target_model.transform, out target, new GameObjectFinderByIteration(new FinderForIterationByName(guide.Name)));
            if (target.Count <= 0)
            {
                LogDebug.LogError("新手引导找不到该建筑" + guide.Param1 + "子物件: " + guide.Name);
            }

            return target[0].gameObject;
        }

        protected override void CreateArrow()
        {
            // base.CreateArrow runs first so that Arrow exists. The lookup is then repeated, and
            // the arrow is moved to the first match's world position.
            base.CreateArrow();
            Guide guide = GuideManager.Instance.GetGuide(GuideID);
            ConstructionModel target_model = ConstructionManager.Instance.GetPlayerModel(System.Int32.Parse(guide.Param1));
            if (null == target_model)
            {
                LogDebug.LogError("新手引导找不到该建筑" + guide.Param1);
            }

            List<Transform> target = new List<Transform>();
            Finder.Find(target_model.transform, out target, new GameObjectFinderByIteration(new FinderForIterationByName(guide.Name)));
            if (target.Count <= 0)
            {
                LogDebug.LogError("新手引导找不到该建筑" + guide.Param1 + "子物件: " + guide.Name);
            }
            Arrow.transform.position = target[0].position;
        }
    }

}
