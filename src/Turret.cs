/*
 * Runs one turret attack as a chain of callbacks: DoPerformAttack turns the bed toward a hex, its
 * iTween completion raises the barrel, that completion fires, and each bullet's arrival is
 * counted. Fire pulses the three animators' fire flags, then launches limitHitCount bullets along
 * cubic curves, staggered in time, with only the last carrying damage. The attack ends when all
 * bullets have reported a hit, which clears bStarted, lowers the barrel and raises the finished
 * delegate. The three delegates given to DoPerformAttack are how callers learn of start, each hit
 * and the end.
 */
using UnityEngine;
using System.Collections;


public class Turret : MonoBehaviour
{
	public GameObject turretCalibre;
	public GameObject calibreShot;	
	public GameObject turretBed;
	public GameObject bulletBomb;
	public float bedRotateTime = 0.1f;
	public float calibreRotateTime = 0.1f;
	public float moveSpeed = 0.03f;
	public int minRange = 1;
	public int maxRange = 3;
	public int limitHitCount = 1;
	/// <summary>
	/// Counts bullets that have arrived in the current attack; reaching limitHitCount ends it.
	/// </summary>
	public int iHitCounter = 0;
	public Animator paotaAnimator;
	public Animator paokouAnimator;
	public Animator dizuoAAnimator;
	public float bezierFactor1 = 0.3f;
	public float bezierFactor2 = 1.2f;
	
	/// <summary>
	/// Set for the whole attack; calls to DoPerformAttack while it is true are ignored.
	/// </summary>
	private bool bStarted = false;
	private int targetID;
	private int targetIdx;
	private int _tempDamageVal = 0;
	private OnTurretAttackStartDelegate onTurretAttackStartDelegate;
	private OnTurretAttackFinishedDelegate onTurretAttackFinishedDelegate;
	private OnTurretHitTargetDelegate onTurretHitTargetDelegate;
	
	public void DoPerformAttack(int defencerID, int targetIdx, int damageVal, OnTurretAttackStartDelegate doStart,
	                            OnTurretAttackFinishedDelegate doFinish, OnTurretHitTargetDelegate doHitTarget)
	{
		if (!bStarted)
		{
			bStarted = true;
			iHitCounter = 0;
			_tempDamageVal = damageVal;
			targetID = defencerID;
			this.targetIdx = targetIdx;
			onTurretAttackStartDelegate = doStart;
			onTurretAttackFinishedDelegate = doFinish;
			onTurretHitTargetDelegate = doHitTarget;
			PlaneHexMap.HexNode node = WorldUtil.GetHexNode(targetIdx);
			// A hex world position is 2D, its x and y mapped to world x and z, with the turret's
			// own height kept so the bed turns only level.
			Vector3 targetPos = new Vector3(node.GetWorldPos().x, this.transform.position.y, node.GetWorldPos().y);
			Vector3 eulerAngles = BallistaCalUtil.GetEulerByDir((targetPos - this.transform.position));
			// iTween sends RotateCalibre to this object when the bed stops turning, so the barrel
			// waits for the bed.
			iTween.RotateTo(turretBed, iTween.Hash("rotation", eulerAngles,
			                                       "time", bedRotateTime, "oncomplete", "RotateCalibre",
			                                       "oncompletetarget", this.gameObject, "easetype", iTween.EaseType.easeInCubic));
		}
	}
	
	[ContextMenu("TestRotateCalibre")]
	private void TestRotateCalibre()
	{
		_RotateCalibre(30, calibreRotateTime, true);
    }

	[ContextMenu("TestAction")]
	private void TestAction()
	{
		SetState(true);
    }

	[ContextMenu("TestPaoKouEff")]
	private void TestPaoKouEff()
	{
		BattleEffectManager.Instance().PlayEff("paokou_Pre", calibreShot.transform.position, 1f, 0, 1.4f);
	}

	private void RotateCalibre()
	{
		PlaneHexMap.HexNode node = WorldUtil.GetHexNode(targetIdx);
		Vector3 targetPos = new Vector3(node.GetWorldPos().x, this.transform.position.y, node.GetWorldPos().y);
		// Angle grows with distance past one hex radius; as written it is 45 times that excess,
		// divided by maxRange - 1, times mhNodeRadius. With a radius of 1, maxRange 3 and a
		// distance of 3, it is 45.
		float calibreAngle = 45 * (Mathf.Abs(Vector3.Distance(targetPos, this.transform.position)) - (1 * MathCaUtil.mhNodeRadius)) / (maxRange - 1) * MathCaUtil.mhNodeRadius;
		_RotateCalibre(calibreAngle, calibreRotateTime, true);
	}
	
	private void _RotateCalibre(float x, float t, bool callback = true)
	{
		if(callback)
			iTween.RotateTo(turretCalibre, iTween.Hash("x", -x,
	                                           "time", t, "oncomplete", "Fire",
	                                           "oncompletetarget", this.gameObject, "easetype", iTween.EaseType.easeInCubic));
		else
			iTween.RotateTo(turretCalibre, iTween.Hash("x", -x,
	                                           "time", t,
	                                           "oncompletetarget", this.gameObject, "easetype", iTween.EaseType.easeInCubic));
	}
	
