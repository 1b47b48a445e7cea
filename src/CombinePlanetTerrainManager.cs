/*
 * Precomputes 30 UVs for each sprite in the terrain atlas, keyed by sprite name. Entries 0–5 are
 * hexagon corners inside the sprite's UV rect. Entries 6–29 are six copies of one quad over a
 * fixed sub-rect spanning 192/256–249/256 of the width and 223/256–254/256 of the height.
 * GetTerrainUV throws for names that are not in the atlas.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
public class CombinePlanetTerrainManager
{
    Dictionary<string, Vector2[]> hexUVs;
    public CombinePlanetTerrainManager(UIAtlas atlasTerrain)
    {
        hexUVs = new Dictionary<string, Vector2[]>();
        List<UISpriteData> sa = atlasTerrain.spriteList;
        foreach (UISpriteData sd in sa)
        {
            Vector2[] uvArray = new Vector2[30];
            Rect outerUV = new Rect(sd.x, sd.y, sd.width, sd.height);
            outerUV = NGUIMath.ConvertToTexCoords(outerUV, atlasTerrain.texture.width, atlasTerrain.texture.height);
            float vx = outerUV.center.x;
            // The vertical offset is height/2·sin30, a quarter of the height, and the horizontal
            // offset is half the width times cos30. For a 1×1 rect, the corners are (0.5,0),
            // (0.933,0.25), (0.933,0.75), (0.5,1), (0.067,0.75) and (0.067,0.25).
            float vyDifDiv2 = outerUV.height / 2 * Mathf.Sin(30f * Mathf.Deg2Rad);
            float vxDif = (outerUV.center.x - outerUV.xMin) * Mathf.Cos(30f * Mathf.Deg2Rad);
            uvArray[0] = new Vector2(vx/*ureal-U*/, outerUV.yMin /*v0*/);
            uvArray[1] = new Vector2(vx + vxDif/*ureal-U*/, outerUV.yMin + vyDifDiv2/*v1*/);
            uvArray[2] = new Vector2(vx + vxDif/*ureal-U*/, outerUV.yMax - vyDifDiv2 /*v2*/);
            uvArray[3] = new Vector2(vx, outerUV.yMax /*v3*/);
            uvArray[4] = new Vector2(vx - vxDif/*ureal-U*/, outerUV.yMax - vyDifDiv2 /*v4*/);
            uvArray[5] = new Vector2(vx - vxDif/*ureal-U*/, outerUV.yMin + vyDifDiv2/*v5*/);

            float ux /*uv p1*/= (outerUV.xMin + outerUV.width * 192f / 256f);
            float ux2 /*uv p2*/= (outerUV.xMin + outerUV.width * (1f - 7f / 256f));
            float vy /*v1 v2*/= (outerUV.yMin + outerUV.height * (223f / 256f));
            float vy2 /*v0 v3*/= (outerUV.yMin + outerUV.height * (1f - 2f / 256f));

            // Index ii*4+6 fills slots 6 to 29, giving every quad the same four UVs.
            for (int ii = 0; ii < 6; ++ii)
            {
                uvArray[ii * 4 + 6 + 0] = new Vector2(ux, vy2);
                uvArray[ii * 4 + 6 + 1] = new Vector2(ux, vy);
                uvArray[ii * 4 + 6 + 2] = new Vector2(ux2, vy);
                uvArray[ii * 4 + 6 + 3] = new Vector2(ux2, vy2);
            }
            hexUVs[sd.name] = uvArray;
        }
    }

    /// <summary>
    /// Unknown names throw rather than return null.
    /// </summary>
    public Vector2[] GetTerrainUV(string name)
    {
        if (!hexUVs.ContainsKey(name))
        {
            throw new Exception("hexUVs not contains terrain name:" + name);
        }
        return hexUVs[name];
    }
}
