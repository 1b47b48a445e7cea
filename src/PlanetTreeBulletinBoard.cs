/*
 * Keeps trees tagged PlanetTree upright on the sphere and turned with respect to the camera. They
 * are found once in Start. Each fixed step detaches them from their parent, points each tree's
 * forward outward from the planet centre, then rotates it about that axis so its down side faces
 * the camera's direction along the surface. QuaternionFromMatrix turns a rotation matrix into a
 * quaternion.
 */
using UnityEngine;

public class PlanetTreeBulletinBoard : MonoBehaviour 
{
    protected GameObject[] mPlanetTrees;
	// Use this for initialization
	void Start () 
    {
        mPlanetTrees = GameObject.FindGameObjectsWithTag("PlanetTree");
	}
	
    void FixedUpdate () 
    {
        foreach (GameObject item in mPlanetTrees)
		{
            Transform mParentTransform = item.transform.parent;
            if (mParentTransform)
            {
                // DetachChildren moves every child of that parent to the root while keeping their
                // world positions.
                mParentTransform.DetachChildren();
            }
 
			item.transform.forward = item.transform.position.normalized;
            Quaternion qua = item.transform.rotation;
            // Projects the camera direction onto the tree's outward axis; subtracting that
            // projection leaves only the part tangent to the surface.
            Vector3 NewUp = item.transform.position.normalized * Vector3.Dot(Camera.main.transform.position.normalized, item.transform.position.normalized);
            Vector3 xff = (Camera.main.transform.position.normalized - NewUp);
            xff.Normalize();
            Quaternion quanew = Quaternion.FromToRotation(-item.transform.up, xff);
            item.transform.rotation = quanew * qua;
        }
	}
	
	public static Quaternion QuaternionFromMatrix(Matrix4x4 m) 
	{
        Quaternion q = new Quaternion();
        // The size of each component comes from the matrix diagonal. w is kept non-negative, and
        // the other signs are taken from the off-diagonal differences below.
        q.w = Mathf.Sqrt(Mathf.Max(0, 1 + m[0, 0] + m[1, 1] + m[2, 2])) / 2;
        q.x = Mathf.Sqrt(Mathf.Max(0, 1 + m[0, 0] - m[1, 1] - m[2, 2])) / 2;
        q.y = Mathf.Sqrt(Mathf.Max(0, 1 - m[0, 0] + m[1, 1] - m[2, 2])) / 2;
        q.z = Mathf.Sqrt(Mathf.Max(0, 1 - m[0, 0] - m[1, 1] + m[2, 2])) / 2;
        q.x *= Mathf.Sign(q.x * (m[2, 1] - m[1, 2]));
        q.y *= Mathf.Sign(q.y * (m[0, 2] - m[2, 0]));
        q.z *= Mathf.Sign(q.z * (m[1, 0] - m[0, 1]));
        return q;
    }
}