	private void Fire()
	{
		// The fire flags are set only for 0.05 seconds, enough to start the firing animations.
		SetState(true);

		StartCoroutine(DoFire(0.05f));

	}

	private IEnumerator DoFire(float delay) {

		yield return new WaitForSeconds (delay);

		SetState(false);
		DoTurretAttackStartDelegate(targetIdx);

		BattleEffectManager.Instance().PlayEff("paokou_Pre", calibreShot.transform.position, 1f, 0, 1.4f);
		
		for (int i = 0; i < (limitHitCount); ++i)
		{
			// For limitHitCount 3, the shots leave at 0.16, 0.46 and 0.76 seconds carrying 0, 0
			// and the full damage, so the target is hurt once.
			int damageValue = (i == (limitHitCount - 1)) ? _tempDamageVal : 0;
			StartCoroutine(DoPerform(i * 0.3f+0.16f, damageValue));
		}
	}
	
	private void SetState(bool val)
	{
		paotaAnimator.SetBool("fire", val);
		paokouAnimator.SetBool("fire", val);
		dizuoAAnimator.SetBool("fire", val);
	}
	
	private IEnumerator DoPerform(float delaytime, int damageVal)
	{
		yield return new WaitForSeconds(delaytime);
		GameObject objBullet = Instantiate(bulletBomb) as GameObject;
		objBullet.transform.position = calibreShot.transform.position;
		// Each bullet carries its own attack record with its own damage value, which the hit
		// callback reads back.
		AtomAttack atomAttack = new AtomAttack(targetID, targetID, targetIdx, 0, editor_object_type.ARMY, damageVal, 0, 0);
		objBullet.GetComponent<CurveRock>().DoPlayCurveRock(CreateBezierVec(), atomAttack, moveSpeed, OnBubbletHitFinished, OnBubbletWillHitFinished);
	}
	
	private void DoTurretAttackStartDelegate(int targetIdx)
	{
		if (onTurretAttackStartDelegate != null)
		{
			onTurretAttackStartDelegate(targetIdx);
		}
	}
	
	private void DoTurretAttackFinishDelegate()
	{
		if (onTurretAttackFinishedDelegate != null)
		{
			onTurretAttackFinishedDelegate();
		}
	}
	
	private void DoTurretHitTarget(int unitID, int damageValue)
	{
		if (onTurretHitTargetDelegate != null)
		{
			onTurretHitTargetDelegate(unitID, damageValue);
		}
	}

	private Vector3[] CreateBezierVec()
	{
		// Four control points: muzzle, two raised points toward the target, and the target hex on
		// the ground.
		Vector3[] result = new Vector3[4];
		PlaneHexMap.HexNode node = WorldUtil.GetHexNode(targetIdx);
		result[0] = calibreShot.transform.position;
		result[3] = new Vector3(node.GetWorldPos().x, 0, node.GetWorldPos().y);
		result[1] = GetCurvePoint(result[0], result[3], 1);
		result[2] = GetCurvePoint(result[0], result[3], 2);
		return result;
	}
	
	private Vector3 GetCurvePoint(Vector3 shotPos, Vector3 targetPos, int index)
	{
		float internalRate = index * 0.3f;
		Vector3 targetPosXZ = new Vector3(shotPos.x, 0, shotPos.z);
		// The direction is level because the target point has y 0 and the muzzle is projected to y
		// 0.
		Vector3 normal = (targetPos - targetPosXZ).normalized;
		Vector3 middlePos = shotPos + (normal * internalRate);
		float bezierFactor = (index == 1) ? bezierFactor1 : bezierFactor2;
		// For a muzzle at (0,2,0) and a target at (3,0,4), index 1 gives (0.18,0.6,0.24) and index
		// 2 gives (0.36,2.4,0.48) with the default factors.
		return new Vector3(middlePos.x, calibreShot.transform.position.y * bezierFactor, middlePos.z);
	}
	
	private void OnBubbletHitFinished(AtomAttack atomAttack)
	{
		iHitCounter++;
		PlayHitEfffect(targetIdx);
		DoTurretHitTarget(atomAttack.clientID, atomAttack.hurtVal);
		if (iHitCounter >= limitHitCount)
		{
			// Reset before the finished delegate runs, so a new attack can begin from inside it.
			iHitCounter = 0;
			bStarted = false;
			SetState(false);
			_RotateCalibre(0, 0.5f, false);
			DoTurretAttackFinishDelegate();
		}
	}
	
	private void PlayHitEfffect(int targetIdx)
	{
		PlaneHexMap.HexNode node = WorldUtil.GetHexNode(targetIdx);
		BattleEffectManager.Instance().PlayEff("bz", new Vector3(node.GetWorldPos().x, 0.2f, node.GetWorldPos().y),
		                                       2f, 0f, 1.4f);

		AudioManager.Play ("boom");
		CameraShake.Shake(0.2f, 0.05f);
	}
	
	private void OnBubbletWillHitFinished()
	{
	}
}
