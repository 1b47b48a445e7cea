/*
 * Spreads the icons of a collection motion by giving each one a random join point around the
 * source.
 */
using UnityEngine;

public class ReceiveMotion : ReceiveMotionBase {
	public float fAnnularOuterRadius = 0.2f;
	public float fAnnularInnerRadius = 0.1f;
	
	public ReceiveMotion()
	{
	}
	
	/// <summary>
	/// x and y are drawn uniformly within fAnnularOuterRadius of the source on each axis, so with
	/// the default 0.2 the point lies in a 0.4-wide square around it; z is always 0.
	/// </summary>
	protected override Vector3 GetJoinPosition()
	{
		Vector3 JoinPosition = Vector3.zero;
		
		float fX = UnityEngine.Random.Range( mSourcePos.x - fAnnularOuterRadius, mSourcePos.x + fAnnularOuterRadius);
		float fY = UnityEngine.Random.Range( mSourcePos.y - fAnnularOuterRadius, mSourcePos.y + fAnnularOuterRadius);
		JoinPosition = new Vector3(fX,fY,0);
		
		Vector3 dir = JoinPosition - mSourcePos;
		float len = dir.magnitude;
		if( len <= fAnnularOuterRadius && len >= fAnnularInnerRadius)
		{
			
		}
		
		return JoinPosition;
	}
	
}
