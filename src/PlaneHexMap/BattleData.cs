/*
 * Holds battle setup data and static helpers for the hex world map. BattleData carries a battle's
 * ID, island and attacking forces, plus a PvP or PvE payload depending on which constructor is
 * used. BattleSimulatorData adds a terrain template and spawn cells. WorldCoordUtil converts
 * between world positions, hex indices and hex distances through the World singleton. WorldFogUtil
 * forwards fog queries to PlaneFowSystem, returning false or doing nothing when that system is
 * absent. WorldMoveUtil stores the unit, source and limit in static fields before each graph area
 * search, and keeps the move line and marked enemy units in static state from ShowRegion until
 * HideRegion.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using PlaneHexMap;

namespace PlaneHexMap
{
    public class BattleAssist
    {
        public int instanceID;   //战法武将instanceID
        public int templateID;//战法武将模板ID
        public int Index;
        public BattleAssist() { }    //不带参数构造函数
        public BattleAssist(int instanceID, int templateID, int index)
        {
            this.instanceID = instanceID;
            this.templateID = templateID;
            Index = index;
        }
    }

    /// <summary>
    /// Calls the three-argument base constructor, so pvp_objs and pve_data stay null for simulator
    /// battles.
    /// </summary>
    public class BattleSimulatorData : BattleData
    {
        public Construction.TemplateTerrain data;
        public List<HoneyComb.Vector2i> spawns;
        public BattleSimulatorData(Construction.TemplateTerrain data, List<HoneyComb.Vector2i> spawns, long battleID, Planet.WorldIslandData island, attacker_forces forces)
            : base(battleID, island, forces)
        {
            this.data = data;
            this.spawns = spawns;
        }
    }

    /// <summary>
    /// 战报数据
    /// </summary>
    public class BattleData
    {
        private bool mNormalAttack;
        public bool battleCanNotRetreat;
        public long battleID;
        public Planet.WorldIslandData island;
        public attacker_forces forces;
        public pvp_battle_data pvp_objs;
        public pve_battle_data pve_data;

        public BattleData(long battleID, Planet.WorldIslandData island, attacker_forces forces)
        {
            this.battleID = battleID;
            this.island = island;
            this.forces = forces;
        }

        /// <summary>
        /// Each overload fills at most one of pvp_objs or pve_data; the other stays null, so
        /// readers must check which one is present.
        /// </summary>
        public BattleData(long battleID, Planet.WorldIslandData island, attacker_forces forces, pvp_battle_data pvp_objs)
        {
            this.battleID = battleID;
            this.island = island;
            this.forces = forces;
            this.pvp_objs = pvp_objs;
        }

        public BattleData(long battleID, Planet.WorldIslandData island, attacker_forces forces, pve_battle_data pve_data)
        {
            this.battleID = battleID;
            this.island = island;
            this.forces = forces;
            this.pve_data = pve_data;
        }

        /// <summary>
        /// No constructor sets the backing field, so it is false until assigned, as is
        /// battleCanNotRetreat.
        /// </summary>
        public bool normalAttack
        {
            get { return mNormalAttack; }
            set { mNormalAttack = value; }
        }

        public bool HasArmy
        {
            get
            {
                // True when any of the own, mercenary or support lists has an entry; forces and
                // all three lists must be non-null.
                return forces.Own_forces.Count > 0 || forces.Mercenaries.Count > 0 || forces.Support.Count > 0;
            }
        }
    }
}
  public class WorldCoordUtil {

	public static HexNode GetBelongsHexNode(Vector2 worldPos)
	{
		// The 2D position is placed on the X/Z plane at height 0 before the hex coordinate is
		// looked up.
		HoneyComb.Vector3i coord= HoneyComb.HexCoordinates.GetHexCoordAt(new Vector3(worldPos.x,0,worldPos.y));
		
		// Positions outside the map's hexes dictionary give null here and -1 in GetBelongsIdx.
		if (PlaneHexMap.World.GetInstance().hexes.ContainsKey(coord))
		{
			return PlaneHexMap.World.GetInstance().hexes[coord];
		}
		return null;
	}

	public static int GetBelongsIdx(Vector2 worldPos)
	{
		HoneyComb.Vector3i coord= HoneyComb.HexCoordinates.GetHexCoordAt(new Vector3(worldPos.x,0,worldPos.y));
		
		if (PlaneHexMap.World.GetInstance().hexes.ContainsKey(coord))
		{
			return World.GetInstance().hexes[coord].Index();
		}
		return -1;
	}

	

	public static Vector2 IdToWorld(int idx)
	{
		// The node from GetHexNode is used without a null check, so idx must be a valid cell.
		HexNode node = WorldUtil.GetHexNode(idx);
		return node.GetWorldPos();
	}

	public static int GetDistance(int iSource,int iTarget)
	{
		HexNode hoxNodeSource=WorldUtil.GetHexNode(iSource);
		HexNode hoxNodeTarget=WorldUtil.GetHexNode(iTarget);
		// The result is the hex distance between the two nodes' positions; both indices must map
		// to existing nodes.
		return HoneyComb.HexDistances.Distance(hoxNodeSource.position,hoxNodeTarget.position);
	}
}public class WorldFogUtil
{
	public static bool IsVisible(int idx)
	{
		PlaneFowSystem fow=PlaneFowSystem.GetInstance();
		if (fow == null) {
			return false;	
		}
		// Returns false for indices with no node before asking the fog system, which is queried by
		// index.
		HexNode one = WorldUtil.GetHexNode (idx);
		if (one == null) {
			return false;		
		}
		return fow.IsVisible(idx);
	}

	public static bool IsExplored(int idx)
	{
		PlaneFowSystem fow=PlaneFowSystem.GetInstance();
		if (fow == null) {
			return false;	
		}
		HexNode one = WorldUtil.GetHexNode (idx);
		if (one == null) {
			return false;		
		}
		// Unlike IsVisible, exploration is queried by world position, converted to the X/Z plane.
		Vector2 pos=one.GetWorldPos();
		return fow.IsExplored(new Vector3(pos.x,0,pos.y));
	}

	public static void ResetFog()
	{
		PlaneFowSystem fow=PlaneFowSystem.GetInstance();
		if (fow == null) {
			return;	
		}
		fow.Reset(false);
	}

	public static void FogAllOpen()
	{
		PlaneFowSystem fow=PlaneFowSystem.GetInstance();
		if (fow == null) {
			return;	
		}
		// Resets with true instead of false and then disables the fog effect on the main camera,
		// which must carry a PlaneFowEffect component.
		fow.Reset(true);
		Camera.main.GetComponent<PlaneFowEffect> ().enabled=false;
	}

	public static void UpdateLos(int idx,int los,bool isVisible = true)
	{
		PlaneFowSystem fow=PlaneFowSystem.GetInstance();
		if (fow == null) {
			return;	
		}
		fow.UpdateLos(idx,los,isVisible);
	}

}  public class WorldMoveUtil {
	/// <summary>
	/// A single shared move line, created lazily by CheckAndCreateVectorLine and deactivated by
	/// HideRegion.
	/// </summary>
	private static VectorLine lineMove = null;
	/// <summary>
	/// AI units whose attack marker is on, kept so HideAttackIdentifier can switch each one off
	/// again.
	/// </summary>
	protected static List<ArmyUnit> Identifiers = null;

	static void CheckAndCreateVectorLine()
	{
		VectorLine.vectorLayer3D = 31;
		// The line is rebuilt when it was never made or when its vectorObject has been destroyed;
		// 251 points are allocated for the spline.
		if (lineMove == null 
			|| lineMove.vectorObject == null) {
			lineMove = new VectorLine("MoveSpline", new Vector3[251], Resources.Load("Materials/lines/linemove") as Material, 32.0f, LineType.Continuous, Joins.Weld);
			lineMove.layer = 0;
			ShowLine showline = lineMove.vectorObject.AddComponent<ShowLine>();
			showline.line = lineMove;
		}
	}
	/// <summary>
	/// 在指定的位置显示移动区域
	/// </summary>
	/// <param name="unitID">计算移动范围的部队ID</param>
	/// <param name="iSource">部队攻击范围中心点</param>
	/// <param name="dLimit">部队移动范围</param>
	public static void ShowRegion(int unitID, int iSource, float dLimit)
	{
		// Shows the hexes and the move line first, then builds the attack range and marks enemy AI
		// units in it.
		Singleton<WorldShowHexes>.Instance.Show(iSource);
		CheckAndCreateVectorLine();
		lineMove.vectorObject.GetComponent<ShowLine>().ShowMove(unitID,iSource,dLimit);
		ArmyUnit unit = HubDataUtil.Get_ArmyUnit(unitID);
		FightAttribute att = unit.GetAttribute<FightAttribute>();
		List<int> attackRange;
		// Nuche uses the ballista range around iSource, Toushiche uses the attack region between
		// min and max range, and any other type uses the move region that includes enemies.
		if (att.armyType == CArmyType.Nuche)
		{
			attackRange = BallistaCalUtil.GetAttackRange(iSource,att.minAttackRan,att.maxAttackRan);
		}
		else if(att.armyType == CArmyType.Toushiche)
		{
			attackRange = WorldAttackUtil.GetRegionAttackByIndex(iSource, (float)att.minAttackRan, (float)att.maxAttackRan);
		}
		else
		{
			attackRange = GetRegionMoveInludeEnemy (unitID, iSource, dLimit);
		}

		// Remote units that are not erect units also add the attack range from every reachable
		// cell whose cost is below dLimit. A move region of exactly one cell adds that cell
		// itself.
		if (unit.behavior.GetAttackType () == AttackType.AttackType_Remote && ! unit.behavior.GetAttribute<FightAttribute> ().isErectUnit) {

			Dictionary<int,float> list;
			List<int> moveRegion = GetRegionMove (out list, unitID, iSource, dLimit);
			if (moveRegion.Count == 1) {
				attackRange.Add (moveRegion [0]);
			}
			foreach (var entry in list) {
				// entry.Value is the node cost() recorded by GetRegionMove, not the path cost of
				// the search.
				if (entry.Value < dLimit)  //计算每个可移动到的点可以攻击的范围
				{
					List<int> oneHexAttackRange = WorldAttackUtil.GetRegionAttackByUnitID(unitID, entry.Key, unit.GetAttribute<FightAttribute>().minAttackRan, unit.GetAttribute<FightAttribute>().maxAttackRan);
					foreach(int idx in oneHexAttackRange)
					{
						attackRange.Add (idx);
					}
				}
			}
		}

		// Overlapping ranges from different cells add the same index more than once, so duplicates
		// are removed here.
		attackRange=attackRange.Distinct<int>().ToList<int>();

		// Cavalry that has already attacked gets no enemy markers, although the hexes and move
		// line stay shown.
		if (unit.GetAttribute<FightAttribute>().isCavalryUnit && unit.GetAttribute<FightAttribute>().attackCount>0) {
			return;		
		}
		ShowAttackIdentifier (iSource,attackRange);
	}

	protected static void ShowAttackIdentifier(int iSource,List<int>area)
	{
		Identifiers = new List<ArmyUnit>();
		foreach(int idx in area)
		{
			if (idx == iSource) {
				//为了过渡表现，自己所在的位置，不显示小刀的符号
				continue;
			}
			HexNode one = WorldUtil.GetHexNode (idx);
			// An army ID of 0 is treated as an empty hex.
			if (WorldArmyUtil.GetArmyID (one) != 0) {
				ArmyUnit item=HubDataUtil.Get_ArmyUnit(WorldArmyUtil.GetArmyID (one));
				// Only AI-controlled units are marked and recorded.
				if (item != null && item.GetAttribute<ComAttribute>().isAI) {
					item.behavior.adapter.ShowTargetAttackIdentifier(true);
					Identifiers.Add(item);
				}
			}
		}
	}

	protected static void HideAttackIdentifier()
	{
		if (Identifiers != null) {
			foreach(ArmyUnit item in Identifiers)
			{
				item.behavior.adapter.ShowTargetAttackIdentifier(false);
			}
			Identifiers.Clear();				
		}
	}

	public static void HideRegion()
	{
		// Hides the hexes, deactivates the line, hides its ShowLine and destroys any iTween on the
		// line object, then clears the enemy markers.
		Singleton<WorldShowHexes>.Instance.Hide();
		if (lineMove != null) {
			lineMove.active=false;
			if (lineMove.vectorObject != null) {
				ShowLine show = lineMove.vectorObject.GetComponent<ShowLine>();
				if (show != null) {
					show.HideLine();				
				}

				iTween tween = lineMove.vectorObject.GetComponent<iTween>();
				if(tween!=null)
				{
					// DestroyImmediate removes the tween at once instead of at the end of the
					// frame.
					MonoBehaviour.DestroyImmediate(tween);				
				}
			}
		}
		HideAttackIdentifier();
	}


	#region area move
	//类型1：TargetAllowMove是否目标在移动范围
	public static bool TargetAllowMove(int unitID, int iSource, int iTarget, float dLimit)
	{
		// Uses the plain move search; TargetInMove uses the handler that includes enemies, so the
		// two can disagree on the same target.
		List<int> list=GetRegionMove(unitID,iSource,dLimit);
		return list.Contains(iTarget);
	}
	//类型2：TargetInMove目标不在移动范围内，但是在行动力范围内
	public static bool TargetInMove(int unitID, int iSource, int iTarget, float dLimit)
	{
		List<int> list=GetRegionMoveInludeEnemy(unitID,iSource,dLimit);
		return list.Contains(iTarget);
	}

	//获得可移动范围
	public static List<int> GetRegionMove(int unitID, int iSource, float dLimit)
	{
		// Unit, source and limit go into shared static fields before the search is built, so each
		// call overwrites the previous call's values.
		DataAssits.UpdateEnemys(unitID);
		DataAssits.mUnitID = unitID;
		DataAssits.mSource = iSource;
		RegionSearchMoveAssists.mLimit = dLimit;

		HoneyComb.Graph_SearchArea.EdgeCostHandler edgeCost = new HoneyComb.Graph_SearchArea.EdgeCostHandler (RegionSearchMove.Search);
		HoneyComb.Graph_SearchArea search = new HoneyComb.Graph_SearchArea (World.GetInstance().graph, edgeCost,iSource, dLimit, true);
		return search.GetSearchAear ();
	}

	//获得可移动范围外圈
	public static List<int> GetRegionRing(int unitID, int iSource, float dLimit)
	{
		// The ring is what the dLimit set has beyond the dLimit-1 set, e.g. dLimit 3 keeps cells
		// in the radius-3 set that are missing from the radius-2 set.
		List<int>lossList=WorldRegionUtil.GetRegionLos(iSource,dLimit);
		List<int>limtList=WorldRegionUtil.GetRegionLos(iSource,dLimit-1);
		return lossList.Except<int>(limtList).ToList<int>();
	}

	public static List<int> GetRegionMove(out Dictionary<int,float> region,int unitID, int iSource, float dLimit)
	{
		region=new Dictionary<int, float>();
		DataAssits.UpdateEnemys(unitID);
		DataAssits.mUnitID = unitID;
		DataAssits.mSource = iSource;
		RegionSearchMoveAssists.mLimit = dLimit;
		
		HoneyComb.Graph_SearchArea.EdgeCostHandler edgeCost = new HoneyComb.Graph_SearchArea.EdgeCostHandler (RegionSearchMove.Search);
		HoneyComb.Graph_SearchArea search = new HoneyComb.Graph_SearchArea (World.GetInstance().graph, edgeCost,iSource, dLimit, true);
		List<int> result=search.GetSearchAear ();
		foreach(int idx in result)
		{
			// Maps each reachable index to its own node cost(), which ShowRegion compares with
			// dLimit.
			region[idx]=WorldUtil.GetHexNode(idx).cost();
		}
		return search.GetSearchAear ();
	}
	
	//获得可移动范围（含）
	public static List<int> GetRegionMoveInludeEnemy(int unitID, int iSource, float dLimit)
	{
		DataAssits.UpdateEnemys(unitID);
		DataAssits.mUnitID = unitID;
		DataAssits.mSource = iSource;
		RegionSearchMoveAssists.mLimit = dLimit;
		
		// Same setup as GetRegionMove, but the edge cost comes from
		// RegionSearchMoveIncludeEnemy.Search.
		HoneyComb.Graph_SearchArea.EdgeCostHandler edgeCost = new HoneyComb.Graph_SearchArea.EdgeCostHandler (RegionSearchMoveIncludeEnemy.Search);
		HoneyComb.Graph_SearchArea search = new HoneyComb.Graph_SearchArea (World.GetInstance().graph, edgeCost,iSource, dLimit, true);
		return search.GetSearchAear ();
	}	
#endregion
}
