/*
 * Forwards toTarget to the PlanetMove on mMoveObject, which Start finds; calls made before Start
 * find mMove still null.
 */
using UnityEngine;

public class TestMove: MonoBehaviour
{
	public GameObject mMoveObject;
	
	protected PlanetMove mMove;
	
	void Start ()
	{
		mMove = mMoveObject.GetComponent<PlanetMove>();
	}
	public void toTarget(Vector3	target)
	{
		mMove.toTarget(target);
	}
	void Update ()
	{

	}
}
