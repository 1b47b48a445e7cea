/*
 * Builds a sphere of tiles. Create starts from twelve tiles and twenty triangles, splits the
 * triangles a given number of times, scales every tile to Radius, and then orders each tile's
 * triangles around it. The tiles in Hexes are the triangle corners, and the centers of a tile's
 * triangles form its polygon. Triangles find their edge neighbours through a dictionary keyed by
 * an edge's two tile indices, and subdivide depends on those links. The finished planet feeds
 * meshes, maps surface points to tiles through spherical UVs, and intersects rays with the sphere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Planet
{
    //
    // HexPlanet class
    //
    public class HexPlanet
    {
        // Hex sphere parameters
        public float Radius = 35.0f;

        // Geometric data containers
        public List<HexTile> Hexes = new List<HexTile>();  // all the vertices (aka centers of hexagonal/pentagonal tiles)
        /// <summary>
        /// subdivide replaces this list with a new one, so a reference held from before a pass goes
        /// stale.
        /// </summary>
        public List<HexTri> Tris = new List<HexTri>();    // all the triangles that intersect the hexagonal tiles

        /// <summary>
        /// Maps an edge key to the triangles made so far on that edge. FindTriNeighbor links the
        /// first two and ignores any later ones.
        /// </summary>
        Dictionary<int, List<HexTri>> RecordSharedEdgeTris = new Dictionary<int, List<HexTri>>();
        /// <summary>
        /// Holds the edge keys already split in the current subdivide pass, so the two triangles on
        /// an edge split it only once.
        /// </summary>
        Dictionary<int, int> RecordEdgeHasHandle = new Dictionary<int, int>();

        public HexPlanet()
        {            
        }

        /// <summary>
        /// Gives the same key in either order: smaller index times 100000 plus the larger, so (7,
        /// 3) and (3, 7) both give 300007. Keys stay distinct only while indices are below 100000.
        /// </summary>
        int MakeKeyForEdge(int a, int b)
        {
            int _a = a, _b = b;
            if (b < a)
            {
                _a = b;
                _b = a;
            }

            return _a * 100000 + _b;
        }

        /* Create
         * Create all geometry for the HexPlanet object, including vertices, edges and faces
         */
        public void Create(int subdvideDepth)
        {
            // Start with a basic icosahedron grid
            buildLevel0();

            // Each pass adds one tile per triangle and triples the triangle count: 12 tiles and 20
            // triangles become 32 and 60, then 92 and 180.
            for (int i = 0; i < subdvideDepth; ++i)
                subdivide();

            // New tiles are placed at triangle centers of the unprojected mesh. Projection must
            // come before sortEdges, whose angles and polygons use the projected positions.
            ProjectToSphere();

            // For each hex tile, sort the adjacent triangles in clockwise (?) order
            sortEdges();
        }

        public virtual HexTile CreateHexTile(int index, Vector3 pos) { return new HexTile(this, index, pos); }

        /// <summary>
        /// Registers the triangle in all three tiles' tris lists and links it to triangles already
        /// sharing its edges. Its index must equal its slot in the list it joins, because the
        /// neighbour fields store indices that subdivide looks up in Tris.
        /// </summary>
        HexTri CreateHexTri(int index, int a, int b, int c)
        {
            var tri = new HexTri(this, index, a, b, c);
            Hexes[tri.PointA].tris.Add(tri);
            Hexes[tri.PointB].tris.Add(tri);
            Hexes[tri.PointC].tris.Add(tri);

            FindTriNeighbor(tri, tri.PointA, tri.PointB, ref tri.TriAB);
            FindTriNeighbor(tri, tri.PointB, tri.PointC, ref tri.TriBC);
            FindTriNeighbor(tri, tri.PointC, tri.PointA, ref tri.TriCA);

            return tri;
        }

        /// <summary>
        /// Creates and stores an empty list on first use, so callers can add to the returned list
        /// and the change persists.
        /// </summary>
        public List<HexTri> GetSharedEdgeTris(int from, int to)
        {
            int key = MakeKeyForEdge(from, to);
            if (!RecordSharedEdgeTris.ContainsKey(key))
            {
                var _trisArray = new List<HexTri>();
                RecordSharedEdgeTris[key] = _trisArray;
            }

            return RecordSharedEdgeTris[key];
        }

        /// <summary>
        /// The first triangle on an edge is only recorded. When a second arrives, the stored
        /// triangle's field for the matching edge gets the new index, and the new triangle's field
        /// gets the stored one's index. A third triangle is ignored. Example: triangle 1 (1,2,0)
        /// and triangle 6 (10,2,1) share edge 1-2, so triangle 1's TriAB becomes 6 and triangle 6's
        /// TriBC becomes 1.
        /// </summary>
        void FindTriNeighbor(HexTri hexTri, int from, int to, ref int neighborTriID)
        {
            var _trisArray = GetSharedEdgeTris(from, to);
            if (_trisArray.Count==0)
            {
                _trisArray.Add(hexTri);
            }
            else if (_trisArray.Count == 1)
            {
                var _tri = _trisArray[0];
                
                var _circle1Edge = MakeKeyForEdge(from, to);

                if (_circle1Edge == MakeKeyForEdge(_tri.PointA, _tri.PointB))
                    _tri.TriAB = hexTri.Index;

                if( _circle1Edge==(MakeKeyForEdge(_tri.PointB, _tri.PointC)) )
                    _tri.TriBC = hexTri.Index;

               if(_circle1Edge==MakeKeyForEdge(_tri.PointC, _tri.PointA))
                    _tri.TriCA = hexTri.Index;

                neighborTriID = _tri.Index;
                _trisArray.Add(hexTri);
            }
        }

        /// <summary>
        /// All tiles are added before any triangle, because CreateHexTri indexes Hexes to register
        /// itself.
        /// </summary>
        protected void buildLevel0()
        {
            Hexes.Clear();

            Hexes.Add(CreateHexTile(Hexes.Count, new Vector3(0.723606f, 0f, 1.17082f)));
            Hexes.Add(CreateHexTile(Hexes.Count, new Vector3(0f, 1.17082f, 0.723606f)));
            Hexes.Add(CreateHexTile(Hexes.Count, new Vector3(-0.723606f, 0f, 1.17082f)));
            Hexes.Add(CreateHexTile(Hexes.Count, new Vector3(0f, -1.17082f, 0.723606f)));
            Hexes.Add(CreateHexTile(Hexes.Count, new Vector3(0.723606f, 0f, -1.17082f)));
            Hexes.Add(CreateHexTile(Hexes.Count, new Vector3(0f, -1.17082f, -0.723606f)));
            Hexes.Add(CreateHexTile(Hexes.Count, new Vector3(-0.723606f, 0f, -1.17082f)));
            Hexes.Add(CreateHexTile(Hexes.Count, new Vector3(0f, 1.17082f, -0.723606f)));
            Hexes.Add(CreateHexTile(Hexes.Count, new Vector3(1.17082f, -0.723606f, 0f)));
            Hexes.Add(CreateHexTile(Hexes.Count, new Vector3(1.17082f, 0.723606f, 0f)));
            Hexes.Add(CreateHexTile(Hexes.Count, new Vector3(-1.17082f, 0.723606f, 0f)));
            Hexes.Add(CreateHexTile(Hexes.Count, new Vector3(-1.17082f, -0.723606f, 0f)));

            ////Add Tris
            Tris.Add(CreateHexTri(Tris.Count, 5, 11, 6));
            Tris.Add(CreateHexTri(Tris.Count, 1, 2, 0));
            Tris.Add(CreateHexTri(Tris.Count, 0, 2, 3));
            Tris.Add(CreateHexTri(Tris.Count, 5, 6, 4));
            Tris.Add(CreateHexTri(Tris.Count, 4, 6, 7));
            Tris.Add(CreateHexTri(Tris.Count, 9, 1, 0));
            Tris.Add(CreateHexTri(Tris.Count, 10, 2, 1));
            Tris.Add(CreateHexTri(Tris.Count, 2, 10, 11));
            Tris.Add(CreateHexTri(Tris.Count, 11, 3, 2));
            Tris.Add(CreateHexTri(Tris.Count,  8, 9, 0 ));
            Tris.Add(CreateHexTri(Tris.Count,  0, 3, 8 ));
            Tris.Add(CreateHexTri(Tris.Count,  11, 10, 6 ));
            Tris.Add(CreateHexTri(Tris.Count,  4, 7, 9 ));
            Tris.Add(CreateHexTri(Tris.Count,  9, 8, 4 ));
            Tris.Add(CreateHexTri(Tris.Count,  7, 6, 10 ));
            Tris.Add(CreateHexTri(Tris.Count,  1, 9, 7 ));
            Tris.Add(CreateHexTri(Tris.Count,  10, 1, 7 ));
            Tris.Add(CreateHexTri(Tris.Count,  5, 4, 8 ));
            Tris.Add(CreateHexTri(Tris.Count,  3, 11, 5 ));
            Tris.Add(CreateHexTri(Tris.Count,  8, 3, 5 ));
        }

        // Set the position of all hexes / tiles to the sphere of the proper radius
        public void ProjectToSphere()
        {
            // Rescales each position in place to length Radius and keeps its direction. The tile's
            // normalize value is not touched here.
            for (int i = 0; i < Hexes.Count; ++i)
            {
                var hex = Hexes[i];
                hex.position.Normalize();
                hex.position *= Radius;
            }
        }
        /// <summary>
        /// Writes three unshared vertices per triangle in Tris order, so triangle i uses vertices
        /// 3i to 3i+2. CreateMesh_UVs writes its UVs in the same layout.
        /// </summary>
        public virtual void CreateMesh_Vertices_Normals_Triangles(ref Mesh mesh, bool bFront = true)
        {
            List<Vector3> vertices = new List<Vector3>();
            List<Vector3> normals = new List<Vector3>();
            List<int> tris = new List<int>();

            for (int i = 0; i < Tris.Count; ++i)
            {
                vertices.Add(Hexes[Tris[i].PointA].position);
                normals.Add(Hexes[Tris[i].PointA].normalize);
                tris.Add(i * 3);

                vertices.Add(Hexes[Tris[i].PointB].position);
                normals.Add(Hexes[Tris[i].PointB].normalize);
                tris.Add(i * 3 + 1);

                vertices.Add(Hexes[Tris[i].PointC].position);
                normals.Add(Hexes[Tris[i].PointC].normalize);
                tris.Add(i * 3 + 2);
            }

            mesh.vertices = vertices.ToArray();
            mesh.normals = normals.ToArray();
            mesh.triangles = tris.ToArray();
        }
        /// <summary>
        /// Gives each triangle one atlas cell chosen by its corners' terrain. The kinds are read as
        /// a base-5 number in the order A, C, B: for example, A=1, C=2, B=3 give 25+10+3 = 38. At
        /// 12 cells per row, 38 falls in row 3, column 2. Distinct combinations get distinct cells
        /// only while every kind is between 0 and 4.
        /// </summary>
        public virtual void CreateMesh_UVs(ref Mesh mesh, bool bFront = true)
        {
            List<Vector2> uvs = new List<Vector2>();

            int _texSize = 12;
            for (int i = 0; i < Tris.Count; ++i)
            {
                int _kindA = (int)Hexes[(Tris[i].PointA)].terrain;
                int _kindC = (int)Hexes[(Tris[i].PointC)].terrain;
                int _kindB = (int)Hexes[(Tris[i].PointB)].terrain;

                int _kind = _kindA * 5 * 5 + _kindC * 5 + _kindB;

                int _height = _kind / _texSize;
                int _width = _kind % _texSize;

                float _textureStep = 0.08300781f;

                Vector2 _textureCenter = new Vector2(0.5000f, 0.94999f);
                Vector2 _texturePointA = new Vector2(0.8897f, 0.2750f);
                Vector2 _texturePointC = new Vector2(0.1103f, 0.2750f);

                // With step s, x becomes (local x + column)·s and y becomes 1 − (local y + row)·s.
                // This puts row 0 at the top of the texture, since Unity's v runs bottom-up.
                _textureCenter.x = _textureCenter.x * _textureStep + _width * _textureStep;
                _textureCenter.y = _textureCenter.y * _textureStep + _height * _textureStep;
                _textureCenter.y = 1 - _textureCenter.y;

                _texturePointA.x = _texturePointA.x * _textureStep + _width * _textureStep;
                _texturePointA.y = _texturePointA.y * _textureStep + _height * _textureStep;
                _texturePointA.y = 1 - _texturePointA.y;

                _texturePointC.x = _texturePointC.x * _textureStep + _width * _textureStep;
                _texturePointC.y = _texturePointC.y * _textureStep + _height * _textureStep;
                _texturePointC.y = 1 - _texturePointC.y;

                // The triangle's first vertex takes the point named center, the second the one
                // named A, and the third the one named C.
                uvs.Add(_textureCenter);
                uvs.Add(_texturePointA);
                uvs.Add(_texturePointC);
            }

            mesh.uv = uvs.ToArray();
        }

        /// <summary>
        /// Rebuilds the triangles around one new tile per old triangle. Tiles first drop their
        /// triangles, because CreateHexTri re-registers the new ones. Every center tile is added,
        /// with its index saved in NextSubTileIndex, before the next loop reads the neighbour's
        /// value. Each shared edge then becomes two triangles, so T triangles with 3T/2 edges
        /// become 3T.
        /// </summary>
        public void subdivide()
        {
            List<HexTri> newTris = new List<HexTri>();

            for (int i = 0; i < Hexes.Count; ++i)
            {
                Hexes[i].tris.Clear();
            }

            for (int i = 0; i < Tris.Count; ++i)
            {
                HexTri It = Tris[i];
                It.NextSubTileIndex = Hexes.Count();
                Vector3 hexCenter = It.getCenter(ref Hexes);
                Hexes.Add(CreateHexTile(Hexes.Count, hexCenter));
            }

            for (int i = 0; i < Tris.Count; ++i)
            {
                HexTri It = Tris[i];
                // TriAB, TriBC and TriCA index the current Tris, so every edge must already have
                // been paired in CreateHexTri.
                CreateNewTri(newTris, It, Tris[It.TriAB], It.PointA, It.PointB);
                CreateNewTri(newTris, It, Tris[It.TriBC], It.PointB, It.PointC);
                CreateNewTri(newTris, It, Tris[It.TriCA], It.PointC, It.PointA);
            }

            Tris.Clear();
            Tris = newTris;

            RecordEdgeHasHandle.Clear();
            return;
        }

        /// <summary>
        /// With C1 as tri's center tile and C2 as the neighbour's center tile, edge A-B becomes (A,
        /// C2, C1) and (C1, C2, B). Each triangle is numbered by dual.Count, so its index matches
        /// its slot in the new list.
        /// </summary>
        protected void CreateNewTri(List<HexTri> dual, HexTri tri, HexTri neighborTri, int pointA, int pointB)
        {
            var _key = MakeKeyForEdge(pointA, pointB); ;
            if (RecordEdgeHasHandle.ContainsKey(_key))
                return;
            RecordEdgeHasHandle[_key] = 0;

            dual.Add(CreateHexTri(dual.Count, pointA, neighborTri.NextSubTileIndex, tri.NextSubTileIndex));
            dual.Add(CreateHexTri(dual.Count, tri.NextSubTileIndex, neighborTri.NextSubTileIndex, pointB));
        }

        //
        // This method orders the border vertices of each hext tile (in clockwise order?)
        //
        public void sortEdges()
        {
            // Every tile needs at least one triangle, since the last one is the reference.
            for (int i = 0; i < Hexes.Count; i++)
            {
                HexTile hex = Hexes[i];

                for (int j = 0; j < hex.tris.Count - 1; j++)
                {
                    // Sort adjacent triangles around hexagonal tile in a clockwise order
                    Vector3 refVector = hex.tris[hex.tris.Count - 1].getCenter(ref Hexes) - hex.position;
                    Vector3 sortedVector = hex.tris[j].getCenter(ref Hexes);
                    Vector3 cmpVector = sortedVector - hex.position;

                    sortedVector.Normalize();
                    refVector.Normalize();
                    cmpVector.Normalize();

                    // Acos gives 0 to π. The sign of the triple product against the center's
                    // outward direction picks the side, and the negative side maps to 2π − angle,
                    // so π/3 there becomes 5π/3.
                    float angle = Mathf.Acos(Vector3.Dot(refVector, cmpVector));
                    float orientation = Vector3.Dot(sortedVector, Vector3.Cross(refVector, cmpVector));

                    if (orientation < 0)
                        angle = Mathf.PI + (Mathf.PI - angle);

                    hex.tris[j].Angle = angle;
                }

                // The reference triangle takes angle 0, and List.Sort then uses HexTri's own
                // comparison. GetPolygon reads the triangles in the resulting order, so it must
                // run after the sort.
                hex.tris[hex.tris.Count - 1].Angle = 0;
                hex.tris.Sort();

                hex.poly = GetPolygon(hex);
            }
        }

        /// <summary>
        /// True when the undirected edge a-b equals any of the three edges of the other triangle,
        /// in either direction.
        /// </summary>
        protected bool edgeMatch(int a, int b, int otherA, int otherB, int otherC)
        {
            if ((a == otherA && b == otherB)
                || (a == otherB && b == otherC)
                || (a == otherC && b == otherA)
                || (b == otherA && a == otherB)
                || (b == otherB && a == otherC)
                || (b == otherC && a == otherA))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Solves |orig + t·dir|² = Radius² and returns the point at the smaller root. On a miss,
        /// result stays zero. Example: orig (0,0,−100), dir (0,0,1), Radius 35 give roots 65 and
        /// 135, so result is (0,0,−35).
        /// </summary>
        public bool rayHitPlanet(Vector3 orig, Vector3 dir, out Vector3 result)
        {
            result = new Vector3();
            
            // works fine for a sphere located at the origin
            Vector3 center = Vector3.zero;

            // get the intersection with the normal sphere centered at the origin
            Vector3 L = orig - center;
            float a = Vector3.Dot(dir, dir);
            float b = 2 * Vector3.Dot(dir, L);
            float c = Vector3.Dot(L, L) - (Radius * Radius);
            float x = 0, x1 = 0;

            if (!solveQuadratic(a, b, c, out x, out x1)) return false;

            result = orig + dir * x;

            return true;
        }

        /// <summary>
        /// True only for two distinct roots, so a ray that just touches the sphere counts as a
        /// miss.
        /// </summary>
        public bool rayHitPlanet2(Vector3 orig, Vector3 dir)
        {
            Vector3 center = Vector3.zero;

            // get the intersection with the normal sphere centered at the origin
            Vector3 L = orig - center;
            float a = Vector3.Dot(dir, dir);
            float b = 2 * Vector3.Dot(dir, L);
            float c = Vector3.Dot(L, L) - (Radius * Radius);
            float x = 0, x1 = 0;

            if (!solveQuadratic(a, b, c, out x, out x1)) return false;

            return (x == x1) ? false : true;
        }


        /// <summary>
        /// With two roots, q = −½(b ± √discr), taking the sign of b, and then x0 = q/a and x1 =
        /// c/q. This avoids subtracting nearly equal values. The roots come out with x0 ≤ x1.
        /// </summary>
        protected bool solveQuadratic(float a, float b, float c, out float x0, out float x1)
        {
            x0 = x1 = 0;

            float discr = b * b - 4 * a * c;
            if (discr < 0) return false;

            else if (discr == 0) x0 = x1 = -0.5f * b / a;

            else
            {
                float q = (b > 0) ? -.5f * (b + Mathf.Sqrt(discr)) : -0.5f * (b - Mathf.Sqrt(discr));
                x0 = q / a;
                x1 = c / q;
            }

            if (x0 > x1)
            {
                float tmp = x0;
                x0 = x1;
                x1 = tmp;
            }

            return true;
        }

        /// <summary>
        /// Picks the tile whose normalize value has the largest dot product with the point's
        /// direction. It then returns that index only if HexMapUtil.IntersectPolygon accepts the
        /// point's UV against the tile's poly corners in UV space; otherwise it returns −1. poly is
        /// filled by sortEdges.
        /// </summary>
        public int getHexIndexFromPoint(Vector3 surfPos)
        {
            Vector3 sp = surfPos;
            sp = sp.normalized;
            int found = -1;
            float dot = 0.0f;

            for (int i = 0; i < Hexes.Count; ++i)
            {
                if (Hexes[i] != null)
                {
                    //  the dot product will be greatest for the closest hex center point
                    float dt = Vector3.Dot(Hexes[i].normalize, sp);
                    if (found == -1)
                    {
                        found = i;
                        dot = dt;
                    }
                    else if (dt > dot)
                    {
                        found = i;
                        dot = dt;
                    }
                }
            }
            
            if (found != -1)
            {
                List<Vector3> _hexPoly = Hexes[found].poly;
                Vector2[] _hexPolyUtil = new Vector2[_hexPoly.Count];
                List<Vector2> _hexPolyList = new List<Vector2>();
                Vector2 _spUv = PosToUv(sp);
                // For example, a corner at u 0.97 with the point at u 0.02 becomes −0.03.
                for (int k = 0; k < _hexPoly.Count; ++k)
                {
                    _hexPolyUtil[k] = PosToUv(_hexPoly[k]);
                    // Keep corners on the same side of the u seam as the query point.
                    if (_hexPolyUtil[k].x - _spUv.x > 0.5f)
                        _hexPolyUtil[k].x -= 1.0f;
                    else if (_spUv.x - _hexPolyUtil[k].x > 0.5f)
                        _hexPolyUtil[k].x += 1.0f;
                    _hexPolyList.Add(_hexPolyUtil[k]);
                }
                
                if (HexMapUtil.IntersectPolygon(_hexPolyList.ToArray(), _spUv))
                {
                    return found;
                }
            }

            return -1;
        }

        /// <summary>
        /// Equirectangular mapping: u = 0.5 + atan2(z, x)/2π and v = 0.5 − asin(y)/π, so v is 0 at
        /// +y. For example, (1,0,0) maps to (0.5, 0.5) and (0,0,1) maps to (0.75, 0.5).
        /// </summary>
        public Vector2 PosToUv(Vector3 p)
        {
            p.Normalize();
            float u = 0.5f + Mathf.Atan2(p.z, p.x) / (2 * Mathf.PI);
            float v = 0.5f - Mathf.Asin(p.y) / Mathf.PI;
            return new Vector2(u, v);
        }

        /// <summary>
        /// The corners are the tile's triangle centers in its tris order, placed at Radius +
        /// offset.
        /// </summary>
        public List<Vector3> GetPolygon(HexTile tile, float offset = 0.0f)
        {
            List<Vector3> hexPolygon = new List<Vector3>();

            for (int i = 0; i < tile.tris.Count; i++)
            {
                Vector3 pos = tile.tris[i].getCenter(ref Hexes);
                pos.Normalize();
                pos *= (Radius + offset);
                hexPolygon.Add(pos);
            }

            return hexPolygon;
        }

        /// <summary>
        /// Collects each other tile index on the tile's triangles once, in the order first met.
        /// </summary>
        public List<int> GetNeighbors(int tileNdx)
        {
            List<int> neighbors = new List<int>();

            List<HexTri> tris;
            tris = Hexes[tileNdx].tris;

            for (int i = 0; i < tris.Count; i++)
            {
                int hexNdx;

                hexNdx = tris[i].PointA;
                if (hexNdx != tileNdx && !neighbors.Contains(hexNdx))
                    neighbors.Add(hexNdx);

                hexNdx = tris[i].PointB;
                if (hexNdx != tileNdx && !neighbors.Contains(hexNdx))
                    neighbors.Add(hexNdx);


                hexNdx = tris[i].PointC;
                if (hexNdx != tileNdx && !neighbors.Contains(hexNdx))
                    neighbors.Add(hexNdx);
            }

            return neighbors;
        }

        public static Vector2 GetUV(Vector3 p)
        {
            p.Normalize();
            float u = 0.5f + Mathf.Atan2(p.z, p.x) / (2 * Mathf.PI);
            float v = 0.5f - Mathf.Asin(p.y) / Mathf.PI;
            return new Vector2(u, v);
        }

        /// <summary>
        /// Exact inverse of GetUV, returning a unit vector. For example, (0.5, 0.5) gives (1,0,0)
        /// and (0.75, 0.5) gives (0,0,1).
        /// </summary>
        public static Vector3 GetPosition(Vector2 uv)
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
            return newPos;
        }
    }
}
