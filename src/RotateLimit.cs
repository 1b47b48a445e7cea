/*
 * Computes the four corners of an XZ rectangle of size m_Range centred on the object's position.
 * This runs on Start and whenever the editor draws the selected gizmo, a yellow box of m_Range in
 * local space.
 */
using UnityEngine;

public class RotateLimit : MonoBehaviour {
    public Vector3 m_Range = Vector3.zero;
    public Vector3 m_LB = Vector3.zero;
    public Vector3 m_RB = Vector3.zero;
    public Vector3 m_LT = Vector3.zero;
    public Vector3 m_RT = Vector3.zero;
	// Use this for initialization
	void Start () {
        UpdatePos();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    void UpdatePos()
    {
        // Uses half extents: m_Range (10,0,4) at the origin gives m_LB (-5,0,-2) and m_RT (5,0,2).
        float x = m_Range.x/2;
        float z = m_Range.z/2;
        m_LB = transform.position + new Vector3(-x,0,-z);
        m_LT = transform.position + new Vector3(-x, 0, z);
        m_RB = transform.position + new Vector3(x, 0, -z);
        m_RT = transform.position + new Vector3(x, 0, z);
    }

    void OnDrawGizmosSelected() {
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = Color.yellow;
        Gizmos.DrawCube(new Vector3(0, 0, 0), m_Range);
        UpdatePos();
    }
}
