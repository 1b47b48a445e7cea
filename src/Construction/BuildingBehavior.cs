/*
 * Drives the scene object of one building slot. On Start it creates a sub-building from the
 * assigned BuildingData and initializes it, and on every LateUpdate it keeps the upgrade tip in
 * step with the current state. BuildingData holds this component in its behavior field and calls
 * the IBuildingBehavior methods here, which play sounds and spawn a finish effect. A pooled
 * BuildingHolder child exists only while a construction or upgrade is running. The data property
 * must be set before Start, and upgrade_tip before the first LateUpdate, because both are
 * dereferenced without null checks.
 */
using UnityEngine;
using Construction;

/// <summary>
/// 用于管理 建筑栖位上和建筑相关的物件
/// </summary>
namespace Construction
{
    public class BuildingBehavior : MonoBehaviour , IBuildingBehavior
    {
        /// <summary>
        /// Set through the data property. Start, OnDestroy and UpdateUpgradeTip read it without a
        /// null check.
        /// </summary>
        private BuildingData _data;
        private bool upgrade_avaliable = false;
        private SubBuilding sub_building = null;
        public Transform building_holder = null;

        private Renderer[] self_renderer;
        private void Start()
        {
            // The id is passed both as an int and as a string. A null return means there is no
            // sub-building, and the later operations then skip it.
            sub_building = SubBuildingManager.Instance.CreateSubBuilding(_data.building_id, _data.building_id.ToString(), this);
            if (sub_building != null)
            {
                sub_building.Init();
            }
        }
        private void OnDestroy()
        {
            // Clears the back-reference, so the data stops routing construct and upgrade calls to
            // a destroyed component.
            _data.behavior = null;
            _data = null;
        }

        private void LateUpdate()
        {
            UpdateUpgradeTip();
        }

        /// <summary>
        /// 该方法会在每一帧调用，引起部分效果的不稳定 不建议使用
        /// </summary> 
        private void OnDrawGizmosSelected()
        {
            self_renderer = this.GetComponentsInChildren<Renderer>();
            if (self_renderer != null)
            {
                // The bounds start as a zero-size box at the pivot, so the drawn cube always
                // contains the object's position even when no renderer does.
                Bounds bounds = new Bounds(transform.position, Vector3.zero);
                for (int i = 0; i < self_renderer.Length; i++)
                {
                    // Particle renderers are skipped so that emitted particles do not enlarge the
                    // box.
                    if (self_renderer[i].GetComponent<ParticleSystem>() != null) continue;
                    bounds.Encapsulate(self_renderer[i].bounds);
                }
                Gizmos.DrawWireCube(bounds.center, bounds.size);
                // Marks the front edge at ground level: the box centre is dropped to y = 0 and
                // moved forward by half the box depth. For example, centre z 2 and size z 4 put
                // the sphere at z 4.
                Gizmos.DrawSphere((new Vector3(bounds.center.x, 0, bounds.center.z) + bounds.size.z / 2 * Vector3.forward), 0.03f);
            }
        }
        public void SetSelect(bool selected)
        {
            this.selected = selected;
            AdjustPanelDepth(selected);
        }

        /// <summary>
        /// 刷新升级标志 
        /// </summary>
        public void UpdateUpgradeTip()
        {
            // When the city hides upgrade hints, the tip is forced off and availability is not
            // queried.
            if (NewMajorCity.Instance.HideUpgrade)
            {
                upgrade_tip.SetActive(false);
                return;
            }

            // 检测是否可以升级 
            upgrade_avaliable = BuildingManager.Instance.UpgradeAvaliable(_data.building_id);
            // SetActive is called only when the state changes, not on every frame.
            if (upgrade_tip.activeSelf != upgrade_avaliable)
            {
                upgrade_tip.SetActive(upgrade_avaliable);
            }
        }
        
        private void BounceBuilding()
        {
            if (selected)
            {
                // Scales up to 105% over 0.15 s and, with PingPongOnce, back down again. The from
                // value is set to the current scale, so the bounce ends where it started.
                TweenScale tween = TweenScale.Begin(this.gameObject, 0.15f, this.gameObject.transform.localScale * 1.05f);
                tween.style = UITweener.Style.PingPongOnce;
                tween.from = tween.value = gameObject.transform.localScale;
            }
        }

        private void AdjustPanelDepth(bool selected)
        {
        }

        #region interface
        public GameObject upgrade_tip { get; set; }
        public ProgressPanel progressPanel { get; set; }
        public bool selected { get; private set; }
        public GameObject gameObject { get { return base.gameObject; } }
        public BuildingData data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
            }
        }
        public void Init()
        {
            // Brings the holder in line with the data: it is present while constructing or
            // upgrading and removed otherwise. The method can be called again after the state
            // changes.
            if (data.IsOperating())
            {
                SpawnHolder();
            }
            else
            {
                DespawnHolder();
            }
        }

        #endregion
        public void BeginUpgrade()
        {
            if (sub_building != null)
            {
                sub_building.BeginOperate();
            }

            AudioManager.Play("start_lev");
            SpawnHolder();
        }
        public void EndUpgrade()
        {
            // The finish effect spawns 0.2 units above the building's pivot.
            Scene.GetPool().Spawn("upgrade_finished", this.transform.position + Vector3.up * 0.2f, Quaternion.identity);

            if (sub_building!=null)
            {
                sub_building.EndOperate();
            }

            AudioManager.Play("complete_lev");
            DespawnHolder();
            // BuildingData advances building_id before calling this method, so the refreshed title
            // shows the new level. The refresh happens only when this building is the selected
            // one.
            if (selected)
            {
                NewMajorCity.Instance.UpdateTitlePanel();
            }
        }
        public void Cancel()
        {
            DespawnHolder();
        }
        public void BeginConstruct()
        {
            if (sub_building!=null)
            {
                // Construction re-runs Init on the sub-building, whereas the upgrade path calls
                // BeginOperate.
                sub_building.Init();
            }
            AudioManager.Play("start_lev");
            SpawnHolder();
        }
        public void EndConstruct()
        {
            Scene.GetPool().Spawn("upgrade_finished", this.transform.position + Vector3.up * 0.2f, Quaternion.identity);

            if (sub_building != null)
            {
                sub_building.EndOperate();
            }
            AudioManager.Play("complete_lev");
            DespawnHolder();
        }
        private void SpawnHolder()
        {
            // Only one holder is kept at a time, so repeated spawns while one exists do nothing.
            if (null == building_holder)
            {
                // The holder is parented to this building and placed at its position.
                building_holder = Scene.GetPool().Spawn("BuildingHolder", this.transform.position, Quaternion.identity, this.transform);
            }
        }
        private void DespawnHolder()
        {
            if (building_holder != null)
            {
                // The holder goes back to the pool and is parented under the pool's own transform.
                Scene.GetPool().Despawn(building_holder, Scene.GetPool().transform);
            }
            // The field is cleared even when it was already null, so the next SpawnHolder creates
            // a fresh holder.
            building_holder = null;
        }
    }
}
