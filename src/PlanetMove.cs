/*
 * Keeps a transform on the planet surface and glides it toward a target direction. Start snaps it
 * to the tile of nInitIndex, toTarget only sets the goal, and each Update slerps the current point
 * toward it and places the transform again.
 */
using UnityEngine;

public class PlanetMove : MonoBehaviour
{
	//	模型
	public Transform mTran;
	//  初始位置的索引
	public int nInitIndex = 0 ;
	//	移动速度
	public float mMoveSmooth = 4f;
	//	原地位置
	protected Vector3 mSource = Vector3.zero;
	//	目标位置
	protected Vector3 mTarget = Vector3.zero;
	
	void Start()
	{
		if (null == mTran)
		{
			mTran = this.gameObject.transform;	
		}
		
		mTran.position = WorldPlanetUtil.Instance().getIndexPosition( nInitIndex );
		
		mSource = mTran.position;
		mTarget = mSource;
		
		UpdatePosition();
	}
	
	//	去目标点
	public void toTarget(Vector3 target)
	{
		mTarget = target;
	}
	
	void Update()
	{
		//	相等了.任务完成
		if (Vector3.Dot(mSource.normalized,mTarget.normalized) >= 1)
		{
			mSource = mTarget;
			UpdatePosition();
			return ;
		}
		
		// Each frame covers the fraction deltaTime*mMoveSmooth of the remaining arc, so the motion
		// eases out; at 60 fps and 4 that is about 6.7% per frame.
		mSource = Vector3.Slerp(mSource,mTarget,Time.deltaTime * mMoveSmooth);
		
		UpdatePosition();
	}
	
	void UpdatePosition()
	{
		Vector3 _pos = mSource.normalized;
		float _r = WorldPlanetUtil.Instance().getPlanetRadius();
		
		// Only the direction of mSource counts: the height is the planet radius plus 0.8, and up
		// points away from the centre.
		mTran.position = _pos * ( _r +0.8f);
		mTran.up = _pos;
	}
}
