/*
 * Plays a bomb on a unit in three sequences: a 2D blast, a 3D blast that also hits AOE units, and
 * a fly-off. Each entry method stores the unit, trigger data and callback in fields, then
 * schedules later steps with Invoke by method name, so renaming those private steps stops them.
 * Play3DBomb first marks soldiers to die on the main unit and each AOE unit. StartPlaySep_2 later
 * flings them off, zeroes the life bars and fires the callback once every unit has refreshed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 炸弹特效播放#(3D)
/// </summary>
public class BureBomb : MonoBehaviour {
	/// <summary>
	/// These fields are read by the steps run through Invoke, which passes no arguments; a second
	/// Play call before those steps fire replaces them.
	/// </summary>
	private TriData triData;
	private BaseBehavior mBehavior;
	private OnVoidHandler mFinishedCallback;

	private List<Soldier> lstDamageSoldiers = new List<Soldier>();
	/// <summary>
	/// Filled by RandromFlyoffSoldiers for the main unit and every AOE unit, and emptied by
	/// FlyOffSoldiers.
	/// </summary>
	private List<Soldier> lstDeathSoldiers = new List<Soldier>();
	
	public void Play2DBoomb(BaseBehavior behavior, TriData data, OnVoidHandler callback)
	{
		triData = data;
		mBehavior = behavior;
		mFinishedCallback = callback;

		float standardTime = 0.7f;
		StartPlayStep_0(mBehavior, triData.mIdx, standardTime);
		Invoke("StartPlaySep2D", standardTime);
	}

	public void PlayFlyOff(BaseBehavior behavior, float speed = 5f, OnVoidHandler callback = null)
	{
		mBehavior = behavior;
		mFinishedCallback = callback;

		int area = mBehavior.GetAttribute<FightAttribute>().areaSwap;
		mBehavior.adapter.GetArmyMounter().SetDismantleActive(true);
		Invoke("DoAttackAct", 1f);
		// The fly-off and the dismantle reset share one delay: 1s before the attack act, plus the
		// attack time, plus 0.5s.
		Invoke("DoFlyOff", 1f + BattleUtil.GetAttackTime(CArmyType.Zhenchabing, false, area) + 0.5f);
		Invoke("OnBureBoomFlyoffComplete", 1f + BattleUtil.GetAttackTime(CArmyType.Zhenchabing, false, area) + 0.5f);
	}

	private void DoFlyOff()
	{
		AudioManager.Play("boom");
		CameraShake.Shake(0.2f, 0.05f, false);
		gameObject.AddComponent<Flyoff>().FlyOutofField(4f);

		if (mFinishedCallback != null) {
			mFinishedCallback();
		}
	}
	
	private void OnBureBoomFlyoffComplete() {
		mBehavior.adapter.GetArmyMounter().SetDismantleActive(false);
	}
	
	private void DoAttackAct()
	{
		List<Soldier> lstSoldier = mBehavior.director3D.lstLiveSoldiers;
		for (int i = 0; i < lstSoldier.Count; ++i) {
			// A random start delay between 0 and 0.2s per soldier keeps the attack animations from
			// starting in unison.
			lstSoldier[i].stateMachine.SetCurrentState(new SAttackState(Random.Range(0f, 0.2f)));
		}
	}

	public void Play3DBomb(BaseBehavior behavior, TriData data, float delaytime, OnVoidHandler callback)
	{
		triData = data;
		mBehavior = behavior;
		mFinishedCallback = callback;

		float standardTime = 0.7f;
		StartPlayStep_0(mBehavior, triData.mIdx, standardTime);
		
		int originalHealth = (int)triData.GetRealInfluence();
		RandromFlyoffSoldiers(mBehavior, originalHealth);

		// The cast throws InvalidCastException unless data is a BureTriData; a null AOE list means
		// only the main unit is marked.
		List<int> lstAoeTri = ((BureTriData)triData).GetTriAoeUnits();
		for (int i = 0; lstAoeTri != null && i < lstAoeTri.Count; ++i) {
			ArmyUnit unit = HubDataUtil.Get_ArmyUnit(lstAoeTri[i]);
			RandromFlyoffSoldiers(unit.behavior, originalHealth);
		}

		Invoke("StartPlaySep_2", standardTime + delaytime);
	}
	
	private void StartPlaySep2D()
	{
		PlayBurBoombEff(triData.mIdx);
		
		mBehavior.UpdateLifeBar(0);
		mBehavior.ShowDamage((int)triData.GetInfluenceValue(), 1.0f);
		Destroy(gameObject);

		if (mFinishedCallback != null) {
			mFinishedCallback();
		}
	}

	public void StartPlayStep_0(BaseBehavior behavior, int idx, float delaytime)
	{
		behavior.adapter.GetArmyMounter().SetSweatActiveTrue(delaytime);
	}
	
	public void StartPlaySep_2()
	{
		// Unity defers Destroy to the end of the frame, so the rest of this method still runs.
		Destroy(gameObject);
		
		List<int> lstAoeTri = ((BureTriData)triData).GetTriAoeUnits();
		// One pending refresh callback per unit: with two AOE units the counter starts at 3, and
		// mFinishedCallback fires on the third refresh.
		int temCounter = 1 + ((lstAoeTri==null) ? 0 : lstAoeTri.Count);
		// A non-null AOE list, even an empty one, enlarges the blast from 1.2 to 2.0.
		float scale = (lstAoeTri==null) ? 1.2f : 2.0f;
		PlayBurBoombEff(triData.mIdx, scale);
		
		int originalHealth = (int)triData.GetInfluenceValue();
		// The death list is shared and cleared after this call, so this call flings off the
		// soldiers gathered from every unit in Play3DBomb.
		FlyOffSoldiers(mBehavior);

		mBehavior.UpdateLifeBar(0);
		mBehavior.ShowDamage(originalHealth);
		mBehavior.RefreshUnitMovingPerfomImmediately(false, 0, (BaseBehavior bh) => {
			temCounter--;
			if (temCounter <= 0 && mFinishedCallback != null) {
				mFinishedCallback();
			}
		});

		for (int i = 0; lstAoeTri != null && i < lstAoeTri.Count; ++i) {
			ArmyUnit unit = HubDataUtil.Get_ArmyUnit(lstAoeTri[i]);
			FlyOffSoldiers(unit.behavior);

			unit.behavior.UpdateLifeBar(0);
			unit.behavior.ShowDamage(originalHealth);
			unit.behavior.RefreshUnitMovingPerfomImmediately(false, 0, (BaseBehavior bh) => {
				temCounter--;
				if (temCounter <= 0 && mFinishedCallback != null) {
					mFinishedCallback();
				}
			});
			
			//--AOE会导致血量清空时，这里进行处理
			if (unit.behavior.IsDestroied()) {
				unit.behavior.SetVisible(false);
				unit.behavior.Destroy(false);
			}
		}
	}
	
	private void PlayBurBoombEff(int idx, float scale = 1.2f)
	{
		PlaneHexMap.HexNode node = WorldUtil.GetHexNode(idx);
		// The hex node's 2D world position supplies x and z; the height comes from the unit's own
		// transform.
		Vector3 pos = new Vector3(node.GetWorldPos().x, mBehavior.transform.position.y, node.GetWorldPos().y);
		BattleEffectManager.Instance().PlayEff("bz", pos, 1.0f, 0, scale);
		CameraShake.Shake(0.2f, 0.05f);
		AudioManager.Play("boom");
	}

	private void RandromFlyoffSoldiers(BaseBehavior behavior, int val)
	{
		ComAttribute attriCom = behavior.GetAttribute<ComAttribute>();
		// Example: lifeValue 100 and val 30 give memberHpTemp 70; if the matcher gives 4 members
		// at 70 and 2 at 100, fixCount is 2 and the first two live soldiers are marked. A val of
		// 0, or a fixCount of 0 or less, marks none.
		int memberHpTemp = ((val != 0) ? attriCom.lifeValue - val : attriCom.lifeValue);
		int memberAfterTemp = HPCountMatcher.MatchMemberCount(behavior, memberHpTemp);
		int memberAfterFinal = HPCountMatcher.MatchMemberCount(behavior, attriCom.lifeValue);
		int fixCount = memberAfterTemp - memberAfterFinal;
		int poked = 0;
		List<Soldier> lstSoldier = behavior.director3D.lstLiveSoldiers;
		for (int i = 0; i < lstSoldier.Count; ++i) {
			Soldier sr = lstSoldier[i];
			if (poked < fixCount) {
				poked ++;
				sr.bReadyforDeath = true;
				lstDeathSoldiers.Add(sr);
			}
			else {
				lstDamageSoldiers.Add(sr);
			}
		}
	}

	private void FlyOffSoldiers(BaseBehavior behavior)
	{
		//--这里直接处理士兵的死亡
		for (int i = 0; i < lstDeathSoldiers.Count; ++i) {
			Soldier sr = lstDeathSoldiers[i];
			// Soldiers whose transform is already gone are skipped, but the Clear below still
			// drops them.
			if (sr.trans != null) {
				sr.bRealforDeath = true;
				sr.stateMachine.SetCurrentState(new SDeathState(0.0f));
				Flyoff.FlyOutofField(sr.trans.gameObject);
			}
		}
		lstDeathSoldiers.Clear();
	}
}
