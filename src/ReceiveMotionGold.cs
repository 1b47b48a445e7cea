/*
 * Gold variant of the collection motion; its join point is the random square point chosen by
 * ReceiveMotion, returned unchanged.
 */
using UnityEngine;

public class ReceiveMotionGold : ReceiveMotion {
	
	
	public ReceiveMotionGold()
	{
		
	}
	
	protected override Vector3 GetJoinPosition()
	{
		Vector3 JoinPosition = Vector3.zero;
		
		
		JoinPosition = base.GetJoinPosition();
		
		Vector3 dir = JoinPosition - mSourcePos;
		float fdot = Vector3.Dot(Vector3.up,dir.normalized);
		if(fdot > 0.8f)
		{
			
		}

		return JoinPosition;
	}
	
	
}
