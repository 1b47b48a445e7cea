/*
 * Flattens a built HexPlanet into parallel mesh arrays. Every triangle in Planet.Tris gets three
 * unshared vertices, which take the position and normalize value of its three tiles. The index
 * array counts upward from 0, and every UV is zero.
 */
using UnityEngine;
using System.Collections.Generic;
using Planet;

public class EntirePlanetMeshData
{
    HexPlanet Planet;

    public Vector3[] vertices;
    public Vector3[] normals;
    public int[] triangles;
    public Vector2[] uvs;

    public EntirePlanetMeshData(HexPlanet planet)
    {
        Planet = planet;
    }

    public void CreateMeshData()
    {
        // There are three slots per triangle, so 20 triangles give arrays of 60. The arrays stay
        // null until this runs on a planet that has been built.
        int _triCnt = Planet.Tris.Count * 3;
        vertices = new Vector3[_triCnt];
        normals = new Vector3[_triCnt];
        triangles = new int[_triCnt];
        uvs = new Vector2[_triCnt];

        List<HexTile> _hexes = Planet.Hexes;
        List<HexTri> _tris = Planet.Tris;

        for (int i = 0; i < _tris.Count; ++i)
        {
          vertices[3 * i] = _hexes[_tris[i].PointA].position;
          normals[3 * i] = _hexes[_tris[i].PointA].normalize;
          triangles[3 * i] = 3 * i;
          uvs[3 * i] = Vector2.zero;

 
          vertices[3 * i + 1] = _hexes[_tris[i].PointB].position;
          normals[3 * i + 1] = _hexes[_tris[i].PointB].normalize;
          triangles[3 * i + 1] = 3 * i + 1;
          uvs[3 * i + 1] = Vector2.zero;

 
          vertices[3 * i + 2] = _hexes[_tris[i].PointC].position;
          normals[3 * i + 2] = _hexes[_tris[i].PointC].normalize;
          triangles[3 * i + 2] = 3 * i + 2;
          uvs[3 * i + 2] = Vector2.zero;
        }
    }
}
