/*
 * Keeps power keg records per hex in the WorldBattle singleton's powerKegs map, keyed by hex
 * position, with a visibility flag on each record. The SetPowerKeg overloads create a new
 * WorldPowerKeg and replace whatever was at that position. GetPowerKeg returns null when none
 * exists. The visibility helpers go through GetPowerKeg, so on a hex without a keg setting
 * visibility does nothing and reading it gives false.
 */
namespace PlaneHexMap
{
    //世界地图桶种类。
    public class WorldPowerKeg
    {
        public int intanceID;
        public int objID;
        public int dir;
        /// <summary>
        /// The constructor does not set this flag, so a new keg starts as false. Replacing a keg
        /// through SetPowerKeg also resets it to false until SetPowerKegVisible is called.
        /// </summary>
        public bool isVisible;
        //intanceID:实例id，objID:对象id,dir:朝向。
        public WorldPowerKeg (int intanceID, int objID, int dir)
        {
            this.intanceID = intanceID;
            this.objID = objID;
            this.dir = dir;
        }
    }

    public class WorldPowerKegUtil
    {
        public static void SetPowerKegVisible (HexNode hn, bool visible)
        {
            WorldPowerKeg wpk = GetPowerKeg (hn);
            if (wpk != null) {
                wpk.isVisible = visible;
            }
        }
        
        public static bool HasPowerKeg (HexNode hn)
        {
            return WorldBattle.GetInstance ().powerKegs.ContainsKey (hn.position);
        }
        
        public static bool IsPowerKegVisible (HexNode hn)
        {
            WorldPowerKeg wpk = GetPowerKeg (hn);
            // A missing keg reads as not visible rather than failing.
            return wpk != null && wpk.isVisible;
        }

        public static void RemovePowerKeg (HexNode hn)
        {
            if (HasPowerKeg (hn)) {
                WorldBattle.GetInstance ().powerKegs.Remove (hn.position);
            }
        }
        //得到世界地图桶。
        public static WorldPowerKeg GetPowerKeg (HexNode hn)
        {
            if (HasPowerKeg (hn)) {
                return WorldBattle.GetInstance ().powerKegs [hn.position];
            }
            return null;
        }
        //设置世界地图桶。
        public static void SetPowerKeg (HoneyComb.Vector3i pos, int intanceID, int objID, int dir)
        {
            WorldBattle.GetInstance ().powerKegs [pos] = new WorldPowerKeg (intanceID, objID, dir);
        }
        //设置世界地图桶。
        public static void SetPowerKeg (HexNode hn, int intanceID, int objID, int dir)
        {
            WorldBattle.GetInstance ().powerKegs [hn.position] = new WorldPowerKeg (intanceID, objID, dir);
        }
    }
}
