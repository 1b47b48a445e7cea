/*
 * Builds one hex mesh per sprite in a terrain atlas and instantiates hex objects that show those
 * meshes. Init runs on Awake or from the context menu. For each sprite it copies the vertices,
 * triangles and UVs of the hex prefab's shared mesh, remaps the UVs into that sprite's rectangle
 * of the atlas texture, and caches the mesh under the sprite name. CreateHex later looks up that
 * name and puts the cached mesh on a new prefab instance, so Init must run before CreateHex.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using HoneyComb;

public class TerrainHexFactory:MonoBehaviour
{
    public UIAtlas atlasTerrain;
    public GameObject prefabHex;
    public Material material;
    public Dictionary<string,Mesh> TerrainMeshes= new Dictionary<string, Mesh>();
    void Awake()
    {
        Init(atlasTerrain);
    }
    [ContextMenu("Init")]
    public void TestInit()
    {
        Init(atlasTerrain);
    }
    [ContextMenu("CreateAll")]
    public void CreateAll()
    {
        List<UISpriteData> sprites=atlasTerrain.spriteList;
        foreach(var data in sprites)
        {
            CreateHex(data.name);
        }
    }
    //构造地形mesh。
    public void Init(UIAtlas atlasTerrain)
    {
        // Replaces the dictionary, so meshes from an earlier Init leave the cache instead of being
        // merged with the new ones.
        TerrainMeshes=new Dictionary<string, Mesh> ();
        List <UISpriteData> sprites = atlasTerrain.spriteList;
        foreach (UISpriteData data in sprites) {
            Mesh mesh = CreateHexMesh (0);
            mesh.uv = GetHexUV (data, mesh.uv);
            mesh.name = data.name;
            TerrainMeshes [data.name] = mesh;
        }
    }
    
    //创建地形。
    public GameObject CreateHex(string terrain_name)
    {
        if(!TerrainMeshes.ContainsKey(terrain_name))
        {
            // A name that was not in the atlas when Init ran throws here instead of yielding a hex
            // with the prefab's own mesh.
            throw new Exception("no terrain_name:"+terrain_name);
        }
        GameObject flatHex = GameObject.Instantiate(prefabHex) as GameObject;
        flatHex.name=terrain_name;
        // sharedMesh receives the cached instance, so every hex of the same terrain shares one
        // mesh object.
        flatHex.GetComponent<MeshFilter> ().sharedMesh = TerrainMeshes [terrain_name];
        return flatHex;
    }
    //根据贴图名计算UV。
    public Vector2[] GetHexUV(UISpriteData sprite,Vector2[] old_uv)
    {
        Vector2[] final_uv = new Vector2[old_uv.Length];
        Rect uvRect = new Rect (sprite.x, sprite.y, sprite.width, sprite.height);
        uvRect = NGUIMath.ConvertToTexCoords (uvRect, atlasTerrain.texture.width, atlasTerrain.texture.height);
        for (int i = 0; i < old_uv.Length; i++) {
            Vector2 xy = old_uv [i];
            // Each prefab UV in 0..1 is scaled into the sprite rectangle. For example, with xMin
            // 0.25 and width 0.25, u = 0.5 maps to 0.25 + 0.5 × 0.25 = 0.375.
            final_uv [i] = new Vector2 (uvRect.xMin + xy.x * uvRect.width, uvRect.yMin + xy.y * uvRect.height);
        }
        return final_uv;
    }
    //创建mesh的主方法，以一个六边形prefab为参考。
    public  Mesh CreateHexMesh(float height)
    {
        Mesh mesh = new Mesh();  
        mesh.vertices = prefabHex.GetComponent<MeshFilter>().sharedMesh.vertices;

        mesh.triangles = prefabHex.GetComponent<MeshFilter>().sharedMesh.triangles;

        mesh.uv = prefabHex.GetComponent<MeshFilter>().sharedMesh.uv;

        mesh.RecalculateNormals();  
        
        return mesh;
    }
    private List<Vector3> GetPolygon(float y=0)
    {
        List <Vector3> polygon = new List<Vector3>();
        for (int i = 0; i < 6; i++) {
            Vector3i v3 = HoneyComb.Vector3i.zero + HoneyComb.HexCorners.corners [i];
            Vector3 vw = HoneyComb.HexCoordinates.HexToWorld3D (v3);
            vw.y = y;
            polygon.Add (vw);
        }
        return polygon;
    }
}
