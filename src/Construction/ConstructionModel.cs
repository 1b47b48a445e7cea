/*
 * Controls one placed object on the hex grid in construction mode. It might be a building or
 * terrain such as forest or mountain. It keeps two cells: the cell where the object is currently
 * shown or dragged, and the last cell where it was confirmed as settled. During a drag,
 * OnDragStart, OnDrag and OnDragEnd move the object cell by cell. ConstructionExclusion.MaySettle
 * then decides whether the new cell is accepted or the object falls back. SetSelect toggles the
 * visual, audio and attack-range feedback, and on deselect it runs the same accept-or-revert
 * check. PlayRebirth swaps the model for a pooled ruin and restores it after a random delay.
 */
using System;
using UnityEngine;
using HoneyComb;

namespace Construction
{
    /// <summary>
    /// Game Object Model 
    /// </summary>
    public class ConstructionModel : MonoBehaviour
    {
        public int InstanceId;
        public bool IsSelected;
        public bool IsTemplated;
        /// <summary>
        /// When true, OnDragEnd does not report moves to ConstructionManager, and the attack-range
        /// methods return early.
        /// </summary>
        bool _readyToConstruct;

        /// <summary>
        /// Object id from which ObjectUtil derives both the editor_object_type and the template id
        /// used throughout this class.
        /// </summary>
        int _objectId;

        /// <summary>
        /// Last confirmed cell; the object reverts to it when a deselect finds the current cell not
        /// settleable. The template model under the object is looked up here.
        /// </summary>
        Vector2i _lstGridXy;

        /// <summary>
        /// Cell the object is currently shown on, updated live while dragging.
        /// </summary>
        Vector2i _curGridXy;

        /// <summary>
        /// Pooled "Select" effect, non-null only between a selecting and a deselecting BottomArrow
        /// call.
        /// </summary>
        GameObject _selectEff;
        public GameObject Model;

        /// <summary>
        /// Holds the model's "building_base" child after InitData moves it under this transform.
        /// </summary>
        Transform _dizuo;
        GameObject _ruins;
        GameObject _recoverBar;

        public bool ReadyToConstruct
        {
            get
            {
                return _readyToConstruct;
            }
            set
            {
                _readyToConstruct = value;
            }
        }

        /// <summary>
        /// ChangeObjectId runs before the field is stored, so its equality check still compares
        /// against the old id.
        /// </summary>
        public int ObjectId
        {
            get { return _objectId; }
            set
            {
                ChangeObjectId(value);
                _objectId = value;
            }
        }

        /// <summary>
        /// Does nothing for an unchanged id; otherwise it builds the new prefab and destroys the
        /// current Model immediately, then parents the new one under this object.
        /// </summary>
        void ChangeObjectId(int value)
        {
            if (_objectId == value) return;
            GameObject m = ConstructionFactory.Instance.InstantiatePrefab(value);
            NGUITools.DestroyImmediate(Model);
            Model = m;
            ConstructionFactory.Instance.BuildInParent(gameObject, Model.gameObject);
        }

        public Vector2i GridXY
        {
            get
            {
                return _curGridXy;
            }
            set { _curGridXy = value; }
        }

        /// <summary>
        /// Stores the ids and model directly without going through ChangeObjectId, so no prefab is
        /// created. Reparenting building_base out of the model means a later DestroyImmediate of
        /// Model does not destroy it along with the model.
        /// </summary>
        public void InitData(int tId, int iId, GameObject m)
        {
            _objectId = tId;
            InstanceId = iId;
            Model = m;
            _dizuo = m.transform.FindChild("building_base");//支撑模型
            if (_dizuo != null)
            {
                _dizuo.transform.parent = transform;
            }
        }

        /// <summary>
        /// Direction is the rounded Y rotation divided by 60 with integer division: 179.6 degrees
        /// rounds to 180 and gives 2. Facade_id is always 0.
        /// </summary>
        public editor_object ToEditorObject()
        {
            return new editor_object
            {
                Instance_id = this.InstanceId,
                Object_id = this._objectId,
                Grid_x = _curGridXy.x,
                Grid_y = _curGridXy.y,
                Facade_id = 0,
                Direction = Mathf.RoundToInt(transform.eulerAngles.y) / 60
            };
        }

