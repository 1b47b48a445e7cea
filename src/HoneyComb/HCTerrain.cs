using System.Collections.Generic;

namespace HoneyComb
{
    /// <summary>
    /// A terrain kind for hex texturing and the resource paths of its textures; HCTerrainDef
    /// loads one definition per entry of list.
    /// </summary>
    public class HCTerrain
    {
        public enum Type
        {
            Forest = 1,
            Swamp,
            Lake,
            Mountain,
            Traverse
        }

        public static List<HCTerrain> list = new List<HCTerrain>();

        public string name;
        public Type type;
        public string diffusePath;
        public string heightPath;
        public string mixerPath;
    }
}
