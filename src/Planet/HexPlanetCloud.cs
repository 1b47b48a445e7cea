/*
 * Builds a cloud mesh on the same tile sphere, using per-vertex spherical UVs instead of terrain
 * cells. When bFront is set, the vertex method writes three unshared vertices per non-null
 * triangle and keeps them, with normals, indices and UVs, in field lists. UpdateFogHeight later
 * reshapes those stored vertices from a fog texture and re-uploads them, so it needs the vertex
 * method to have run first. Each triangle's UVs pass through fixedBoundary, which brings corners
 * on opposite sides of u 0.5 together.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Planet
{
    public class HexPlanetCloud : HexPlanet
    {
        /// <summary>
        /// These lists are kept between calls: the vertex method clears them first, and
        /// UpdateFogHeight rewrites vertices in place.
        /// </summary>
        List<Vector3> vertices = new List<Vector3>();
        List<Vector3> normals = new List<Vector3>();
        List<int> triangles = new List<int>();
        List<Vector2> uv = new List<Vector2>();

        public override void CreateMesh_Vertices_Normals_Triangles(ref Mesh mesh, bool bFront = true)
        {
            vertices.Clear();
            normals.Clear();
            triangles.Clear();

            uv.Clear();

            // offset numbers only the emitted vertices, so skipped null triangles leave no gaps in
            // the index array.
            int offset = 0, idx = 0;
            for (int i = 0; i < Tris.Count; ++i)
            {
                HexTri it = Tris[i];

                if(it==null)
                    continue;

                if (bFront)
                {
                    vertices.Add(Hexes[Tris[i].PointA].position);
                    normals.Add(Hexes[Tris[i].PointA].normalize);
                    triangles.Add(offset++);

                    vertices.Add(Hexes[Tris[i].PointB].position);
                    normals.Add(Hexes[Tris[i].PointB].normalize);
                    triangles.Add(offset++);

                    vertices.Add(Hexes[Tris[i].PointC].position);
                    normals.Add(Hexes[Tris[i].PointC].normalize);
                    triangles.Add(offset++);

                    // UVs come from the tile positions and are seam-corrected as a group, then
                    // added in the same order as the three vertices.
                    Vector2 pUva = CreateMesh_UVs_UV(Tris[i].PointA);
                    Vector2 pUvb = CreateMesh_UVs_UV(Tris[i].PointB);
                    Vector2 pUvc = CreateMesh_UVs_UV(Tris[i].PointC);

                    fixedBoundary(ref pUva, ref pUvb, ref pUvc);

                    uv.Add(pUva);
                    uv.Add(pUvb);
                    uv.Add(pUvc);
                }
                else
                {

                }

                idx++;
            }

            mesh.vertices = vertices.ToArray();
            mesh.normals = normals.ToArray();
            mesh.triangles = triangles.ToArray();

            mesh.uv = uv.ToArray();
        }

        /// <summary>
        /// Sets each stored vertex's length to mCloudRadius − 0.31·g along its own direction, where
        /// g is the green channel sampled bilinearly at the vertex UV. For example, 40 with g 1
        /// gives 39.69. Lengths are set from the base each time, so repeated calls don't
        /// accumulate. Normals stay as they were.
        /// </summary>
        public void UpdateFogHeight(Mesh mesh, Texture2D fog)
        {
            float heigth = WorldPlanetUtil.Instance().mCloudRadius;

            for (int i = 0; i < vertices.Count; ++i)
            {
                Vector3 v = vertices[i];
                Vector2 uv = getUV(v);

                Color c = fog.GetPixelBilinear(uv.x, uv.y);
                
                vertices[i] = v.normalized * (heigth - c.g * 0.31f);
            }

            mesh.vertices = vertices.ToArray();         
        }

        /// <summary>
        /// Splits a triangle into four at its edge midpoints, depth times, so depth 2 gives 16
        /// triangles and 48 vertices. At the leaves it appends vertices, normalized normals,
        /// sequential indices through offset, and seam-corrected UVs.
        /// </summary>
        void triangleDivide(int depth, List<Vector3> vertices, List<Vector3> normals, List<int> triangles, List<Vector2> uv, Vector3 a, Vector3 b, Vector3 c, ref int offset, int off = 0)
        {
            if (depth == 0)
            {
                vertices.Add(a); normals.Add(a.normalized); triangles.Add(offset++);
                vertices.Add(b); normals.Add(b.normalized); triangles.Add(offset++);
                vertices.Add(c); normals.Add(c.normalized); triangles.Add(offset++);

                Vector2 pUva = CreateMesh_UVs_UV(a);
                Vector2 pUvb = CreateMesh_UVs_UV(b);
                Vector2 pUvc = CreateMesh_UVs_UV(c);

                fixedBoundary(ref pUva, ref pUvb, ref pUvc);

                uv.Add(pUva);
                uv.Add(pUvb);
                uv.Add(pUvc);
            }
            else
            {
                Vector3 d = (a + b) / 2;
                Vector3 e = (b + c) / 2;
                Vector3 f = (c + a) / 2;

                float scale = 4;

                // If an edge's ends differ in squared length by more than 0.01, its midpoint moves
                // by p times a quarter of the edge length. Here p is minus the part of the longer
                // end's inward direction that is perpendicular to the edge, so the move points
                // away from the origin side.
                if (Mathf.Abs(a.sqrMagnitude - b.sqrMagnitude) > 0.01f)
                {
                    if (a.sqrMagnitude > b.sqrMagnitude)
                    {
                        Vector3 n = (b - a).normalized;
                        Vector3 o = (-a).normalized;

                        float dot = Vector3.Dot(o, n);
                        Vector3 p = -(o - n * dot);

                        d += p * (a - b).magnitude / scale;
                    }
                    else
                    {
                        Vector3 n = (a - b).normalized;
                        Vector3 o = (-b).normalized;

                        float dot = Vector3.Dot(o, n);
                        Vector3 p = -(o - n * dot);

                        d += p * (a - b).magnitude / scale;
                    }
                }
                if (Mathf.Abs(b.sqrMagnitude - c.sqrMagnitude) > 0.01f)
                {
                    if (b.sqrMagnitude > c.sqrMagnitude)
                    {
                        Vector3 n = (c - b).normalized;
                        Vector3 o = (-b).normalized;

                        float dot = Vector3.Dot(o, n);
                        Vector3 p = -(o - n * dot);

                        e += p * (b - c).magnitude / scale;
                    }
                    else
                    {
                        Vector3 n = (b - c).normalized;
                        Vector3 o = (-c).normalized;

                        float dot = Vector3.Dot(o, n);
                        Vector3 p = -(o - n * dot);

                        e += p * (b - c).magnitude / scale;
                    }
                }

                if (Mathf.Abs(a.sqrMagnitude - c.sqrMagnitude) > 0.01f)
                {
                    if (a.sqrMagnitude > c.sqrMagnitude)
                    {
                        Vector3 n = (c - a).normalized;
                        Vector3 o = (-a).normalized;
                        float dot = Vector3.Dot(o, n);
                        Vector3 p = -(o - n * dot);

                        f += p * (a - c).magnitude / scale;
                    }
                    else
                    {
                        Vector3 n = (a - c).normalized;
                        Vector3 o = (-c).normalized;

                        float dot = Vector3.Dot(o, n);
                        Vector3 p = -(o - n * dot);

                        f += p * (a - c).magnitude / scale;
                    }
                }

                depth--;
                triangleDivide(depth, vertices, normals, triangles, uv, a, d, f, ref offset, off);
                triangleDivide(depth, vertices, normals, triangles, uv, d, b, e, ref offset, off);
                triangleDivide(depth, vertices, normals, triangles, uv, f, e, c, ref offset, off);

                // This fourth call covers the middle triangle left between the three corner ones.
                triangleDivide(depth, vertices, normals, triangles, uv, d, e, f, ref offset, off);
            }
        }

        /// <summary>
        /// Produces three UVs per non-null triangle in Tris order, computed the same way as in the
        /// vertex method.
        /// </summary>
        public override void CreateMesh_UVs(ref Mesh mesh, bool bFront = true)
        {
            List<Vector2> uvs = new List<Vector2>();
            
            int offset = 0, idx = 0;
            for (int i = 0; i < Tris.Count; ++i)
            {
                HexTri it = Tris[i];

                if (it == null)
                    continue;

                int i1 = Tris[i].PointA;
                int i2 = Tris[i].PointB;
                int i3 = Tris[i].PointC;

                Vector2 pUva = CreateMesh_UVs_UV(i1);
                Vector2 pUvb = CreateMesh_UVs_UV(i2);
                Vector2 pUvc = CreateMesh_UVs_UV(i3);

                fixedBoundary(ref pUva, ref pUvb, ref pUvc);
                
                if (bFront)
                {
                    uvs.Add(pUva);
                    uvs.Add(pUvb);
                    uvs.Add(pUvc);
                }
                else
                {
                    uvs.Add(pUva);
                    uvs.Add(pUvb);
                    uvs.Add(pUvc);
                }

                idx++;
            }

            mesh.uv = uvs.ToArray();
        }

        /// <summary>
        /// Makes the same four-way split on UVs alone, with plain midpoints and children in the
        /// same order as the vector version.
        /// </summary>
        void triangleDivide(int depth, List<Vector2> uv, Vector2 a, Vector2 b, Vector2 c)
        {
            if (depth == 0)
            {
                fixedBoundary(ref a, ref b, ref c);
                
                uv.Add(a);
                uv.Add(b);
                uv.Add(c);
            }
            else
            {
                Vector2 d = (a + b) / 2;
                Vector2 e = (b + c) / 2;
                Vector2 f = (c + a) / 2;
                depth--;
                triangleDivide(depth, uv, a, d, f);
                triangleDivide(depth, uv, d, b, e);
                triangleDivide(depth, uv, f, e, c);

                triangleDivide(depth, uv, d, e, f);
            }
        }

        /// <summary>
        /// If two u values are above 0.5 and one is below, the low one gets +1. If one is above and
        /// two are below, the two low ones get +1. For example, 0.98, 0.02, 0.03 becomes 0.98,
        /// 1.02, 1.03. Any u exactly at 0.5 leaves all three unchanged.
        /// </summary>
        public void fixedBoundary(ref Vector2 txA, ref Vector2 txB, ref Vector2 txC)
        {
            if (txA.x > 0.5f && txB.x > 0.5f && txC.x < 0.5)
            {
                txC.x += 1.0f;
            }
            else if (txB.x > 0.5f && txC.x > 0.5f && txA.x < 0.5)
            {
                txA.x += 1.0f;
            }
            else if (txA.x > 0.5f && txC.x > 0.5f && txB.x < 0.5)
            {
                txB.x += 1.0f;
            }
            else if (txA.x > 0.5f && txB.x < 0.5f && txC.x < 0.5)
            {
                txB.x += 1.0f;
                txC.x += 1.0f;
            }
            else if (txB.x > 0.5f && txA.x < 0.5f && txC.x < 0.5)
            {
                txA.x += 1.0f;
                txC.x += 1.0f;
            }
            else if (txC.x > 0.5f && txA.x < 0.5f && txB.x < 0.5)
            {
                txA.x += 1.0f;
                txB.x += 1.0f;
            }
        }

        public Vector2 CreateMesh_UVs_UV(int ndx)
        {
            return getUV(Hexes[ndx].position);
        }

        public Vector2 CreateMesh_UVs_UV(Vector3 pos)
        {
            return getUV(pos);
        }

        /// <summary>
        /// Uses the same mapping as HexPlanet.PosToUv. Length is ignored, so vertices already moved
        /// by UpdateFogHeight keep their UV.
        /// </summary>
        public Vector2 getUV(Vector3 p)
        {
            p.Normalize();
            float u = 0.5f + Mathf.Atan2(p.z, p.x) / (2 * Mathf.PI);
            float v = 0.5f - Mathf.Asin(p.y) / Mathf.PI;
            return new Vector2(u, v);
        }

        /// <summary>
        /// Works like HexPlanet.GetPosition but is scaled to Radius, so (0.5, 0.5) gives (35, 0, 0)
        /// at the default radius.
        /// </summary>
        public Vector3 getPosition(Vector2 uv)
        {
            uv.x = 1.0f - uv.x;
            uv.y = 1.0f - uv.y;

            float u = 2.0000f * Mathf.PI * uv.x - 0.5f * Mathf.PI;
            float v = Mathf.PI * uv.y;

            float x = Mathf.Sin(u) * Mathf.Sin(v);
            float z = Mathf.Cos(u) * Mathf.Sin(v);
            float y = -Mathf.Cos(v);
            Vector3 newPos = new Vector3(x, y, z);
            newPos.Normalize();
            newPos *= Radius;
            return newPos;
        }
    }
}