        /// <summary>
        /// 显示树木模型左上角剩余砍伐次数
        /// </summary>
        /// <param name="sel"></param>
        void CutTreePanel(bool sel)
        {
            if (transform.FindChild("cut_tree_panel") != null)
            {
                transform.FindChild("cut_tree_panel").GetComponent<CutTreePanel>().gameObject.SetActive(sel);
            }
        }

        /// <summary>
        /// Must assign the last cell before DownTemplateModel, because that method looks up the
        /// template model at the last cell.
        /// </summary>
        public void ConfirmSettled()
        {
            _lstGridXy = _curGridXy;
            DownTemplateModel();
            ConstructionManager.Instance.HideControllArea();
        }

        /// <summary>
        /// Lifts the template model at the last settled cell to local Y 0, but only for a
        /// non-templated building whose template needs a base. DownTemplateModel undoes this at
        /// -0.01.
        /// </summary>
        private void UpTemplateModel()
        {
            if (IsTemplated)
            {
                return;
            }
            ConstructionModel model = ConstructionManager.Instance.GetTemplateModel(_lstGridXy.x, _lstGridXy.y);
            int tid = ObjectUtil.ObjectId2TemplateId(_objectId);
            if (model != null && (ObjectUtil.ObejctId2Type(_objectId) == editor_object_type.BUILDING)
                && BuildingFactory.NeedBaseType(tid) > 0)
            {
                model.Model.transform.SetLocalPositionY(0f);
            }
        }

        private void DownTemplateModel()
        {
            if (IsTemplated) return;
            ConstructionModel model = ConstructionManager.Instance.GetTemplateModel(_lstGridXy.x, _lstGridXy.y);
            int tid = ObjectUtil.ObjectId2TemplateId(_objectId);
            if (model != null && (ObjectUtil.ObejctId2Type(_objectId) == editor_object_type.BUILDING)
                && BuildingFactory.NeedBaseType(tid) > 0)
            {
                model.Model.transform.SetLocalPositionY(-0.01f);
            }
        }

        /// <summary>
        /// 设置模型选中或非选中时的各种属性
        /// </summary>
        /// <param name="selected"></param>
        public void SetSelect(bool selected)
        {
            // BottomArrow runs before SelectArrow so the arrow exists when it is recoloured on
            // selection.
            IsSelected = selected;

            BottomArrow(selected);

            SelectAudio(selected);

            SelectArrow();

            //弹跳
            Bounce(Model, selected, ObjectUtil.ObejctId2Type(ObjectId) == editor_object_type.BUILDING);

            //闪烁
            Blink(Model, selected);

            CutTreePanel(selected);

            UpdateAttackRange(selected);

            // On deselect, DragEffect stops any wobble. A valid cell is committed; otherwise the
            // current cell is reset to the last one and the transform snaps back.
            if (!selected)
            {
                MutexType quota = (MutexType)ConstructionExclusion.MaySettle(ObjectId, _curGridXy, this, null);
                DragEffect(Model, false, ObjectUtil.ObejctId2Type(ObjectId) == editor_object_type.BUILDING);
                if (quota == MutexType.NoMutex)
                {
                    ConfirmSettled();
                    SetPosition(_curGridXy);
                }
                else
                {
                    _curGridXy = _lstGridXy;
                    SetPosition(_lstGridXy);
                }
            }
        }

        /// <summary>
        /// 将目标位的模型换到本位
        /// </summary>
        ConstructionModel ExchangeModel()
        {
            // Finds another building on the current cell and checks both halves of a swap: the
            // other building into this one's last cell and this one into the current cell, each
            // ignoring its partner. It returns the other building only if both checks pass,
            // otherwise null.
            ConstructionModel ret = null;
            ConstructionModel instance = ConstructionSelection.GetInstanceModel(_curGridXy, this,
                (x) => { return ObjectUtil.ObejctId2Type(x.ObjectId) == editor_object_type.BUILDING; });
            if (instance != null)
            {
                MutexType quota = (MutexType)ConstructionExclusion.MaySettle(instance._objectId, _lstGridXy, instance, this);
                MutexType quota1 = (MutexType)ConstructionExclusion.MaySettle(_objectId, _curGridXy, this, instance);
                if (quota == MutexType.NoMutex && quota1 == MutexType.NoMutex)
                {
                    ret = instance;
                }
            }
            return ret;
        }

