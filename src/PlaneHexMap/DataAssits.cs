/*
 * Static shared state for path cost code: the source cell and unit of the current search, and a
 * map from each enemy's cell position to that cell's neighbours. UpdateEnemys must run before the
 * search that uses the map. isInSameControlRegion lets cost code tell when a step stays next to a
 * single enemy.
 */
using System;
using System.Collections.Generic;
using HoneyComb;

namespace PlaneHexMap {

    public class DataAssits {
        public static int mSource;
        public static int mUnitID;

        public DataAssits() {
        }

        public static Dictionary<Vector3i, List<HexNode>> enemyControlRegion = new Dictionary<Vector3i, List<HexNode>>();

		/// <summary>
		/// Rebuilds the map for the side opposite the given unit, skipping destroyed units and
		/// CityWall units. An unknown unit leaves the map empty, so no step then counts as inside a
		/// control region.
		/// </summary>
		public static void UpdateEnemys(int armyID) {
            mUnitID = armyID;
            enemyControlRegion.Clear();
            var mArmy = HubDataUtil.Get_ArmyUnit(armyID);
            if (null == mArmy) return;
            Dictionary<Int32, ArmyUnit> dictArmys = HubDataUtil.Get_DictArmyUnits(!mArmy.GetAttribute<ComAttribute>().isAI);
            foreach (var p in dictArmys) {
				ArmyUnit oEnemy = p.Value;
				if (oEnemy.IsDestroied()) continue;
				if(oEnemy.GetAttribute<FightAttribute>().armyType == CArmyType.CityWall) continue;
				HexNode hexEnemy = WorldUtil.GetHexNode( oEnemy.GetAttribute<ComAttribute>().curPosIdx );
                enemyControlRegion[hexEnemy.position] = WorldUtil.GetNeighborNodes(hexEnemy.Index());
			}
		}

        //单位差推导攻击范围相同 只判断与敌人的攻击范围有无交集
        public static bool isInSameControlRegion(HexNode hn1, HexNode hn2)
        {
            // True only when both cells are one step from the same enemy and both appear in that
            // enemy's neighbour list. Two cells flanking one enemy give true; a cell next to enemy
            // A paired with one next only to enemy B gives false.
            foreach (var pair in enemyControlRegion)
            {
                if (HexDistances.Distance(hn1.position, pair.Key) != 1)
                    continue;
                if (HexDistances.Distance(hn2.position, pair.Key) != 1)
                    continue;
                bool Contain1 = false;
                bool Contain2 = false;
                var list = pair.Value;
                for (var i = 0; i < list.Count; ++i)
                {
                    HexNode node = list[i];
                    if (node.Index() == hn1.Index())
                    {
                        Contain1 = true;
                    }
                    if (node.Index() == hn2.Index())
                    {
                        Contain2 = true;
                    }
                }
                if (Contain1 && Contain2)
                    return true;
            }
            return false;
        }
    }
}
