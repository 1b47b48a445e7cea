/*
 * Tracks a carrier's trip out and back, with three carried units and their action state machines.
 * Arriving forward sets all three machines to idle. Arriving back destroys the whole carrier.
 */
using UnityEngine;

public class CarrierControl : MonoBehaviour
{
    protected enum Status
    {
        Forward,
        ForwardArrive,
        Backward,
        BackwardArrive,
    }

    Status status;

    public CarrierProduct Car1;
    public ActionFSM A1;

    public CarrierProduct Car2;
    public ActionFSM A2;

    public CarrierProduct Car3;
    public ActionFSM A3;

    // Use this for initialization
	void Awake ()
    {
        status = Status.Forward;
    }

    public void OnForward() { }

    /// <summary>
    /// All three ActionFSM fields must be assigned, or this throws on the first null.
    /// </summary>
    public void OnForwardArrive() 
    {
        status = Status.ForwardArrive;
        A1.mState = ActionFSM.ActionState.Idle;
        A2.mState = ActionFSM.ActionState.Idle;
        A3.mState = ActionFSM.ActionState.Idle;
    }

    public void OnBackward() { }

    public void OnBackwardArrive() 
    {
        status = Status.BackwardArrive;
        // The status set just before is lost with the object.
        Destroy(gameObject);
    }
}
