/*
 * Holds a HexPlanet and exposes its radius, so that setting the radius reprojects the tiles onto
 * the sphere. It can spawn one cloud prefab per tile, facing outward, and each physics step orbits
 * the spawned clouds around the world origin about the X axis. Screen taps become a main-camera
 * ray that is tested against the planet.
 */
using UnityEngine;
using Planet;
using System.Collections.Generic;

public class HexPlanetEditor : MonoBehaviour
{
    public Object prefabHexInfo;
    public Object prefabTest;
    public Object prefabCloud;
    protected HexPlanet m_HexPlanet = new HexPlanet();
    List<GameObject> lstClouds = new List<GameObject>();


    public float fPlanetRadius
    {
        get { return m_HexPlanet.Radius; }
        set
        {
            m_HexPlanet.Radius = value;
            m_HexPlanet.ProjectToSphere();
        }
    }
    // Use this for initialization
    void Start()
    {
       
    }
    void CreateClouds()
    {
        for (int i = 0; i < m_HexPlanet.Hexes.Count; i++)
        {
            HexTile hex = m_HexPlanet.Hexes[i];
            // The cloud sits on the tile's unit direction scaled by the radius: normalize (0,1,0)
            // with radius 10 gives (0,10,0), and v2 is that direction again as a unit vector, used
            // as the cloud's forward.
            Vector3 v = hex.normalize * fPlanetRadius;
            Vector3 v2 = new Vector3(v.x, v.y, v.z);
            v2.Normalize();
            GameObject player = Instantiate(prefabCloud, v, Quaternion.identity) as GameObject;
            player.transform.forward = v2;
            lstClouds.Add(player);
        }

    }
    void FixedUpdate()
    {
        for (int i = 0; i < lstClouds.Count; i++)
        {
            lstClouds[i].transform.RotateAround(Vector3.zero, Vector3.right, 0.02f);
        }
    }

    void OnGUI()
    {
    }
    public void OnTap(TapGesture gesture)
    {
        Vector3 point;
        var ray = UnityEngine.Camera.main.ScreenPointToRay(gesture.Position);

        bool bhitPlanet = m_HexPlanet.rayHitPlanet(ray.origin, ray.direction, out point);
        if (bhitPlanet)
        {

        }
    }
}
