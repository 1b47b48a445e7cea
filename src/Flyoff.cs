/*
 * Sends objects along random three-point iTween paths while they spin, then runs a finish callback
 * and removes them. FlyToFace arcs a target toward the main camera and ends in DestroySelf. The
 * two FlyOutofField versions toss it up and outward, ending in DestroySoldiers or DestroySelf.
 * iTween calls the oncomplete method by name on the target, so it runs only if the target has a
 * Flyoff component. The callback lives in one static field, so starting another flight first
 * replaces the earlier callback.
 */
using UnityEngine;

public class Flyoff : MonoBehaviour 
{
    public Vector3[] path = new Vector3[3];
    public static Executor.OnExecuteFinishCallback mFunc = null;

    void Start() {
        path = new Vector3[4];
    }

    void Update() {

    }

    [ContextMenu("Rotate")]
    public static void RotatingFly(GameObject target) {
        // The axis and amount come from a random direction scaled by 360. The loop type keeps the
        // object spinning for as long as the tween lives.
        iTween.RotateBy(target, iTween.Hash("amount", Random.onUnitSphere * 360, "speed", 80f, "looptype", iTween.LoopType.loop));
    }

    [ContextMenu("FlyToFace")]
    public static void FlyToFace(GameObject target, Executor.OnExecuteFinishCallback func = null)
    {
        mFunc = func;
        RotatingFly(target);
        //Ballistic move from current position to target.

        //Set the first point of the path at the current target position.
        float dist = Random.Range(10,25);
        Vector3[] path = new Vector3[3];
        // This lowered end point only shapes the arc's control point, because path[2] is
        // overwritten with the camera position below. Example: target at (0,0,0), camera at
        // (0,10,-20), dist 15 gives a lowered end of (0,-5,-20), a control point of (r, 27.5,
        // -10), and a final end of (0,10,-20).
        path[path.Length - 1] = Camera.main.transform.position - Vector3.up * dist;
        path[0] = target.transform.position;

        //Second point of the path is the midpoint between the start and end point.
        //To be higher than the mid point it will be translated 30m upwards.
        float rRange = Random.Range(-10, 10);
        path[1] = (target.transform.position + path[path.Length - 1]) / 2 + Vector3.up * 30 + Vector3.right * rRange;
        
		path[2] = Camera.main.transform.position;
        
        iTween.MoveTo(target, iTween.Hash("path", path, "speed", 200f, "movetopath", true, "easetype", iTween.EaseType.linear, "oncomplete", "DestroySelf", "oncompletetarget", target));
    }

    [ContextMenu("FlyOutofField")]
    public static void FlyOutofField(GameObject target, float speed = 5f, Executor.OnExecuteFinishCallback func = null)
    {
        mFunc = func;
        RotatingFly(target);
        //Fly ballistic.
        Vector3[] path = new Vector3[3];
        //random dir;
        Vector3 dir = Random.onUnitSphere * 8 +  target.transform.position;
        dir.y = Random.Range(4, 8);

        path[path.Length - 1] = dir;
        path[0] = target.transform.position;
        float rRange = Random.Range(-5, 5);
        path[1] = (target.transform.position + path[path.Length - 1]) / 2 + Vector3.up * 2.5f + Vector3.right * rRange;
        path[2] = dir;
        
        // Ends in DestroySoldiers, which returns the object to the pool rather than destroying it.
        iTween.MoveTo(target, iTween.Hash("path", path, "speed", speed, "movetopath", true, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "DestroySoldiers", "oncompletetarget", target));
    }

    public void FlyOutofField(float speed = 5f, Executor.OnExecuteFinishCallback func = null)
    {
        mFunc = func;
        RotatingFly(gameObject);
        //Fly ballistic.
        Vector3[] path = new Vector3[3];
        //random dir;
        Vector3 dir = Random.onUnitSphere * 1.5f + gameObject.transform.position;
        // Float overload, so the height can be anywhere from 4.5 to 8. The integer Range(-1, 1)
        // below only returns -1 or 0.
        dir.y = Random.Range(4.5f, 8);

        path[path.Length - 1] = dir;
        path[0] = gameObject.transform.position;
        float rRange = Random.Range(-1, 1);
        path[1] = (gameObject.transform.position + path[path.Length - 1]) / 2 + Vector3.up * 0.5f + Vector3.right * rRange;
        path[2] = dir;

        iTween.MoveTo(gameObject, iTween.Hash("path", path, "speed", speed, "movetopath", true, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "DestroySelf", "oncompletetarget", gameObject));
    }

    public void DestroySelf()
    {
        if(mFunc != null)
        {
            // The field is cleared before the call. If the callback starts a new flight, the
            // callback that flight stores is then not wiped out afterward.
            Executor.OnExecuteFinishCallback func = mFunc;
            mFunc = null;
            func(null);
        }
        Destroy(gameObject);
    }

    public void DestroySoldiers()
    {
        if (mFunc != null)
        {
            Executor.OnExecuteFinishCallback func = mFunc;
            mFunc = null;
            func(null);
        }
        // Hands the object back to the pool from Scene.GetPool instead of destroying it, so it can
        // be reused.
        Scene.GetPool().Despawn(transform, Scene.GetPool().transform);
    }
	
}
