/*
 * Describes map spawns and buildings and lets callers query or remove the building stored at a
 * hex. Buildings live in the WorldBattle singleton's buildings map, keyed by a HexNode's position.
 * GetBuilding returns null and RemoveBuilding does nothing when the position has no entry.
 */
namespace PlaneHexMap
{
    //世界地图建筑种类。
    public class WorldSpawn
    {
        public int intanceID;
        public int tempateID;
        public WorldSpawn (int intanceID, int templateID)
        {
            this.intanceID = intanceID;
            this.tempateID = templateID;
        }
        
    }
    
    public class WorldBuilding
    {
        public int intanceID;
        public int tempateID;
        /// <summary>
        /// dir holds the facing passed to the constructor. ClientID is not set there, so it stays 0
        /// until something assigns it.
        /// </summary>
        public int dir;
        public int ClientID;
        public WorldBuilding (int intanceID, int templateID, int dir)
        {
            this.intanceID = intanceID;
            this.tempateID = templateID;
            this.dir = dir;
        }
        
    }

    public class WorldBuildingUtil
    {
        public static bool HasBuilding (HexNode hn)
        {
            return WorldBattle.GetInstance ().buildings.ContainsKey (hn.position);
        }

        public static void RemoveBuilding (HexNode hn)
        {
            if (HasBuilding (hn)) {
                WorldBattle.GetInstance ().buildings.Remove (hn.position);
            }
        }

        public static WorldBuilding GetBuilding (HexNode hn)
        {
            if (HasBuilding (hn)) {
                return WorldBattle.GetInstance ().buildings [hn.position];
            }
            return null;
        }
    }
}
