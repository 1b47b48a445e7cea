/*
 * Builds four water mesh chunks that together cover one region of the planet. Init splits the unit
 * square into quadrants. For each quadrant, CreateMesh samples a 65x65 vertex grid, maps each
 * vertex through the island map UV rectangle, passes it to HexPlanet.GetPosition and scales the
 * result by fRadius. Init then calls SetBench and SetFoam on each chunk and gives its mesh to a
 * new instance of prefabWater parented under this object.
 */
using UnityEngine;
using System.Collections.Generic;
using Planet;

public class WorldWater : MonoBehaviour {
	public GameObject prefabWater = null;
	private WorldPlanet mPlanet = null;
	float fRadius = 29.8f;

	void Start () {

	}
	public void Init(PlanetIsland planet, Vector4 mapUV)
	{
		// mapUV packs x as left, y as width, z as bottom and w as height. For example, (0.2, 0.5,
		// 0.1, 0.4) gives x from 0.2 to 0.7 and y from 0.1 to 0.5.
		Rect uvRect = Rect.MinMaxRect(mapUV.x, mapUV.z, mapUV.x + mapUV.y, mapUV.z + mapUV.w);
		for (int i = 0; i < 4; i++)
		{
			// i 0 is the quadrant at the minimum x and y, 1 is at maximum x, 2 at maximum y, and 3
			// at both maximums.
			Rect worldMapUV = Rect.MinMaxRect (0f, 0f, 0.5f, 0.5f);
			if (i == 1)
			{
				worldMapUV = Rect.MinMaxRect (0.5f, 0f, 1f, 0.5f);
			}
			else if(i == 2)
			{
				worldMapUV = Rect.MinMaxRect (0f, 0.5f, 0.5f, 1f);
			}
			else if (i == 3)
			{
				worldMapUV = Rect.MinMaxRect (0.5f, 0.5f, 1f, 1f);
			}
			WaterChunk chunk = CreateMesh (planet, uvRect, worldMapUV, 64.0f, 64);
			chunk.SetBench ();
			chunk.SetFoam ();
			GameObject obj = Instantiate(prefabWater) as GameObject;
			obj.transform.parent = this.transform;
			MeshFilter meshFilter = obj.GetComponent<MeshFilter>();
			// If the prefab has no MeshFilter, the instance is still created but gets no chunk
			// mesh.
			if(meshFilter != null)
			{			
				meshFilter.sharedMesh = chunk.mesh;
			}
		}
	}

	
	WaterChunk CreateMesh(PlanetIsland planet, Rect mapFowUV, Rect chunkUV, float size, int density)
	{
		WaterChunk chunk = new WaterChunk (planet);
        chunk.density = density;
        float meshDelta = size / density;

        Vector3 offset = new Vector3(-size / 2, 0.0f, -size / 2);

        // A row of density cells needs density+1 vertices. Density 64 gives 65 per row and 4225 in
        // all.
        int strideVertCount = density + 1;

        chunk.vertices = new List<Vector3>();
        chunk.uvs = new List<Vector2>();
		List<Color> colors = new List<Color> ();

		for (int y = 0; y < strideVertCount; y++)
		{
			for (int x = 0; x < strideVertCount; x++)
			{
				Vector3 vert;
				float vx = (float) x / (float) density;
				float vy = (float) y / (float) density;
				float vz = 0.0f;

				vx = vx * chunkUV.width + chunkUV.xMin; //chunk uv
				vy = vy * chunkUV.height + chunkUV.yMin;

				// The map V is flipped, so vy 0 samples mapFowUV.yMax and vy 1 samples yMin, while
				// the mesh uv stores vy unflipped.
				float uvy = 1.0f - vy;
				Vector2 uv = new Vector2(vx * mapFowUV.width + mapFowUV.xMin,   //island map uv
				                         uvy * mapFowUV.height + mapFowUV.yMin);

				vert = HexPlanet.GetPosition(uv) * fRadius;
				
				chunk.vertices.Add(vert);				
				chunk.uvs.Add(new Vector2(vx, vy));
				colors.Add(new Color(0,0,0,0));
			}
        }

        chunk.normals = new List<Vector3>();
        for (int y = 0; y < strideVertCount; y++)
        {
            for (int x = 0; x < strideVertCount; x++)
            {
                int vi = y * strideVertCount + x;
                // Each normal is the vertex position normalized, which is the direction from the
                // origin.
                chunk.normals.Add(chunk.vertices[vi].normalized);
            }
        }

        chunk.triangles = new List<int>();
        for (int y = 0; y < density; y++)
        {
            for (int x = 0; x < density; x++)
            {
                // vi0 and vi1 are the cell's corners on row y, and vi2 and vi3 are the same
                // columns on row y+1. With density 64, cell (0,0) uses 0, 1, 65 and 66. Each cell
                // adds six indices, so 64x64 cells give 24576.
                int vi0 = y * strideVertCount + x;
                int vi1 = vi0 + 1;
                int vi2 = (y + 1) * strideVertCount + x;
                int vi3 = vi2 + 1;

                // triangle 1
                chunk.triangles.Add(vi0);
                chunk.triangles.Add(vi2);
                chunk.triangles.Add(vi1);

                // triangle 2
                chunk.triangles.Add(vi1);
                chunk.triangles.Add(vi2);
                chunk.triangles.Add(vi3);
            }
        }

        chunk.mesh = new Mesh();
        chunk.mesh.name = "PlanetWater" + density + "x" + density;
        chunk.mesh.vertices = chunk.vertices.ToArray();
        chunk.mesh.uv = chunk.uvs.ToArray();
        chunk.mesh.normals = chunk.normals.ToArray();
        chunk.mesh.triangles = chunk.triangles.ToArray();
		chunk.colors = colors.ToArray();
		// colorsBuff only gets the same length as colors here, and its entries keep their default
		// value.
		chunk.colorsBuff = new Color[chunk.colors.Length];
		chunk.mesh.colors = chunk.colors;
		return chunk;
	}
}
