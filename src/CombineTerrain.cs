/*
 * Merges the enabled meshes under this object into one new child mesh per shared material. Combine
 * groups the mesh filters by their renderer's material and moves each mesh's vertices into this
 * object's local space. It appends the triangles with shifted indices, hides the source renderers,
 * and adds a child that draws the merged mesh.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Put on the root of terrain tiles: Combine merges the tiles' meshes into one mesh per material
/// under this root, so the ground draws in a few batches. Curve is the drop-in curve of the
/// battle's tiles.
/// </summary>
public class CombineTerrain : MonoBehaviour
{
    public AnimationCurve Curve;

    public void Combine()
    {
        // Groups by material instance, so two tiles whose materials merely look alike still get
        // separate meshes.
        Dictionary<Material, List<MeshFilter>> byMaterial = new Dictionary<Material, List<MeshFilter>>();
        foreach (MeshFilter filter in GetComponentsInChildren<MeshFilter>())
        {
            MeshRenderer render = filter.GetComponent<MeshRenderer>();
            // A filter with no mesh, no renderer, a disabled renderer or no material is left
            // untouched.
            if (filter.sharedMesh == null || render == null || !render.enabled || render.sharedMaterial == null)
            {
                continue;
            }
            if (!byMaterial.ContainsKey(render.sharedMaterial))
            {
                byMaterial[render.sharedMaterial] = new List<MeshFilter>();
            }
            byMaterial[render.sharedMaterial].Add(filter);
        }

        Matrix4x4 toLocal = transform.worldToLocalMatrix;
        foreach (KeyValuePair<Material, List<MeshFilter>> kv in byMaterial)
        {
            List<Vector3> vertices = new List<Vector3>();
            List<int> triangles = new List<int>();
            foreach (MeshFilter filter in kv.Value)
            {
                // Maps points in the tile's local space to this object's local space. With the
                // root at world (10,0,0) and an unrotated, unscaled tile at (12,0,0), the tile's
                // origin becomes (2,0,0).
                Matrix4x4 m = toLocal * filter.transform.localToWorldMatrix;
                // This tile's indices start after the vertices already gathered: after a 4-vertex
                // tile, index 0 of the next tile becomes 4.
                int first = vertices.Count;
                foreach (Vector3 v in filter.sharedMesh.vertices)
                {
                    vertices.Add(m.MultiplyPoint3x4(v));
                }
                foreach (int t in filter.sharedMesh.triangles)
                {
                    triangles.Add(first + t);
                }
                // The source renderer is turned off so the tile is not drawn twice; the tile
                // object itself stays.
                filter.GetComponent<MeshRenderer>().enabled = false;
            }

            Mesh mesh = new Mesh();
            mesh.name = "Combined " + kv.Key.name;
            mesh.vertices = vertices.ToArray();
            // Vertices go in before triangles, since Unity checks each index against the current
            // vertex count.
            mesh.triangles = triangles.ToArray();
            GameObject combined = new GameObject(mesh.name);
            combined.transform.parent = transform;
            // An identity local transform keeps the moved vertices where they were in the world.
            combined.transform.localPosition = Vector3.zero;
            combined.transform.localRotation = Quaternion.identity;
            combined.transform.localScale = Vector3.one;
            combined.AddComponent<MeshFilter>().sharedMesh = mesh;
            combined.AddComponent<MeshRenderer>().sharedMaterial = kv.Key;
        }
    }
}