        /// <summary>
        /// 拖曳开始特效
        /// </summary>
        public void OnDragStart()
        {
            // Starts the floating wobble and lifts the template model left at the last settled
            // cell.
            DragEffect(Model, true);
            UpTemplateModel();
        }

        /// <summary>
        /// 拖曳结束特效
        /// </summary>
        /// <returns></returns>
        public bool OnDragEnd()
        {
            // Snaps to the current cell first. Passing open as "not settleable" keeps the wobble
            // on an invalid cell and stops it on a valid one.
            SetPosition(_curGridXy);

            MutexType quota = (MutexType)ConstructionExclusion.MaySettle(ObjectId, _curGridXy, this, null);
            DragEffect(Model, quota != MutexType.NoMutex);
            if (quota == MutexType.NoMutex)
            {
                AudioManager.Play("building_push", null, 0.0f);
                // This comparison must come before ConfirmSettled, which copies the current cell
                // over the last one and would make them equal.
                if (_lstGridXy != _curGridXy 
                    && !_readyToConstruct)
                {
                    ConstructionManager.Instance.SaveModelChange(this);
                }
                ConfirmSettled();
                return true;
            }
            AudioManager.Play("can_not_placed", null, 0.0f);
            return false;
        }

        /// <summary>
        /// 拖动中
        /// </summary>
        /// <param name="delta"></param>
        public void OnDrag(Vector2 delta)
        {
            // The delta argument is unused; the cell comes from the current touch position.
            Vector3 left_touch = TouchManager.GetTouchPosVec3(UICamera.currentTouch.pos);//获取手指在3维空间中的坐标
            Vector2i to = HexCoordinates.GetHexCoordAt(left_touch).ToVector2i();//将手指在3维空间中的坐标转换为六边形坐标
            // Touches outside the valid hex area leave the current cell unchanged, but the
            // transform and arrow colour are still refreshed.
            if (WorldUtil.IsHexValid(to.ToVector3i()))
            {
                // Sound and control-area refresh fire only when the cell actually changes.
                bool changed = false;
                if (to != _curGridXy)
                {
                    changed = true;
                }
                _curGridXy = to;

                if (changed)
                {
                    AudioManager.Play("building_move", null, 0.0f);
                    ConstructionManager.Instance.ShowAndUpdateControllArea();
                }
            }
            SetPosition(_curGridXy);
            SelectArrow();
        }

        /// <summary>
        /// 交换运动特效
        /// </summary>
        /// <param name="o"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        public static void ExchangeEffect(GameObject o, Vector2i from, Vector2i to)
        {
            // Moves o along a three-point arc whose middle point is lifted 0.5 above the midpoint.
            // From (0,0,0) to (2,0,0), the arc passes through (1,0.5,0).
            Vector3 src = HexCoordinates.HexToWorld(from.ToVector3i()).XZToWorld();
            Vector3 des = HexCoordinates.HexToWorld(to.ToVector3i()).XZToWorld();
            Vector3[] path = { src, Vector3.up * 0.5f + (src + des) / 2f, des };
            o.transform.position = src;
            // iTween dispatches oncomplete by message name on o, so OnExchangeEffectFinished runs
            // on o's ConstructionModel with the target cell.
            iTween.MoveTo(o,
                iTween.Hash("position", des,
                    "time", 0.3f, //time
                    "path", path,//path是一段路径
                    "oncomplete", "OnExchangeEffectFinished", //动画完成后，触发OnExchangeEffectFinished事件 
                    "oncompleteparams",to
                )
            );
        }

        public void OnExchangeEffectFinished(Vector2i to)
        {
            _curGridXy = to;
            ConfirmSettled();
            SetPosition(_curGridXy);
        }

