/*
 * Tracks which army sits on which hex. WorldArmy pairs an instance ID with an object ID.
 * WorldArmyUtil reads and writes the WorldBattle singleton's armys map, which is keyed by a hex
 * node's position and holds an army ID.
 */
namespace PlaneHexMap
{
    public class WorldArmy
    {
        //世界地表军队类型。
        public int instanceID;
        public int objectID;
        public WorldArmy (int intanceID, int objectID)
        {
            this.instanceID = intanceID;
            this.objectID = objectID;
        }
    }
    
    public class WorldArmyUtil
    {
        /// <summary>
        /// Returns 0 when no army is recorded at the hex. The path-target code in WorldPathUtil
        /// treats 0 as a free hex and any positive ID as occupied.
        /// </summary>
        public static int GetArmyID (HexNode hn)
        {
            if (WorldBattle.GetInstance ().armys.ContainsKey (hn.position)) {
                return WorldBattle.GetInstance ().armys [hn.position];
            }
            return 0;
        }

        public static bool HasArmy (HexNode hn)
        {
            return WorldBattle.GetInstance ().armys.ContainsKey (hn.position);
        }

        public static void SetArmy (HexNode hn, int armyID)
        {
            // Writing through the indexer replaces any army already mapped at this position, so a
            // hex holds at most one army ID.
            WorldBattle.GetInstance ().armys [hn.position] = armyID;
        }

        public static void UnitLeave (HexNode hn)
        {
            if (WorldBattle.GetInstance ().armys.ContainsKey (hn.position)) {
                WorldBattle.GetInstance ().armys.Remove (hn.position);
            }
        }
    }
}
