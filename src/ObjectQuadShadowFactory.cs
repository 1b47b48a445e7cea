/*
 * Maps each sprite name in a shadow atlas to its normalized texture rectangle and squeezes mesh
 * UVs into that rectangle. The first read of hexUVs spawns the shadow wrapper from the "Global"
 * pool, finds its atlas and builds the cache. mat reads that atlas, so hexUVs must be read first,
 * for example through ContainsShadow.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectQuadShadowFactory : Singleton<ObjectQuadShadowFactory>
{
    Dictionary<string, Rect> mHexUVs;
    public Dictionary<string, Rect> hexUVs
    {
        get
        {
            if (mHexUVs == null)
            {
                transShadow = PoolManager.Pools["Global"].Spawn("ObjectQuadShadowWrap");
                atlasShadow = transShadow.gameObject.GetComponentInChildren<UIAtlas>();
                mHexUVs = new Dictionary<string, Rect>();
                List<UISpriteData> sprIconList = atlasShadow.spriteList;
                foreach (UISpriteData data in sprIconList)
                {
                    Rect uv = new Rect(data.x, data.y, data.width, data.height);
                    // Turns the pixel rect into 0–1 texture coordinates; a sprite at x=128, 64
                    // wide, on a 512-wide texture gets xMin 0.25, width 0.125.
                    uv = NGUIMath.ConvertToTexCoords(uv, atlasShadow.texture.width, atlasShadow.texture.height);
                    // A repeated sprite name overwrites the earlier entry.
                    mHexUVs[data.name] = uv;
                }
            }
            return mHexUVs;
        }
    }

    Transform transShadow;
    UIAtlas atlasShadow;

    public Material mat
    {
        get
        {
            return atlasShadow.spriteMaterial;
        }
    }

    void Awake()
    {

    }
    void Init()
    {
    }
    public bool ContainsShadow(string name)
    {
        if (!hexUVs.ContainsKey(name))
        {
            Debug.LogWarning("hexUVs not contains shadow name:" + name);
            return false;
        }
        return true;
    }
    public Vector2[] ConvertShadowUV(string name, Vector2[] inputUVs)
    {
        // The indexer throws for an unknown name, so check ContainsShadow first.
        Rect area = hexUVs[name];

        Vector2[] outputUVs = new Vector2[inputUVs.Length];
        for (int i = 0; i < inputUVs.Length; i++)
        {
            Vector2 uv = inputUVs[i];
            // With xMin 0.25 and width 0.125, an input x of 0.5 maps to 0.3125.
            outputUVs[i] = new Vector2(area.xMin + area.width * uv.x, area.yMin + area.height * uv.y);
        }
        return outputUVs;
    }

}