        /// <summary>
        /// 选中模型时触发的声音
        /// </summary>
        /// <param name="selected"></param>
        public void SelectAudio(bool selected)
        {
            // Only selection plays sound. Terrain other than forest or mountain, and other object
            // types, stay silent.
            if (selected)
            {
                editor_object_type type = ObjectUtil.ObejctId2Type(_objectId);
                int template_id = ObjectUtil.ObjectId2TemplateId(_objectId);
                if (type == editor_object_type.BUILDING)
                {
                    if (BuildingConfig.BuildingId2Type(template_id) != (int)building_type.TRAP_BUILDING)//点击建筑时的音效，陷阱除外
                    {
                        AudioManager.Play("choose_building", null, 0.0f);
                    }
                    else
                    {
                        AudioManager.Play("choose_trap", null, 0.0f);//点击陷阱时的音效
                    }
                }
                else if (type == editor_object_type.TERRAIN)
                {
                    if (TerrainUtil.GetTerrainType(template_id) == terrain_type.FOREST)//点击树木时的音效
                    {
                        AudioManager.Play("choose_forest", null, 0.0f);
                    }
                    else if (TerrainUtil.GetTerrainType(template_id) == terrain_type.MOUNTAIN)//点击山脉时的音效
                    {
                        AudioManager.Play("choose_stone", null, 0.0f);
                    }
                }
            }

        }

        /// <summary>
        /// 拖动用的动画
        /// </summary>
        /// <param name="o"></param>
        /// <param name="open"></param>
        /// <param name="building"></param>
        public static void DragEffect(GameObject o, bool open, bool building = true)
        {
            //如果有NGUI查看器部件，则对NGUI查看器下的建筑模型应用Translate
            GameObject covered = o;
            // Tweens the child named by building_gameobject_name when present, otherwise o itself.
            if (o.transform.FindChild(BuildingFactory.building_gameobject_name) != null)
            {
                covered = o.transform.FindChild(BuildingFactory.building_gameobject_name).gameObject;
            }
            if (open)
            {
                // Skips when a tween is already running; restarting would take the already raised
                // position as its new base and climb higher.
                if (covered.GetComponent<TweenPosition>() != null
                    && covered.GetComponent<TweenPosition>().enabled)
                {
                    return;
                }
                // Ping-pongs every 0.5 seconds between the current height and 0.08 above it.
                TweenPosition tween = TweenPosition.Begin(covered, 0.5f, covered.transform.localPosition + Vector3.up * 0.08f);
                tween.style = UITweener.Style.PingPong;
                tween.method = UITweener.Method.EaseInOut;
            }
            else
            {
                // Stopping the tween leaves the model wherever it was, so Y is reset explicitly.
                TweenPosition p = covered.GetComponent<TweenPosition>();
                if (p != null)
                {
                    p.enabled = false;
                }
                //建筑为0.03(即在地面上悬浮) 树木等为0(即没有依托物)
                covered.transform.SetLocalPositionY(building ? 0.03f : 0f);
            }
        }

        /// <summary>
        /// 根据能否放置切换选中箭头的颜色
        /// </summary>
        void SelectArrow()
        {
            // Green or red state follows the same settle check used on drop, evaluated at the
            // current cell.
            if (_selectEff != null)
            {
                MutexType quota = (MutexType)
                    ConstructionExclusion.MaySettle(ObjectId, _curGridXy, this, null);
                SelectArrow arr = _selectEff.GetComponentInChildren<SelectArrow>();
                if (quota == MutexType.NoMutex)
                {
                    arr.ValidColor();
                }
                else
                {
                    arr.InValidColor();
                }
            }
        }


