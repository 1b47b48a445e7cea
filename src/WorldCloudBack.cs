/*
 * Builds this object's cloud mesh once at startup: Start sets the radius 0.3 below the configured
 * cloud radius, subdivides the hex sphere three times, sorts its edges, then fills vertices,
 * normals, triangles and UVs into a new mesh.
 */
using UnityEngine;
using Planet;
public class WorldCloudBack : MonoBehaviour
{
	protected HexPlanetCloud m_HexPlanet = new HexPlanetCloud();
	
	public float fPlanetRadius
	{
		get { return m_HexPlanet.Radius; }
		set 
		{
			m_HexPlanet.Radius = value;
			m_HexPlanet.ProjectToSphere();
		}
	}

	void Start () 
	{
		CreateCloud(3, WorldPlanetUtil.Instance().mCloudRadius - 0.3f);
		CreateMesh();
	}
	
	protected void CreateCloud(int subdvideDepth, float fRadius)
	{
		fPlanetRadius = fRadius;

		for (int i = 0; i < subdvideDepth; i++)
		{
			m_HexPlanet.subdivide();
		}

		m_HexPlanet.sortEdges();
	}
	
	private void CreateMesh()
	{
		Mesh mesh = new Mesh();
		mesh.name = "HexPlanetCloud";
		
		// ( create vertices,normals and triangles )
		m_HexPlanet.CreateMesh_Vertices_Normals_Triangles(ref mesh, false);
		
		// (Create UVs, without creating vertices, normals or triangles )
		m_HexPlanet.CreateMesh_UVs(ref mesh, false);

		MeshFilter meshfilter = GetComponent<MeshFilter>();
		
		// Without a MeshFilter the built mesh is simply dropped.
		if(meshfilter !=null)
		{	
			meshfilter.sharedMesh = mesh;
		} 
	}
}
