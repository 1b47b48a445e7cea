// Stand-in for the Vectrosity plug-in (its old global API): a VectorLine holds its points, look and an object in the
// scene (vectorObject); MakeSpline fills the points along a curve. Nothing is rasterised, so Draw3D has no work.
using UnityEngine;

public enum LineType { Continuous, Discrete }

public enum Joins { Fill, Weld, None }

public class VectorLine
{
    /// <summary>The layer 3D lines are drawn on.</summary>
    public static int vectorLayer3D = 31;
    static Camera s_Camera;

    public readonly GameObject vectorObject;
    readonly Vector3[] m_Points;
    readonly Material m_Material;
    readonly float m_Width;
    readonly LineType m_LineType;
    readonly Joins m_Joins;

    public VectorLine(string name, Vector3[] points, Material material, float width, LineType lineType, Joins joins)
    {
        vectorObject = new GameObject(name);
        vectorObject.layer = vectorLayer3D;
        m_Points = points;
        m_Material = material;
        m_Width = width;
        m_LineType = lineType;
        m_Joins = joins;
    }

    public static void SetCamera(Camera camera) => s_Camera = camera;

    public int layer
    {
        get => vectorObject.layer;
        set => vectorObject.layer = value;
    }

    /// <summary>Whether the line is shown (its object stays active either way).</summary>
    public bool active = true;

    /// <summary>Puts segments + 1 points along a curve through the given points (back to the first one when loop).</summary>
    public void MakeSpline(Vector3[] splinePoints, int segments, bool loop)
    {
        for (int i = 0; i <= segments && i < m_Points.Length; i++) m_Points[i] = iTween.Spline(splinePoints, i / (float)segments, loop);
    }

    public void Draw3D() { }
}
