/*
 * Colors a water mesh laid out as a (density+1) by (density+1) vertex grid, indexed
 * i*(density+1)+j, by how close each vertex lies to island land. SetBench writes shore closeness
 * into alpha and blurs it twice. SetFoam writes foam into red, green and blue and pushes the
 * colors to the mesh. Both rely on IsBench, whose cutoff distance is the magic field each of them
 * sets first. Blurring goes through BlurColors, which swaps colors with colorsBuff.
 */
using UnityEngine;
using System.Collections.Generic;
using Planet;

public class WaterChunk
{
	public int density ;

	public List<Vector3> vertices;

	public List<Vector2> uvs;

	public List<Vector3> normals;

	public List<int> triangles;
	
	public Color[] colors;

	/// <summary>
	/// colors and colorsBuff must have the same length; BlurColors swaps them, so either array may
	/// be the live one afterwards.
	/// </summary>
	public Color[] colorsBuff;
	
	public Mesh mesh;
	Planet.PlanetIsland mPlanet;//不同类型Planet将造成一些数据的不同
	float magic = 1.0f * .809f;
	public WaterChunk (Planet.PlanetIsland planet)
	{
		mPlanet = planet;
	}

	public void SetBench()
	{
		magic = 1.0f * .809f;
		int m = density + 1;
		for(int i=0;i<m;i++)
		{
			for(int j=0;j<m;j++)
			{
				float f = 0;
				float dis = 0;
				if(IsBench(vertices[i*m+j],out dis))
				{
					// A vertex 0.4045 from land gives f = 1 - 0.5 + 0.2 = 0.7; land vertices
					// report distance 0, and 1.2 clamps to 1.
					f = 1 - dis/magic + 0.2f;
				}
				f = Mathf.Clamp01(f);
				int index= i*m+j;
				Color c = colors[index];
				c.a = f;
				colors[index] = c;
			}
		}
		for (int i = 0; i<2; i++)
		{
			BlurColors (false, false, false, true, 1f);
		}
	}

	public void SetFoam()
	{
		float t = 0.191f;
		// The IsBench cutoff becomes 0.691 here instead of 0.809.
		magic = t + 0.5f;
		int m = density + 1;
		for(int i=0;i<m;i++)
		{
			int i1 = i-1;
			if(i1 < 0)
			{
				i1 = 0;
			}
			int i2 = i+1;
			if(i2 == m)
			{
				i2 = i;
			}
			for(int j=0;j<m;j++)
			{
				int j1 = j-1;
				if(j1 < 0)
				{
					j1 = 0;
				}
				int j2 = j+1;
				if(j2 == m)
				{
					j2 = j;
				}

				float dis = 0;
				int index= i*m+j;
				Color c = colors[index];
				if(IsBench(vertices[i*m+j],out dis))
				{
					// Distance 0.6 gives f ≈ 0.524, so red ≈ 0.77 and green and blue ≈ 0.19. Land
					// vertices have distance 0, which gives f = 0, red clamped to 1, and green and
					// blue 0.4. Vertices away from the shore keep their color.
					float f = Mathf.Clamp01((dis-0.5f)/t);
					c.r = Mathf.Clamp01(1.2f * (1 - f) + 0.2f);
					c.b = Mathf.Clamp01(0.4f * (1 - f));
					c.g = Mathf.Clamp01(0.4f * (1 - f));
				}

				colors[index] = c;
			}
		}
		mesh.colors = colors;
	}

	bool IsSea(Vector3 worldPos)
	{		
		// A point outside every hex, or on a hex whose terrain name is empty or contains "hupo",
		// counts as sea.
		int id = mPlanet.getHexIndexFromPoint(worldPos);
		if (id == -1)return true;
		Planet.HexTile tile = mPlanet.Hexes[id];
		if (tile == null)
			return true;
		return (tile as Planet.PlanetIslandTile).TerrainName.Length == 0 || (tile as Planet.PlanetIslandTile).TerrainName.Contains("hupo");
	}

	/// <summary>
	/// 是否是海岸边
	/// </summary>
	/// <param name="worldPos"></param>
	/// <returns></returns>
	bool IsBench(Vector3 worldPos,out float dis)
	{
		dis = 0;

		// Land tiles return true with distance 0. A "hupo" tile counts only when a neighboring
		// land tile's center lies closer than magic, and dis then holds the nearest such distance.
		// A point with no hex, or an empty terrain name, returns false.
		int id = mPlanet.getHexIndexFromPoint(worldPos);
		if (id == -1)return false;

		Planet.HexTile tile = mPlanet.Hexes[id];
		if (tile == null)
		{
			return false;
		}
		Planet.PlanetIslandTile t= (tile as Planet.PlanetIslandTile);
		if (t.TerrainName.Length == 0)
			return false;
		else if(!t.TerrainName.Contains("hupo"))
			return true;

		bool ret = false;

		if(t.TerrainName.Contains("hupo"))
		{
			var neighbors = mPlanet.GetNeighbors(t.id);
			for(int i=0;i<neighbors.Count;i++)
			{
				int neig = neighbors[i];

				Planet.PlanetIslandTile nTile = mPlanet.Hexes[neig] as Planet.PlanetIslandTile;
				if(nTile.TerrainName.Length > 0 && !nTile.TerrainName.Contains("hupo"))
				{
					float dis1 = Vector3.Distance(worldPos,nTile.position);
					if(dis1 < magic)
					{
						if (!ret) {
							ret = true;
							dis = dis1;
						} else {
							dis = Mathf.Min(dis,dis1);
						}
					}
				}
			}	
		}

		return ret;
	}

	void SwapColorBuffer () {
		Color[] swap = colorsBuff;
		colorsBuff = colors;
		colors = swap;

		mesh.colors = colors;
	}
	
	public void BlurColors (bool foam, bool movement, bool height, bool alpha, float factor = 1f) {
		// The copy keeps the unselected channels; the averaged value, scaled by factor, then
		// replaces only the chosen channels, and the swap makes the result live on the mesh.
		System.Array.Copy(colors, colorsBuff, colors.Length);
		
		int m = density + 1;
		for (int y = 0; y < m; y++) {
			int i = y * m;
			int y0 = y - 1;
			if (y0 < 0) {
				y0 = 0;
			}
			int y1 = y + 1;
			if (y1 == m) {
				y1 = y;
			}
			y0 *= m;
			y1 *= m;

			Color c;
			for (int x = 0; x < m; x++) {
				// Indices are clamped at the grid edges, so on a border the edge sample is counted
				// twice in the nine-sample average.
				int x0 = x - 1;
				if (x0 < 0) {
					x0 = 0;
				}
				int x1 = x + 1;
				if (x1 == m) {
					x1 = x;
				}
				int index = x + i;
				c = colors[index];
				c += colors[x0 + i];
				c += colors[x1 + i];
				c += colors[x + y0];
				c += colors[x + y1];
				c += colors[x0 + y0];
				c += colors[x1 + y0];
				c += colors[x0 + y1];
				c += colors[x1 + y1];
				c /= 9;
				c*=factor;
				Color old = colorsBuff[index];
				if (foam) {
					old.r = c.r;
				}
				if (movement) {
					old.g = c.g;
				}
				if (height) {
					old.b = c.b;
				}
				if (alpha) {
					old.a = c.a;
				}
				colorsBuff[index] = old;
			}
		}
		SwapColorBuffer();
	}
	
}