        /// <summary>
        /// 选中时的动画
        /// </summary>
        public static void Bounce(GameObject o, bool open, bool building = true)
        {
            //如果有NGUI查看器部件，则对NGUI查看器下的建筑模型应用Translate
            GameObject covered = o;
            if (o.transform.FindChild(BuildingFactory.building_gameobject_name) != null)
            {
                covered = o.transform.FindChild(BuildingFactory.building_gameobject_name).gameObject;
            }
            TweenPosition tween = covered.GetComponent<TweenPosition>();
            // The base uses o's X and Z but a fixed height of 0.03 for buildings or 0 otherwise,
            // so the hop does not drift with earlier offsets.
            float height = building ? 0.03f : 0f;
            Vector3 basePos = new Vector3(o.transform.localPosition.x, height, o.transform.localPosition.z);
            if (open)
            {
                if (tween != null && tween.enabled)
                {
                    return;
                }
                // A single 0.06-second up-and-down hop to 0.2 above the base.
                tween = TweenPosition.Begin(covered.gameObject, 0.06f, basePos + Vector3.up * 0.2f);
                tween.style = UITweener.Style.PingPongOnce;
            }
            else
            {
                // Deselect only stops the tween; SetSelect then calls DragEffect, which resets the
                // height.
                if (tween != null && tween.enabled)
                {
                    tween.enabled = false;
                }
            }
        }
        /// <summary>
        /// Toggles the _Select shader flag on every skinned renderer under the model. Opening also
        /// sets the highlight colour and a pulse speed of 6.
        /// </summary>
        public static void Blink(GameObject model, bool open)
        {
            SoldierModelUIControl.Select(model, open);
            foreach (SkinnedMeshRenderer skin in model.GetComponentsInChildren<SkinnedMeshRenderer>())
            {
               skin.material.SetInt("_Select", open?1:0);
               if (open)
               {
                   skin.material.SetColor("_SelectColor", new Color(0.512f, 0.512f, 0.512f, 1f));
                   skin.material.SetFloat("_Speed", 6f);

               }
            }
        }

        void BottomArrow(bool selected)
        {
            // Spawns the pooled effect once per selection and skips when it already exists.
            // Terrain gets the arrow without its texture.
            if (selected && _selectEff == null)
            {
                _selectEff = Scene.GetPool().Spawn("Select", transform).gameObject;
                _selectEff.transform.localPosition = Vector3.up *0.01f;
                _selectEff.transform.localScale = Vector3.one;
                SelectArrow arrow = _selectEff.AddMissingComponent<SelectArrow>();
                if (ObjectUtil.ObejctId2Type(ObjectId) == editor_object_type.TERRAIN)
                {
                    arrow.HideTexture();
                }
                else
                {
                    arrow.ShowTexture();
                }
                return;
            }
            // Returns the effect to the pool and clears the field so the next selection spawns a
            // fresh one.
            if (!selected && _selectEff != null)
            {
                Scene.GetPool().Despawn(_selectEff.transform, Scene.GetPool().transform);
                _selectEff = null;
            }
        }


        /// <summary>
        /// 初始化建筑位置
        /// </summary>
        /// <param name="xy"></param>
        public void InitPosition(Vector2i xy)
        {
            // Both cells are set equal before ConfirmSettled, so the template model at this cell
            // is lowered and nothing reads as a move.
            _curGridXy = xy;
            _lstGridXy = xy;
            ConfirmSettled();
            Vector3 pos = HexCoordinates.HexToWorld(xy.ToVector3i()).XZToWorld();
            //设置建筑在x与z轴的坐标
            transform.SetPositionX(pos.x);
            transform.SetPositionZ(pos.z);
            //设置建筑在y轴的坐标，因为我们的建筑Hex坐标此时的值为0
            transform.SetLocalPositionY(0f);
        }

        /// <summary>
        /// 拖动建筑时设置建筑位置 
        /// </summary>
        public void SetPosition(Vector2i xy)
        {
            // Only X and Z change; Y is left to the drag and bounce tweens on the child.
            Vector3 pos = HexCoordinates.HexToWorld(xy.ToVector3i()).XZToWorld();
            transform.SetPositionX(pos.x);
            transform.SetPositionZ(pos.z);
            SetAttackRangePos(xy.ToVector3i());
        }

