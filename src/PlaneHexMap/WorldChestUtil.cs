/*
 * Stores chest records per hex in the WorldBattle singleton's chests map, keyed by hex position.
 * The SetChest overloads build a new WorldChest at either a raw position or a node's position.
 * GetChest returns null and RemoveChest does nothing when no chest is recorded at the hex.
 */
namespace PlaneHexMap
{
    //世界地图箱子种类。
    public class WorldChest
    {
        public int intanceID;
        public int objID;
        public int dir;
        public WorldChest (int intanceID, int objID, int dir)
        {
            this.objID = objID;
            this.dir = dir;
            this.intanceID = intanceID;
        }

    }

    public class WorldChestUtil
    {
        public static bool HasChest (HexNode hn)
        {
            return WorldBattle.GetInstance ().chests.ContainsKey (hn.position);
        }

        public static void RemoveChest (HexNode hn)
        {
            if (HasChest (hn)) {
                WorldBattle.GetInstance ().chests.Remove (hn.position);
            }
        }

        public static WorldChest GetChest (HexNode hn)
        {
            if (HasChest (hn)) {
                return WorldBattle.GetInstance ().chests [hn.position];
            }
            return null;
        }

        public static void SetChest (HoneyComb.Vector3i pos, int intanceID, int objID, int dir)
        {
            // Assigning through the indexer replaces an existing chest at this position instead of
            // throwing on a duplicate key.
            WorldBattle.GetInstance ().chests [pos] = new WorldChest (intanceID, objID, dir);
        }

        public static void SetChest (HexNode hn, int intanceID, int objID, int dir)
        {
            WorldBattle.GetInstance ().chests [hn.position] = new WorldChest (intanceID, objID, dir);
        }
    }
}
