/*
 * Runs the tutorial guide steps for the world map, battle setup, city construction, building
 * upgrades and the to-do window. Each class subclasses a guide handler base and overrides some of
 * OnBegin, OnUpdate, OnClick, FindGameObject, CreateArrow and FinishGuide. Most of them read their
 * targets from the step's Guide record, through Param1, Param2 and Name. Steps either wait on a
 * timer, poll game state each update, or react to a click before they call FinishGuide. The
 * select-fog handlers and GuideWorldOpenFog share the static FogPassed flag, so an open-fog step
 * can be skipped when its fog is already gone.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Guide
{
    /// <summary>
    /// Gui of "Back to world".
    /// </summary>
    public class GuideViewBackToWorld : Guide2DHandler
    {
        /// <summary>
        /// Time.time after which the arrow may be created; OnBegin sets it to the begin time plus
        /// Param2 seconds, e.g. begin at 10.0 with Param2 "1.5" gives 11.5.
        /// </summary>
        private float createArrowTime;

        /// <summary>
        /// Set by CreateArrow so that OnUpdate builds the arrow at most once after the delay has
        /// passed.
        /// </summary>
        protected bool createArrow;

        public GuideViewBackToWorld(GuideEnum ID): base((uint)ID)
        {
		}

        public override void OnBegin()
        {
            base.OnBegin();
            Guide guide = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            // float.Parse throws if Param2 is null, empty or not a number, so this step's Param2
            // must hold a delay in seconds.
            createArrowTime = Time.time + float.Parse(guide.Param2);
        }

        public override void OnUpdate()
        {
            // base.OnUpdate is not called here; while no target is held and the arrow has not been
            // destroyed, the target is searched for on every update.
            if (gameObject == null && !bDestroyArrow)
            {
                gameObject = FindGameObject();
            }
            // The arrow is created only when a target exists, no arrow has been made yet, the
            // arrow was not destroyed and the delay from OnBegin has passed.
            if (gameObject != null && !createArrow && !bDestroyArrow && createArrowTime < Time.time)
            {
                CreateArrow();
            }
        }

        protected override void CreateArrow()
        {
            base.CreateArrow();
            createArrow = true;
        }
    }

    public class WorldHomeUnderAttack : GuideHandler
    {
        /// <summary>
        /// Time.time at which this step ends on its own; set in OnBegin from Param1 seconds.
        /// </summary>
        private float expectTime;

        public WorldHomeUnderAttack(uint guideID) : base(guideID)
        {
        }

        public override void OnBegin()
        {
            base.OnBegin();
            // Param1 is the wait in seconds, e.g. begin at 5.0 with Param1 "2" finishes on the
            // first update after 7.0.
            expectTime = Time.time + float.Parse(guide.Param1);
        }

        public override void OnUpdate()
        {
            // bFinish keeps FinishGuide from being called again on later updates once the step has
            // ended.
            if (expectTime < Time.time && !bFinish)
            {
                FinishGuide();
            }
        }
    }

    public class WorldZhenchabing: GuideHandler
    {
        public WorldZhenchabing(uint guideID) : base(guideID)
        {
        }

        public override void OnBegin()
        {
            base.OnBegin();
            // Param1 and Param2 are map ids; GetPlanetID turns them into the local planet ids used
            // for focusing the camera and for the scout's route.
            GameObject prefab = Resources.Load("Prefab/WorldPlanet/planet_zhenchabing") as GameObject;
            int src = int.Parse(guide.Param1);
            int dst = int.Parse(guide.Param2);
            int localID = World_Map_Template.GetPlanetID(src);
            int targetId = World_Map_Template.GetPlanetID(dst);
            TouchesHandler.SceneInstance.FocusIsland(localID, 0.5f, null);
            GameObject scout = (GameObject)GameObject.Instantiate(prefab);
            PlanetZhenchabing scoutBehavior = scout.GetComponent<PlanetZhenchabing>();
            scoutBehavior.Init(localID, targetId);
            // The step completes only when the scout component invokes this callback; OnBegin
            // itself does not finish it.
            scoutBehavior.finish = () =>
            {
                FinishGuide();
            };
        }
    }

    public class SelectZhenchabingEnterBattle : Guide3DHandler
    {
        protected GameObject objectIsland;
        protected BoxCollider colliderIsland;

        public SelectZhenchabingEnterBattle(GuideEnum ID): base((uint)ID)
		{
		}

        protected override void CreateArrow()
        {
            base.CreateArrow();
            // gameObject is the arrow returned by FindGameObject, which this class instantiates
            // fresh, so base.CreateArrow must have run with it before it is repositioned.
            GameObject objectArrow = gameObject;

            // 根据mapID设置箭头方位
            Guide g = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            int srcId = int.Parse(g.Param1);
            int localID = World_Map_Template.GetPlanetID(srcId);
            TouchesHandler.SceneInstance.FocusIsland(localID, 0.5f, null);
            Vector3 position = WorldPlanetUtil.Instance().getIndexPosition(localID);
            // Pushes the point 0.65 units further out along its direction from the origin, e.g.
            // (0,3,4) with length 5 becomes (0,0.6,0.8)*5.65 = (0,3.39,4.52).
            position = position.normalized * (position.magnitude + 0.65f);
            SetArrowPos(position);
            // Orients the arrow so its up axis points radially outward through the island
            // position.
            objectArrow.transform.up = position.normalized;
        }

        public override GameObject FindGameObject()
        {
            // Rather than finding a scene object, a new arrow follower is instantiated and named
            // after the step; CreateArrow then places it over the source planet.
            GameObject objectArrow = (GameObject)GameObject.Instantiate(prefabArrowFollow);
            objectArrow.name = guide.Name;
            return objectArrow;
        }

        public override bool OnClick(GameObject go)
        {
            base.OnClick(go);
            int srcID = int.Parse(guide.Param1);
            int dstID = int.Parse(guide.Param2);
            // Param1 and Param2 are the source and target ids passed to the battle arguments; the
            // battle scene is started directly on the guided click.
            BattleSceneHandler.SetArgs(new NewbiewBSHanderArgs(srcID, dstID).GetArgs(), LevelExUtil.GetArgs2(dstID));
            BattleSceneHandler.Run();
            return true;
        }
    }

    public class PlanetIslandComeOut : GuideHandler
    {
        /// <summary>
        /// Guards against starting the tween more than once; OnBegin clears it.
        /// </summary>
        private bool running;
        public PlanetIslandComeOut(uint guideID): base(guideID)
        {
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            // Polls every update until the island with id Param1 exists in the world, then starts
            // the animation a single time.
            if (running == false)
            {
                int id = int.Parse(guide.Param1);
                GameObject island = WorldPlanetUtil.Instance().GetIslandByID(id);
                if (island != null)
                {
                    // Set before the tween starts so that later updates skip this block while the
                    // animation plays.
                    running = true;
                    int localid = World_Map_Template.GetPlanetID(id);
                    TouchesHandler.SceneInstance.FocusIsland(localid, 0.5f, null);
                    // Scales the island toward 0.8 over 0.4 seconds; PingPongOnce plays it there
                    // and back once, and the finish callback ends the step.
                    TweenScale tweenS = TweenScale.Begin(island, 0.4f, Vector3.one * 0.8f);
                    tweenS.style = UITweener.Style.PingPongOnce;
                    tweenS.SetOnFinished(() =>
                    {
                        FinishGuide();
                    });
                }
            }
        }

        public override void OnBegin()
        {
            base.OnBegin();
            running = false;   // a task begun again (Reuse) looks for the island again
        }
    }

    public class BattleEmPositionSelect : Guide3DHandler
    {
        private EmBattle emBattle;
        private List<EmBattleArmy> armys;
        /// <summary>
        /// Index of the spawn the current arrow points at; it is also the count of guided clicks
        /// handled so far.
        /// </summary>
        private int selectIndex;
        private HoneyComb.Vector3i selectSpawn = HoneyComb.Vector3i.zero;
        /// <summary>
        /// Hex positions built in OnBegin from Param1; FindGameObject reads them by selectIndex.
        /// </summary>
        private List<HoneyComb.Vector3i> spawns = new List<HoneyComb.Vector3i>();

        public BattleEmPositionSelect(GuideEnum ID): base((uint)ID)
		{
		}

        public override void OnBegin()
        {
            base.OnBegin();
            // armys comes from the first EmBattle found in the scene, and its count decides how
            // many clicks end the step.
            armys = GameObject.FindObjectOfType<EmBattle>().armys;
            selectIndex = 0;
            Guide g = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            // Param1 is a comma-separated list of hex node ids, e.g. "12,15" gives two spawn
            // positions in that order; int.Parse throws on empty items or spaces that are not
            // allowed.
            string[] spawnStrs = g.Param1.Split(',');
            for (int i = 0, size = spawnStrs.Length; i < size; ++i)
            {
                int temp = int.Parse(spawnStrs[i]);
                PlaneHexMap.HexNode node = WorldUtil.GetHexNode(temp);
                spawns.Add(node.position);
            }
        }

        protected override void CreateArrow()
        {
            base.CreateArrow();
        }

        public override GameObject FindGameObject()
        {
            // Needs selectIndex < spawns.Count, otherwise indexing the list throws.
            selectSpawn = spawns[selectIndex];
            GameObject objectArrow = (GameObject)GameObject.Instantiate(prefabArrowFollow);
            // The arrow is placed at the world position of the chosen hex rather than at a scene
            // object.
            objectArrow.transform.position = HoneyComb.HexCoordinates.HexToWorld3D(selectSpawn);
            objectArrow.name = guide.Name;
            return objectArrow;
        }

        public override bool OnClick(GameObject go)
        {
            LogDebug.Log("selectIndex:" + selectIndex);
            // With no current arrow the click is accepted but changes nothing, so selectIndex does
            // not advance.
            if (gameObject == null)
            {
                return true;
            }
            DestroyArrow();
            // Clearing the target and the destroyed flag lets a new arrow be found for the next
            // spawn index.
            gameObject = null;
            bDestroyArrow = false;
            // The touch goes to the spawn the arrow was showing, before selectIndex moves on.
            IBSTouch.Handler().Touch(HoneyComb.HexCoordinates.HexToWorld3D(selectSpawn));
            selectIndex++;
            // Completion is counted against the armies, not the spawn list, e.g. with 3 armies the
            // third click finishes the step.
            if (selectIndex >= armys.Count)
            {
                FinishGuide(); 
            }
            return true;
        }
    }

    public class SelectWorldEnemy : Guide3DHandler
    {
        protected GameObject objectIsland;
        /// <summary>
        /// Set by FindGameObject and read by CreateArrow, so FindGameObject must run first for the
        /// arrow to be placed over the target.
        /// </summary>
        Vector3 pos = Vector3.zero;

        public SelectWorldEnemy(GuideEnum ID): base((uint)ID)
		{
        }

        protected override void CreateArrow()
        {
            base.CreateArrow();
            GameObject objectArrow = gameObject;
            // 根据mapID设置箭头方位
            pos = pos.normalized * (pos.magnitude + 0.65f);
            SetArrowPos(pos);
            objectArrow.transform.up = pos.normalized;
        }

        public override GameObject FindGameObject()
        {
            int HomeID = WorldPlanetUtil.Instance().mHomeID;
            List<int> neighbors = WorldPlanetUtil.Instance().getNeighbors(HomeID);

            Guide g = Singleton<GuideManager>.Instance.GetGuide(GuideID);

            // Param2 is used as a local island id as it stands, without the GetPlanetID conversion
            // the other world steps apply.
            int localID = int.Parse(g.Param2);
            
            TouchesHandler.SceneInstance.FocusIsland(localID, 0.5f, null);
            pos = WorldPlanetUtil.Instance().getIndexPosition(localID);

            GameObject objectArrow = (GameObject)GameObject.Instantiate(prefabArrowFollow);
            objectArrow.name = g.Name;
            objectArrow.transform.position = pos;
            objectArrow.transform.up = pos.normalized;
            objectArrow.name = g.Name;

            // An EmptyIsland instance is placed at the target so the guided click has a NavIsland
            // with IslandID Param2 to forward to.
            GameObject prefab = Resources.Load("Prefab/WorldPlanet/EmptyIsland") as GameObject;
            objectIsland = (GameObject)GameObject.Instantiate(prefab);
            objectIsland.transform.position = pos;
            objectIsland.transform.up = pos.normalized;
            objectIsland.name = "EmptyIsland";
            objectIsland.GetComponentInChildren<NavIsland>().IslandID = int.Parse(g.Param2);
            return objectArrow;
        }

        public override bool OnClick(GameObject go)
        {
            base.OnClick(go);
            // The click is handed to the placed island's NavIsland after the base click handling.
            objectIsland.GetComponentInChildren<NavIsland>().OnGuideClickIsland();
            return true;
        }
    }

    public class GuideWorldOpenChest : Guide3DHandler
    {
        protected GameObject objectIsland;
        protected BoxCollider colliderIsland;

        public GuideWorldOpenChest(GuideEnum ID) : base((uint)ID)
        {
        }

        protected override void CreateArrow()
        {
            base.CreateArrow();
            GameObject objectArrow = gameObject;

            // 根据mapID设置箭头方位
            Guide g = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            // Param1 here goes through GetPlanetID only for the camera focus and arrow position;
            // FindGameObject uses Param1 directly as the island id.
            int mapID = int.Parse(g.Param1);
            int localID = World_Map_Template.GetPlanetID(mapID);
            TouchesHandler.SceneInstance.FocusIsland(localID, 0.5f, null);
            Vector3 position = WorldPlanetUtil.Instance().getIndexPosition(localID);
            position = position.normalized * (position.magnitude + 0.65f);
            SetArrowPos(position);
            objectArrow.transform.up = position.normalized;
        }

        public override GameObject FindGameObject()
        {
            Guide g = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            int localID = int.Parse(g.Param1);
            objectIsland = WorldPlanetUtil.Instance().GetIslandByID(localID);
            if (objectIsland == null)
            {
                // A task begun again once its chest is taken (a return, a lost battle) has no chest until the world loaded after its refresh: the step passes.
                FinishGuide();
                return null;
            }
            colliderIsland = objectIsland.GetComponentInChildren<BoxCollider>();
            // The chest's collider is disabled while the arrow is shown and re-enabled on the
            // guided click before the click is forwarded.
            colliderIsland.enabled = false;
            GameObject objectArrow = (GameObject)Object.Instantiate(prefabArrowFollow);
            objectArrow.name = g.Name;
            return objectArrow;
        }

        public override bool OnClick(GameObject go)
        {
            // Unlike the other world steps, base.OnClick is not called; the arrow is destroyed and
            // the chest's WorldChestOpen is clicked directly.
            DestroyArrow();
            colliderIsland.enabled = true;
            objectIsland.GetComponentInChildren<WorldChestOpen>().OnClick();
            beginDelayFinishGuide = true;
            // The step ends 3 seconds after the click, e.g. a click at 20.0 finishes on the first
            // update after 23.0.
            expectFinishGuideTime = Time.time + 3;
            return true;
        }

        /// <summary>
        /// Delay state for the chest step: whether a finish is pending and the Time.time after
        /// which OnUpdate calls FinishGuide.
        /// </summary>
        private bool beginDelayFinishGuide;
        private float expectFinishGuideTime;
        public override void OnUpdate()
        {
            base.OnUpdate();
            if(beginDelayFinishGuide && expectFinishGuideTime < Time.time)
            {
                // Cleared before FinishGuide so the finish runs only once.
                beginDelayFinishGuide = false;
                FinishGuide();
            }
        }
    }

    public class GuideForceAttack : Guide2DHandler
    {
        public GuideForceAttack(GuideEnum ID) : base((uint)ID)
        {
        }

        public override bool OnClick(GameObject go)
        {
            // 强制将不能撤退的战斗设置为战斗不能撤退
            PlaneHexMap.BattleData bat_data = PlaneHexMap.WorldBattle.GetInstance().battleData;
            // Sets battleCanNotRetreat on the current world battle data before the normal click
            // handling continues.
            bat_data.battleCanNotRetreat = true;
            return base.OnClick(go);
        }
    }

    public class GuideWorldSelectFog : Guide3DHandler
    {
        protected GameObject objectFogTip;
        protected BoxCollider colliderIsland;
        /// <summary>
        /// Shared between handlers: the select-fog handlers set it when their fog tip is missing,
        /// and GuideWorldOpenFog.OnUpdate reads and clears it and then finishes its own step.
        /// </summary>
        internal static bool FogPassed;

        public GuideWorldSelectFog(GuideEnum ID) : base((uint)ID)
        {
        }

        protected override void CreateArrow()
        {
            base.CreateArrow();
            GameObject objectArrow = gameObject;

            Guide g = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            // Param1 is the center index of the fog region to point at.
            int centerIndex = int.Parse(g.Param1);
            objectFogTip = WorldPlanetUtil.Instance().GetFogTipObject(centerIndex);
            // A task begun again once its fog is open (a return, a lost battle) has no tip to point at: the step and its Open pass.
            if (objectFogTip == null) { GuideWorldSelectFog.FogPassed = true; base.OnClick(null); return; }
            SetArrowPos(objectFogTip.transform.position);
            objectArrow.transform.up = objectFogTip.transform.position.normalized;
            colliderIsland = objectFogTip.GetComponent<BoxCollider>();
            // The tip's collider stays disabled until the guided click, so only the guide can open
            // it.
            colliderIsland.enabled = false;
            int belongId = WorldPlanetUtil.Instance().getBelongIndex(objectFogTip.transform.position);
            // The camera focuses on the island that the tip's position belongs to.
            TouchesHandler.SceneInstance.FocusIsland(belongId, 0.5f, null);
        }

        public override void OnBegin()
        {
            base.OnBegin();
        }

        public override bool OnClick(GameObject go)
        {
            base.OnClick(go);
            colliderIsland.enabled = true;
            // SendMessage calls OnClick on the tip's components; DontRequireReceiver avoids an
            // error when none has that method.
            objectFogTip.SendMessage("OnClick",SendMessageOptions.DontRequireReceiver);
            return true;
        }
    }

    public class GuideTriggerWorldSelectFog : GuideWorldSelectFog
    {
        public GuideTriggerWorldSelectFog(GuideEnum ID) : base(ID)
        {
        }

        public override void OnBegin()
        {
            base.OnBegin();
            // After the base begin, UnHook is called, and OnGameObjectClick then filters clicks
            // itself by name.
            GuideManager.UnHook();
        }

        public override void OnGameObjectClick(GameObject go)
        {
            // Only a click on an object whose name equals guide.Name counts; other clicks are
            // ignored.
            if (go.name.Equals(guide.Name))
            {
                OnClick(go);
            }
        }
    }

    public class GuideWorldOpenFog : Guide23DHandler
    {
        public GuideWorldOpenFog(GuideEnum ID) : base((uint)ID)
        {
        }

        public override void OnUpdate()
        {
            // Consumes the flag left by a select-fog step whose tip was missing, so this step ends
            // at once without running the base update.
            if (GuideWorldSelectFog.FogPassed) { GuideWorldSelectFog.FogPassed = false; FinishGuide(); return; }
            base.OnUpdate();
            if (gameObjectParent == null)
            {
                // Until the dialog exists, the parent is looked up on every update from
                // WorldPlanetUtil.OperDlg.
                gameObjectParent = WorldPlanetUtil.OperDlg;
            }
        }
    }

    public class GuideWorldAotuSelectFog : Guide3DHandler
    {
        protected GameObject objectFogTip;
        protected BoxCollider colliderIsland;

        public GuideWorldAotuSelectFog(GuideEnum ID) : base((uint)ID)
        {
        }

        protected override void CreateArrow()
        {
            base.CreateArrow();
            GameObject objectArrow = gameObject;

            // The fog index comes from GetCanOpenFog instead of Param1, so the step points at
            // whatever fog is available then.
            int centerIndex = WorldPlanetUtil.Instance().GetCanOpenFog();
            objectFogTip = WorldPlanetUtil.Instance().GetFogTipObject(centerIndex);
            // A task begun again once its fog is open (a return, a lost battle) has no tip to point at: the step and its Open pass.
            if (objectFogTip == null) { GuideWorldSelectFog.FogPassed = true; base.OnClick(null); return; }
            SetArrowPos(objectFogTip.transform.position);
            objectArrow.transform.up = objectFogTip.transform.position.normalized;
            colliderIsland = objectFogTip.GetComponent<BoxCollider>();
            colliderIsland.enabled = false;
            int belongId = WorldPlanetUtil.Instance().getBelongIndex(objectFogTip.transform.position);
            TouchesHandler.SceneInstance.FocusIsland(belongId, 0.5f, null);
        }

        public override void OnBegin()
        {
            base.OnBegin();
        }

        public override bool OnClick(GameObject go)
        {
            base.OnClick(go);
            colliderIsland.enabled = true;
            objectFogTip.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            return true;
        }
    }

    /// <summary>
    /// 1张引导
    /// </summary>
    public class ConstructGuide1 : Guide2DHandler
    {
        /// <summary>
        /// The steps run in this order; OnUpdate advances them by polling, OnGameObjectClick sets
        /// finish, and CheckFinish can jump straight to finish.
        /// </summary>
        private enum GuideStep
        {
            open_list,
            select_tab,
            click_building,

            finish,
        }

        private GuideStep step;
        private facility_type facility;
        /// <summary>
        /// Building type that belongs to hole_id; the list item with this type is the target of the
        /// click_building step.
        /// </summary>
        private int type;

        /// <summary>
        /// Stays -1 until OnBegin parses Param1.
        /// </summary>
        private int hole_id = -1;

        public ConstructGuide1(uint guide_id) : base(guide_id)
        {
        }
        
        public override void OnBegin()
        {
            Guide g = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            hole_id = int.Parse(g.Param1);
            type = Construction.BuildingConfig.TypeInHole(hole_id);
            // The facility tab to select is read from the building type's config entry.
            facility = (facility_type)GameConfigs.Config.Instance.Get<GameConfigs.BuildingType>(type).facilities_type;

            step = GuideStep.open_list;
            // step is set before base.OnBegin, so the first target lookup is for open_list;
            // CheckFinish then skips to finish if the hole already has a building.
            base.OnBegin();
            CheckFinish();
        }

        public override void OnUpdate()
        {
            CheckFinish();

            // 检查建造面板已打开
            if(step == GuideStep.open_list)
            {
                if (Construction.BuildingList.Instance.isShow)
                {
                    // Clearing the target and the destroyed flag makes the arrow be looked up
                    // again for the next step.
                    gameObject = null;
                    base.DestroyArrow();
                    bDestroyArrow = false;

                    step = GuideStep.select_tab;
                }
            }

            // 检查合适的标签已选中
            if (step == GuideStep.select_tab)
            {
                // The tab counts as selected once the list shows the facility type taken from
                // config.
                if (Construction.BuildingList.Instance.curListType == facility)
                {
                    gameObject = null;
                    base.DestroyArrow();
                    bDestroyArrow = false;

                    step = GuideStep.click_building;
                }
            }

            // In the finish step the list is hidden and, when Param2 is set, the step waits until
            // one of two grid or building conditions holds; otherwise it ends at once.
            if(step == GuideStep.finish)
            {
                Construction.BuildingList.Instance.HidePanel(true);

                Guide g = Singleton<GuideManager>.Instance.GetGuide(GuideID);

                if(!string.IsNullOrEmpty(g.Param2))
                {
                    string[] strs = g.Param2.Split(',');
                    // Param2 is "x,y", e.g. "3,4" gives grid (3,4); fewer than two parts throws.
                    HoneyComb.Vector2i grid = new HoneyComb.Vector2i(int.Parse(strs[0]), int.Parse(strs[1]));

                    if (Construction.NewMajorCity.Instance.ConstructingMode && 
                        Construction.NewMajorCity.Instance.SelectedModel.GridXY != grid)
                    {
                        // In constructing mode a model that is not on the grid from Param2 is
                        // moved there, and the step ends.
                        Construction.NewMajorCity.Instance.SelectedModel.InitPosition(grid);
                        base.DestroyArrow();
                        // base.FinishGuide is called because this class's own FinishGuide override
                        // does nothing.
                        base.FinishGuide();
                    }
                    else if (Construction.BuildingManager.Instance.Get(hole_id) != null &&
                        !Construction.BuildingManager.Instance.Get(hole_id).Constructing())
                    {
                        base.DestroyArrow();
                        base.FinishGuide();
                    }
                }
                else
                {
                    base.DestroyArrow();
                    base.FinishGuide();
                }
            }

            // The base update runs last, after the step has been advanced, so a target cleared
            // above can be looked up for the new step.
            base.OnUpdate();
        }

        /// <summary>
        /// Always returns false; the step advances by polling in OnUpdate, not by this return
        /// value.
        /// </summary>
        public override bool OnClick(GameObject go)
        {
            // will hook in GameObjectClick

            return false;
        }

        public override void OnGameObjectClick(GameObject go)
        {
            // Only click_building changes state here; the other steps forward the click to
            // OnClick, which returns false.
            switch(step)
            {
                case GuideStep.open_list:
                    if (go.GetComponent<Construction.OpenBuildingList>() != null) OnClick(go);
                    break;
                case GuideStep.select_tab:
                    if (go.GetComponent<Construction.MajorTabBtn>() != null && go.GetComponent<Construction.MajorTabBtn>().facilities_type == facility) OnClick(go);
                    break;
                case GuideStep.click_building:
                    if (go.GetComponent<Construction.BuildingItem>() != null && go.GetComponent<Construction.BuildingItem>().building_type == type)
                    {
                        step = GuideStep.finish;
                    }
                    break;
                case GuideStep.finish:
                    break;
            }
        }

        // side effect
        public void CheckFinish()
        {
            // Called from OnBegin and at the start of every update, so once the hole holds a
            // building the flow always goes to finish.
            if (Construction.BuildingManager.Instance.Contain(hole_id))
            {
                step = GuideStep.finish;
            }
        }

        public override GameObject FindGameObject()
        {
            switch(step)
            {
                case GuideStep.open_list:
                    {
                        Guide g = Singleton<GuideManager>.Instance.GetGuide(GuideID);

                        // Dir is written on the shared Guide record, so the arrow direction
                        // changes with each step.
                        g.Dir = ArrowDir.Left;

                        // Throws if no OpenBuildingList is in the scene.
                        var obj = GameObject.FindObjectOfType<Construction.OpenBuildingList>().gameObject;

                        // HookName is set to the target's name on each step.
                        GuideManager.HookName = obj.name;

                        return obj;
                    }
                case GuideStep.select_tab:
                    {
                        Guide g = Singleton<GuideManager>.Instance.GetGuide(GuideID);

                        g.Dir = ArrowDir.Down;

                        Construction.MajorTabBtn[] arr_btns = Construction.BuildingList.Instance.GetComponentsInChildren<Construction.MajorTabBtn>();

                        foreach (var x in arr_btns)
                        {
                            if (x.facilities_type == facility)
                            {
                                GuideManager.HookName = x.name;

                                return x.gameObject;
                            }
                        }

                        return null;
                    }
                case GuideStep.click_building:
                    {
                        Guide g = Singleton<GuideManager>.Instance.GetGuide(GuideID);

                        g.Dir = ArrowDir.Left;

                        Construction.BuildingItem[] arr_items = Construction.BuildingList.Instance.GetComponentsInChildren<Construction.BuildingItem>();

                        foreach (var x in arr_items)
                        {
                            if (x.building_type == type)
                            {
                                GuideManager.HookName = x.name;

                                return x.gameObject;
                            }
                        }

                        return null;
                    }
                default:
                    return null;
            }
        }

        /// <summary>
        /// Empty, so any call through FinishGuide does nothing; this class ends only through the
        /// direct base.FinishGuide calls in OnUpdate.
        /// </summary>
        public override void FinishGuide()
        {
            // will hook in CheckFinish
        }
    }

    /// <summary>
    /// 3张引导
    /// </summary>
    public class ConstructGuide2 : OpenBuildingPanel
    {         
        public int hole_id = -1;

        public ConstructGuide2(uint guide_id) : base(guide_id)
        {
        }
        
        public override void OnBegin()
        {
            base.OnBegin();

            Guide g = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            hole_id = int.Parse(g.Param1);

            // The camera focuses on the hole's model only if the player has one there.
            Construction.ConstructionModel model = Construction.ConstructionManager.Instance.GetPlayerModel(hole_id);
            if (model != null)
            {
                ViewController.Instance.FocusPoint(model.transform.position, 0.3f, null);
            }

            // constrict guide can not be dragged
            Construction.NewMajorCity.Instance.TouchHandler().allow_drag = (Construction.ConstructionModel x) => { return false; };
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }
        
        /// <summary>
        /// Restores dragging with AllowDragModel, undoing the block set in OnBegin, after the base
        /// finish.
        /// </summary>
        public override void FinishGuide()
        {
            base.DestroyArrow();
            base.FinishGuide();

            // constrict guide can not be dragged
            Construction.NewMajorCity.Instance.TouchHandler().allow_drag = Construction.NewMajorCity.Instance.TouchHandler().AllowDragModel;
        }
    }

    /// <summary>
    /// 5张引导
    /// </summary>
    public class ConstructGuide2WaitComplete : OpenBuildingPanel
    {
        private int hole_id = -1;

        public ConstructGuide2WaitComplete(uint guide_id) : base(guide_id)
        {
        }

        public override void OnBegin()
        {
            base.OnBegin();

            Guide g = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            hole_id = int.Parse(g.Param1);

            Construction.ConstructionModel model = Construction.ConstructionManager.Instance.GetPlayerModel(hole_id);
            if (model != null)
            {
                ViewController.Instance.FocusPoint(model.transform.position, 0.3f, null);
            }

            // constrict guide can not be dragged
            Construction.NewMajorCity.Instance.TouchHandler().allow_drag = (Construction.ConstructionModel x) => { return false; };
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            // wait construct complete
            if (Construction.BuildingManager.Instance.Contain(hole_id) &&
                !Construction.BuildingManager.Instance.Get(hole_id).Constructing())
            {
                base.DestroyArrow();
                base.FinishGuide();
            }
        }

        /// <summary>
        /// This override restores dragging without calling base.FinishGuide.
        /// </summary>
        public override void FinishGuide()
        {
            // constrict guide can not be dragged
            Construction.NewMajorCity.Instance.TouchHandler().allow_drag = Construction.NewMajorCity.Instance.TouchHandler().AllowDragModel;
        }
    }

    public class BuildingContructGuide2 : Guide2DHandler
    {
        private int hole_id = -1;

        public BuildingContructGuide2(uint guide_id) : base(guide_id)
        {
        }

        public override void OnBegin()
        {
            base.OnBegin();

            // A step named SupportTab is redirected at begin: the target becomes the object named
            // Param1, hole_id comes from Param2, and Hook registers the new name.
            if (this.guide.Name == "SupportTab")
            {
                base.DestroyArrow();
                this.guide.Dir = ArrowDir.Left;
                this.guide.Name = this.guide.Param1;
                this.hole_id = int.Parse(this.guide.Param2);
                GuideManager.Hook(this.guide.Name);
                this.gameObject = null;
                this.bDestroyArrow = false;
            }
        }
        
        public override bool OnClick(GameObject go)
        {
            Guide g = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            // The first click, while Name is not yet Param1, moves the arrow to the Param1 target;
            // a click once the redirect is done only removes the arrow.
            if (g.Name != g.Param1)
            {
                base.DestroyArrow();
                g.Dir = ArrowDir.Left;
                g.Name = g.Param1;
                hole_id = int.Parse(g.Param2);
                GuideManager.Hook(g.Name);
                gameObject = null;
                bDestroyArrow = false;
            }
            else
            {
                base.DestroyArrow();
            }
            // Always false; the step ends in OnUpdate once the building stops operating.
            return false;
        }

        public override void FinishGuide()
        {
            base.FinishGuide();
            Guide guide = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            // hole_id is read from Param2 again here, so the focus does not rely on a click having
            // set it.
            hole_id = int.Parse(guide.Param2);
            if (Construction.BuildingManager.Instance.Contain(hole_id))
            {
                var m = Construction.BuildingManager.Instance.Get(hole_id);
                ViewController.Instance.FocusPoint(m.behavior.gameObject.transform.position, 0.3f, null);
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (Construction.BuildingManager.Instance.Contain(hole_id))
            {
                var m = Construction.BuildingManager.Instance.Get(hole_id);
                // Finishes once the building at hole_id exists and IsOperating returns false.
                if (!m.IsOperating())
                {
                    this.FinishGuide();
                }
            }
        }
    }

    public class BuildingUpgradeGuide1 : Guide3DWithColliderHandler
    {
        public BuildingUpgradeGuide1(uint guide_id) : base(guide_id)
        {
        }

        public override void OnBegin()
        {
            base.OnBegin();

            Guide g = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            Construction.BuildingData bd = Construction.BuildingManager.Instance.Get(int.Parse(g.Param1));
            // The arrow parent is the scene object of the building at hole Param1; Get must return
            // data for that hole or this throws.
            gameObjectParent = bd.behavior.gameObject;
        }
    }

    public class BuildingUpgradeGuide2 : Guide23DHandler
    {
        public BuildingUpgradeGuide2(uint guide_id) : base(guide_id)
        {
        }

        public override GameObject FindGameObject()
        {
            Guide g = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            Construction.BuildingData bd = Construction.BuildingManager.Instance.Get(int.Parse(g.Param1));

            List<Transform> lists;
            // Searches the building's hierarchy for transforms named g.Name; the first match is
            // the target and null is returned when none is found.
            Finder.Find(bd.behavior.gameObject.transform, out lists, new GameObjectFinderByIteration(new FinderForIterationByName(g.Name)));

            if (lists.Count > 0)
            {
                return lists[0].gameObject;
            }
            else
            {
                return null;
            }
        }

        protected override void CreateArrow()
        {
            base.CreateArrow();
            Guide g = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            Construction.BuildingData bd = Construction.BuildingManager.Instance.Get(int.Parse(g.Param1));

            // After the base places the arrow, it is moved onto Btn2 of the city's menu panel.
            Arrow.transform.position = Construction.NewMajorCity.Instance.MenuPanelHandle.Panel.Btn2.transform.position;
        }
    }

    public class BuildingUpgradeGuide3 : Guide2DHandler
    {
        public BuildingUpgradeGuide3(uint guide_id) : base(guide_id)
        {
        }

        public override void OnUpdate()
        {
            // Waits for the upgrade window, then hooks and targets its level-up button once; the
            // held target stops further lookups.
            if (GameObject.FindObjectOfType<Construction.BuildingUpgradeWindow>() != null &&
                gameObject == null && !bDestroyArrow)
            {
                var window = GameObject.FindObjectOfType<Construction.BuildingUpgradeWindow>();
                
                GuideManager.Hook(window.levelupBtn.name);
                gameObject = window.levelupBtn.gameObject;
                base.CreateArrow();
            }
        }
    }

    /// <summary>
    /// 消耗钻石开始升级
    /// </summary>
    public class SpendDiamondGuide : Guide2DHandler
    {
        public SpendDiamondGuide(uint guide_id) : base(guide_id)
        {
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            // While the target sits under a UIPanel, the arrow panel is kept at depth 16; when the
            // target is missing or has no panel above it, the step ends.
            if(gameObject != null && NGUITools.FindInParents<UIPanel>(gameObject) != null)
            {
                GuideArrowFollow2D.Instance.ArrowPanel.GetComponent<UIPanel>().depth = 16;
            }
            else
            {
                DestroyArrow();
                FinishGuide();
            }
        }
    }

    public class TuShuGuanGuide: Guide2DHandler
    {
        SDPanel sd_panel;
        public TuShuGuanGuide(uint guide_id) : base(guide_id)
        {
        }
        public override void OnBegin()
        {
            base.OnBegin();
            // The panel is created if missing, and an open to-do window is hidden so it does not
            // cover this step.
            if (GameObject.FindObjectOfType<SDPanel>() == null)
            {
                ScienceSys.CreateTuShuGuan();
            }
            sd_panel = GameObject.FindObjectOfType<SDPanel>();
            if (GameObject.FindObjectOfType<TodoSystem.TodoWindow>() != null)
            {
                TodoSystem.TodoWindow tdWin = GameObject.FindObjectOfType<TodoSystem.TodoWindow>();
                tdWin.HideWindow();
            }
        }
    }

    public class ZhanZhengXueYuanGuide : Guide2DHandler
    {
        SDPanel sd_panel;
        public ZhanZhengXueYuanGuide(uint guide_id) : base(guide_id)
        {
        }
        public override void OnBegin()
        {
            base.OnBegin();
            // Same setup as TuShuGuanGuide, but a missing panel is created with
            // ScienceSys.CreateDlg.
            if (GameObject.FindObjectOfType<SDPanel>() == null)
            {
                ScienceSys.CreateDlg();
            }
            sd_panel = GameObject.FindObjectOfType<SDPanel>();
            if (GameObject.FindObjectOfType<TodoSystem.TodoWindow>() != null)
            {
                TodoSystem.TodoWindow tdWin = GameObject.FindObjectOfType<TodoSystem.TodoWindow>();
                tdWin.HideWindow();
            }
        }
    }

    public class GetTodoAwardGuide : Guide2DHandler
    {
        public GetTodoAwardGuide(uint guide_id) : base(guide_id)
        {
        }
        public override void OnBegin()
        {
            base.OnBegin();
            // igonreMask stays true for the whole step and is cleared in FinishGuide before the
            // base finish.
            TodoSystem.TodoWindow.igonreMask = true;
            TodoSystem.TodoWindow window = GameObject.FindObjectOfType<TodoSystem.TodoWindow>();
            // The award content is refreshed only when the window exists, is not already showing
            // the award and the manager reports Valid.
            if (window != null && !window.award_show && TodoSystem.TodoManager.Instance.Valid())
            {
                window.UpdateAwardContent();
            }
        }

        public override void FinishGuide()
        {
            TodoSystem.TodoWindow.igonreMask = false;
            base.FinishGuide();
            TodoSystem.TodoWindow window = GameObject.FindObjectOfType<TodoSystem.TodoWindow>();
            if (window != null)
            {
                // The to-do window is closed after the step ends.
                window.HideWindow();
            }
        }
    }
    public class TodoOpenGuide : CutsceneGuide
    {
        public TodoOpenGuide(uint guide_id) : base(guide_id)
        {
        }
        public override void FinishGuide()
        {
            base.FinishGuide();
            // After the cutscene step ends, an open to-do window refreshes its award content.
            if (GameObject.FindObjectOfType<TodoSystem.TodoWindow>() != null)
            {
                TodoSystem.TodoWindow window = GameObject.FindObjectOfType<TodoSystem.TodoWindow>();
                window.UpdateAwardContent();
            }
        }
    }

    public class CutsceneConditionGuide: CutsceneGuide
    {
        /// <summary>
        /// Checked on every update; the step ends on the first update it returns true, and a null
        /// value turns this off.
        /// </summary>
        public OnBoolHandler<Guide> condition;
        public CutsceneConditionGuide(uint guide_id): base(guide_id)
        {
            // Defaults to Condition202101; the public field lets callers assign another check.
            condition = Condition202101;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if(condition != null && condition(guide))
            {
                FinishGuide();
            }
        }

        public static bool Condition202101(Guide guide)
        {
            // True only when a building of type 9 exists and the first one from GetByType is not
            // operating.
            if (Construction.BuildingManager.Instance.ContainType(9))
            {
                var data = Construction.BuildingManager.Instance.GetByType(9)[0];
                if (!data.IsOperating())
                {
                    return true;
                }
            }
            return false;
        }
    }
}
