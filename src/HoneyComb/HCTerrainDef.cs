/*
 * Builds one static definition per entry of HCTerrain.list, pairing the terrain with its diffuse,
 * height and mixer textures loaded from Resources. GetTerrainDef then finds definitions in that
 * list by name or by type.
 */
using UnityEngine;
using System.Collections.Generic;

namespace HoneyComb
{
    public class HCTerrainDef
    {
        public HCTerrain source;
        public Texture2D diffuse;
        public Texture2D height;
        public Texture2D mixer;

        public static List<HCTerrainDef> definitions = new List<HCTerrainDef>();

        /// <summary>
        /// If the player data is not ready, the existing list is left as it is.
        /// </summary>
        public static void ReloadDefinitions()
        {
            if (!DataManager.isPlayerReady)
            {
                DataManager.Instance();
                if (!DataManager.isPlayerReady)
                {
                    LogDebug.LogError("Load Terrain Failed!");
                    return;
                }
            }
            // A new list replaces the old one instead of clearing it, so a list obtained earlier
            // keeps its old entries.
            definitions = new List<HCTerrainDef>();
            foreach(var terrain in HCTerrain.list)
            {
                var def = new HCTerrainDef();
                definitions.Add(def);
                
                def.source = terrain;
                def.diffuse = LoadTexture(terrain.diffusePath);
                def.height = LoadTexture(terrain.heightPath);
                def.mixer = LoadTexture(terrain.mixerPath);
            }
        }

        /// <summary>
        /// Returns null when nothing is found at path or the loaded asset is not a Texture2D.
        /// </summary>
        public static Texture2D LoadTexture(string path)
        {
            return Resources.Load(path) as Texture2D;
        }

        /// <summary>
        /// Returns the first definition with that name, or null when there is none.
        /// </summary>
        public static HCTerrainDef GetTerrainDef(string name)
        {
            return definitions.Find(o => o.source.name == name);
        }

        public static HCTerrainDef GetTerrainDef(HCTerrain.Type type)
        {
            return definitions.Find(o => o.source.type == type);
        }
    }
}