        /// <summary>
        /// Applies only to buildings not marked ready to construct that have a fight id above
        /// BUILDING_FIGHT_ID and a positive attack or guard range.
        /// </summary>
        void SetAttackRangePos(Vector3i pos)
        {
            if (ReadyToConstruct) return;
            if (ObjectUtil.ObejctId2Type(ObjectId) != editor_object_type.BUILDING) return;

            int tid = ObjectUtil.ObjectId2TemplateId(ObjectId);
            int fid = BuildingConfig.GetFightID(tid);
            if (fid <= FightTempUtil.BUILDING_FIGHT_ID) return;
            if (FightTempUtil.GetMaxAttackRange(fid) > 0 || FightTempUtil.GetGuardRange(fid) > 0)
            {
                WorldAttackUtil.SetLinePosition(pos);
            }
        }

        void UpdateAttackRange(bool selected)
        {
            if (ReadyToConstruct) return;
            if (ObjectUtil.ObejctId2Type(ObjectId) != editor_object_type.BUILDING) return;

            int tid = ObjectUtil.ObjectId2TemplateId(ObjectId);
            int fid = BuildingConfig.GetFightID(tid);
            if (fid <= FightTempUtil.BUILDING_FIGHT_ID) return;
            if (FightTempUtil.GetMaxAttackRange(fid) > 0 || FightTempUtil.GetGuardRange(fid) > 0)
            {
                if (selected)
                {
                    // When the maximum attack range is 0, the guard range is used instead. For
                    // example, a min of 2, max of 0 and guard of 3 shows the ring from 1 to 3.
                    int minR = FightTempUtil.GetMinAttackRange(fid) - 1;
                    int maxR = FightTempUtil.GetMaxAttackRange(fid);
                    //有些类型建筑（箭塔）攻击距离很短，表现范围要用守卫距离
                    if (maxR == 0 && FightTempUtil.GetGuardRange(fid) > 0) maxR = FightTempUtil.GetGuardRange(fid);
                    Vector3i pos = GridXY.ToVector3i();
                    WorldAttackUtil.ShowBuildAttack(pos, minR, maxR);
                    SetAttackRangePos(pos);
                }
                else
                {
                    WorldAttackUtil.HideRegion();
                }
            }
        }

        /// <summary>
        /// 建筑显示废墟后重生，有战斗属性时显示恢复进度条
        /// </summary>
        /// <param name="activeTime"></param>
        /// <param name="recoverTime"></param>
        public void PlayRebirth(float activeTime, float recoverTime)
        {
            // The ruin is spawned once and reused while it exists. Its Y rotation is 60 times an
            // integer from 1 to 5, since Random.Range with ints excludes the upper bound.
            if (ObjectUtil.ObejctId2Type(ObjectId) != editor_object_type.BUILDING) return;
            if (null == _ruins)
            {
                _ruins = Scene.GetPool().Spawn("feixu", transform).gameObject;
                _ruins.transform.localPosition = Vector3.zero;
                _ruins.transform.SetEulerAnglesY(60 * UnityEngine.Random.Range(1, 6));
                
            }
            if (Model != null) Model.SetActive(false);
            _ruins.SetActive(true);
            // Rebirth is scheduled after a random delay between 0.5 seconds and activeTime.
            this.InvokeEx(Rebirth, UnityEngine.Random.Range(0.5f, activeTime));
            if (ZentafenUnitTemUtil.IsHasFightAttributeArmyUnit(ObjectId) && recoverTime > 0)
            {
                // The recovery bar is shown only for fight-capable units with a positive recovery
                // time. Its width tween lasts recoverTime and then calls Recover.
                _recoverBar = Scene.GetPool().Spawn("RecoverBar", transform).gameObject;
                _recoverBar.transform.localPosition = Vector3.zero;
                TweenWidth tw = _recoverBar.GetComponentInChildren<TweenWidth>();
                tw.duration = recoverTime;
                tw.SetOnFinished(Recover);
            }
        }

        /// <summary>
        /// Clearing _ruins makes the next PlayRebirth spawn a new ruin, since this one went back to
        /// the pool.
        /// </summary>
        void Rebirth()
        {
            if (Model != null) Model.SetActive(true);
            Scene.GetPool().Despawn(_ruins.transform, Scene.GetPool().transform);
            _ruins = null;
        }

        void Recover()
        {
            Scene.GetPool().Despawn(_recoverBar.transform, Scene.GetPool().transform);
        }

    }


}
