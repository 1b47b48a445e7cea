/*
 * Builds the cloud layer around the world planet from a HexPlanetCloud. Start sets the radius and
 * divide count from WorldPlanetUtil and logs how long this takes. CreateMesh builds one mesh into
 * the MeshFilter and keeps it, so UpdateFogHeight can later apply the fog texture to it. The
 * CreateCloudInScene context menu instead creates one small cloud object per triangle. The UV and
 * position helpers forward to Planet.
 */
using UnityEngine;
using System;
using System.IO;

using Planet;

public class WorldCloud : MonoBehaviour
{
    public HexPlanetCloud Planet = new HexPlanetCloud();
    [HideInInspector]
    public Material cloudMat;
    public GameObject prefabSmallCloud;

    private Transform cacheTrans;
    private Mesh planetMesh = null;
    private PlanetFowSystem planetFowSystem = null;

    public float fPlanetRadius
    {
        // The setter re-projects the geometry onto the sphere. Assigning Planet.Radius directly,
        // as Start does, skips that step.
        set
        {
            Planet.Radius = value;
            Planet.ProjectToSphere();
        }
        get
        {
            return Planet.Radius;
        }
    }

    // Use this for initialization
    void Start()
    {
        System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
        sw.Reset();
        sw.Start();
        cacheTrans = transform;
        cloudMat = prefabSmallCloud.GetComponent<MeshRenderer>().sharedMaterial;

        Planet.Radius = WorldPlanetUtil.Instance().mCloudRadius;
        Planet.Create(WorldPlanetUtil.Instance().mCloudDivide);
        sw.Stop();
        LogDebug.Log("worldcloud:"+sw.ElapsedMilliseconds);
    }

    [ContextMenu("CreateCloudInScene")]
    public void CreateCloudInScene()
    {
        cacheTrans = transform;
        WorldPlanetUtil cp = FindObjectOfType<WorldPlanetUtil>();
        Planet.Radius = cp.mCloudRadius;
        Planet.Create(cp.mCloudDivide);

        CreateClouds();
    }

    /// <summary>
    /// Each subdivide pass changes Planet in place. Edges are sorted once, after the last pass.
    /// </summary>
    protected void CreateCloud(int subdvideDepth, float fRadius)
    {
        fPlanetRadius = fRadius;
        for (int i = 0; i < subdvideDepth; i++)
        {
            Planet.subdivide();

        }
        Planet.sortEdges();
    }

    #region
    public void UpdateFogHeight()
    {
        if (planetFowSystem == null)
        {
            planetFowSystem = FindObjectOfType<PlanetFowSystem>();
        }
        // Finds the fog system lazily. Does nothing until CreateMesh has stored a mesh and the fog
        // system has a texture0.
        if (planetMesh == null
            || planetFowSystem == null || planetFowSystem.texture0 == null)
        {
            return;
        }
        Planet.UpdateFogHeight(planetMesh, planetFowSystem.texture0);
    }


    public void CreateMesh()
    {
        Mesh planet_mesh = new Mesh();
        planetMesh = planet_mesh;
        planet_mesh.name = "HexPlanetCloud";
        Planet.CreateMesh_Vertices_Normals_Triangles(ref planet_mesh, true);
        MeshFilter mf = GetComponent<MeshFilter>();
        if (mf != null)
        {
            mf.sharedMesh = planet_mesh;
        }
    }

    /// <summary>
    /// Makes one GameObject per triangle. The small arrays are reused on every pass, which works
    /// because Unity's Mesh setters copy the data they are given.
    /// </summary>
    private void CreateClouds()
    {
        var tiles = this.Planet.Hexes;
        var tris = this.Planet.Tris;

        Vector3[] verts = new Vector3[3];
        Vector3[] normals = new Vector3[3];
        int[] triangles = new int[3];
        Vector2[] uvs = new Vector2[3];

        for (int i = 0,ie=tris.Count; i < ie; ++i)
        {
            GameObject go = GameObject.Instantiate(prefabSmallCloud) as GameObject;
            go.name = (i).ToString();
            Transform trans = go.transform;

            verts[0] = tiles[tris[i].PointA].position;
            verts[1] = tiles[tris[i].PointB].position;
            verts[2] = tiles[tris[i].PointC].position;

            // The parent is set first and the world position after it. The vertices are then
            // shifted by the triangle's center, so the mesh stays local to its object.
            trans.parent = cacheTrans;

            Vector3 center = (verts[0] + verts[1] + verts[2]) / 3f;
            trans.position = center;

            verts[0] = verts[0] - center;
            verts[1] = verts[1] - center;
            verts[2] = verts[2] - center;

            normals[0] = tiles[tris[i].PointA].normalize;
            normals[1] = tiles[tris[i].PointB].normalize;
            normals[2] = tiles[tris[i].PointC].normalize;

            triangles[0] = 0;
            triangles[1] = 1;
            triangles[2] = 2;

            Vector2 uv1 = Planet.CreateMesh_UVs_UV(tris[i].PointA);
            Vector2 uv2 = Planet.CreateMesh_UVs_UV(tris[i].PointB);
            Vector2 uv3 = Planet.CreateMesh_UVs_UV(tris[i].PointC);

            Planet.fixedBoundary(ref uv1, ref uv2, ref uv3);

            uvs[0] = uv1;
            uvs[1] = uv2;
            uvs[2] = uv3;

            Mesh mesh = new Mesh();
            mesh.vertices = verts;
            mesh.normals = normals;
            mesh.triangles = triangles;
            mesh.uv = uvs;

            MeshFilter mf = go.GetComponent<MeshFilter>();
            mf.mesh = mesh;
        }
    }

    /// <summary>
    /// Moves the point onto the cloud sphere before the lookup, so every point on a ray gives the
    /// same UV. With radius 5, (0,0,2) becomes (0,0,5).
    /// </summary>
    public Vector2 getUV(Vector3 pos)
    {
        pos.Normalize();
        pos *= fPlanetRadius;
        return Planet.getUV(pos);
    }
    public Vector3 getPosition(Vector2 uv)
    {
        return Planet.getPosition(uv);
    }

    public int getBelongIndex(Vector3 p)
    {
        return Planet.getHexIndexFromPoint(p);
    }
    #endregion
}
