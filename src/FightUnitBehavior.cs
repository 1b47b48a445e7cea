/*
 * Client-side behavior for a fighting army unit. It reads and writes the unit's ComAttribute and
 * FightAttribute, drives the adapter for selection, visibility, life and rage bars, and shows
 * floating damage text, terrain tips and movement, attack and guard ranges. Init must run before
 * the rage skill and merge controller exist. AdapterInit spawns the floating text that ShowDamage
 * and ShowKilled later reuse. A unit counts as destroyed once lifeValue reaches zero, and that
 * gates visibility, kill text and the death-time retargeting of text.
 */
using BehaviorDesigner.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TT;
using UnityEngine;

public class FightUnitBehavior : BaseBehavior
{
	/// <summary>
	/// Mirrors the adapter's selection state; DoSelect compares against it to skip repeated
	/// selections.
	/// </summary>
	protected bool _bSelected;

	protected bool _bDeplete;

	protected TText _bloodText;

	protected MergeController _mergeController;

	protected ClientNuQiSkill _nuQiSkill;

	/// <summary>
	/// Pooled floating-text root spawned in AdapterInit and destroyed shortly after a kill is
	/// shown.
	/// </summary>
	protected GameObject _textObject;

	/// <summary>
	/// Standalone anchor created once the unit is dead, so later text stays where the unit was.
	/// </summary>
	protected Transform _textTargetTrans;

	protected BubbleTipShow _mounterTextShow;

	/// <summary>
	/// Starts true, so SetVisible(true) before any change does nothing and the first
	/// SetVisible(false) reaches the adapter.
	/// </summary>
	protected bool _bVisible = true;

	public ClientNuQiSkill nuQiSkill
	{
		get
		{
			return this._nuQiSkill;
		}
	}

	public override void Init(Dictionary<Type, ObjAttribute> dictAttr, Director2D director2D, Director3D director3D)
	{
		// The base runs first so the attributes exist before the rage skill and merge controller
		// are built around this behavior.
		base.Init(dictAttr, director2D, director3D);
		this._nuQiSkill = new ClientNuQiSkill(this);
		this._mergeController = new MergeController(this);
	}

	protected override void AdapterInit()
	{
		base.AdapterInit();
		// Spawns the text prefab from the scene pool under TRoot and resets its local transform so
		// a reused instance keeps no old offset; its layer is copied from TRoot.
		this._textObject = ((Component)Scene.GetPool().Spawn("TText", TRoot.go.transform)).gameObject;
		this._textObject.transform.localPosition = Vector3.zero;
		this._textObject.transform.localRotation = Quaternion.identity;
		this._textObject.transform.localScale = Vector3.one;
		this._textObject.layer = TRoot.go.layer;
		this._bloodText = this._textObject.GetComponentInChildren<TText>();
		this._bloodText.target = base.transform;
		this._textObject.name = "u" + this.GetAttribute<ComAttribute>().clientID;
		// The follower tracks this unit at half the army type's height, e.g. a height of 2 puts
		// the text 1 above the pivot.
		TFollowTarget tFollowTarget = this._textObject.AddComponent<TFollowTarget>();
		tFollowTarget.target = base.transform;
		tFollowTarget.offset = new Vector3(0f, ZentafenUnitTemUtil.GetArmyHeight(this.GetAttribute<FightAttribute>().armyType) * 0.5f, 0f);
	}

	public override void DoAdapter()
	{
		base.DoAdapter();
		this.ShowMounterTextOnTerrain();
	}

	public override AttackBehavior GetAttackBehavior()
	{
		FightAttribute attribute = this.GetAttribute<FightAttribute>();
		// Order matters: a missing FightAttribute gives Unknown, attackType 1 gives RemoteAttack
		// even for cavalry, then cavalry or a running sprint buff gives RushAttack, else
		// NearAttack.
		if (attribute == null)
		{
			return AttackBehavior.Unknown;
		}
		if (attribute.attackType == 1)
		{
			return AttackBehavior.RemoteAttack;
		}
		if (attribute.isCavalryUnit || (this._nuQiSkill != null && this._nuQiSkill.IsRunningTypeOfBuff(cBuffType.BUFF_SPRINT)))
		{
			return AttackBehavior.RushAttack;
		}
		return AttackBehavior.NearAttack;
	}

	public override void DoSelect(bool bSelected, bool pitchSound, bool forceSound = false)
	{
		FightAttribute attribute = this.GetAttribute<FightAttribute>();
		// Re-selecting an already selected unit only replays the pitch sound when forceSound is
		// set; no state or adapter change happens.
		if (bSelected == this._bSelected)
		{
			if (forceSound && bSelected)
			{
				this.PlayPitchSound(ArmyUtil.GetPitchSound(attribute.armyType, false, attribute.areaSwap), 0f);
			}
			return;
		}
		// The base always receives forceSound false; the stored flag is updated before the adapter
		// is told.
		base.DoSelect(bSelected, pitchSound, false);
		this._bSelected = bSelected;
		this.mAdapter.DoSelect(this._bSelected);
		// Selecting with pitchSound plays the sound; a deselect, or a select without sound, stops
		// it.
		if (bSelected && pitchSound)
		{
			this.PlayPitchSound(ArmyUtil.GetPitchSound(attribute.armyType, false, attribute.areaSwap), 0f);
			return;
		}
		if (!bSelected || !pitchSound)
		{
			this.StopPitchSound();
			return;
		}
	}

	public override Vector3 GetDirection()
	{
		// Facing comes from the director's child object, then from GetChildAtIndex(-1), otherwise
		// zero angles.
		if (this.director.GetChildObj() != null)
		{
			return this.director.GetChildObj().transform.eulerAngles;
		}
		GameObject childAtIndex = this.director.GetChildAtIndex(-1);
		if (null != childAtIndex)
		{
			return childAtIndex.transform.eulerAngles;
		}
		return Vector3.zero;
	}

	public override void SetDeplete(bool val)
	{
		this._bDeplete = val;
	}

	public override bool IsDeplete()
	{
		return this._bDeplete;
	}

	public override void SetSelected(bool val)
	{
		this._bSelected = val;
	}

	public override bool IsSelected()
	{
		return this._bSelected;
	}

	public override AttackType GetAttackType()
	{
		return this.GetAttribute<FightAttribute>().GetAttackType();
	}

	public override MergeController GetMergeCtrl()
	{
		return this._mergeController;
	}

	public override bool IsVisible()
	{
		return this._bVisible;
	}

	public override void SetVisible(bool val)
	{
		// Destroyed units ignore visibility changes, and the adapter is only called when the value
		// actually flips.
		if (this.IsDestroied())
		{
			return;
		}
		if (this._bVisible != val)
		{
			this._bVisible = val;
			if (this.adapter != null)
			{
				this.adapter.SetVisible(this._bVisible);
			}
		}
	}

	public override void ShowDamage(int val, float fscale = 1f)
	{
		base.ShowDamage(val, fscale);
		// Zero shows nothing; positive values use GFont and negative ones RFont, sized 50 times
		// fscale, e.g. fscale 1.5 gives size 75.
		if (null != this._bloodText && val != 0)
		{
			TRoot component = TRoot.go.GetComponent<TRoot>();
			UIFont font = (val >= 0) ? component.GFont : component.RFont;
			this.ReAttackBloodTarget();
			this._bloodText.Add(val, font, (int)(50f * fscale), 0f);
		}
	}

	public override void ShowKilled()
	{
		base.ShowKilled();
		// Kill text shows only for destroyed AI units that are not Zhucheng; the text and its
		// anchor are destroyed 0.7 seconds later so the label stays up briefly first.
		if (null != this._bloodText && this.IsDestroied() && this.GetAttribute<ComAttribute>().isAI && this.GetAttribute<FightAttribute>().armyType != CArmyType.Zhucheng)
		{
			TRoot component = TRoot.go.GetComponent<TRoot>();
			this.ReAttackBloodTarget();
			this._bloodText.Add(I2.Loc.ScriptLocalization.Get("Battle/Kill"), component.TFont, 100, 0f);
			UnityEngine.Object.Destroy(this._textObject, 0.7f);
			UnityEngine.Object.Destroy(this._textTargetTrans.gameObject, 0.7f);
		}
	}

	private void ReAttackBloodTarget()
	{
		// After death the text is retargeted to a standalone bloodTarget object placed at the
		// unit's position, created once and reused, so later numbers no longer follow the unit's
		// transform.
		if (this.IsDestroied() && null != base.transform)
		{
			if (null == this._textTargetTrans)
			{
				this._textTargetTrans = new GameObject("bloodTarget").transform;
				this._textTargetTrans.transform.position = base.transform.position;
			}
			this._bloodText.target = this._textTargetTrans;
		}
	}

	public override void ShowMoveRange()
	{
		// Nothing is shown in auto play or report mode, for destroyed units, or in normal mode
		// unless this is the current army unit.
		if (BattleController.Instance().autoPlay || IBtInitializer.IsReport())
		{
			return;
		}
		if (this.IsDestroied() || (IBtInitializer.IsNormal() && HubDataUtil.Get_CurArmyUnitID() != this.GetAttribute<ComAttribute>().clientID))
		{
			return;
		}
		base.ShowMoveRange();
		ComAttribute attribute = this.GetAttribute<ComAttribute>();
		FightAttribute attribute2 = this.GetAttribute<FightAttribute>();
		PlaneHexMap.HexNode hexNode = WorldUtil.GetHexNode(attribute.curPosIdx);
		// The region is drawn only with action value left and an army ID on the unit's hex; the
		// action value bounds its size.
		if (attribute2.curActionVal > 0f && PlaneHexMap.WorldArmyUtil.GetArmyID(hexNode) > 0L)
		{
			WorldMoveUtil.ShowRegion(PlaneHexMap.WorldArmyUtil.GetArmyID(hexNode), hexNode.Index(), attribute2.curActionVal);
		}
	}

	public override void HideMoveRange()
	{
		base.HideMoveRange();
		// In normal mode only the current unit hides the shared region, so hiding another unit
		// keeps the current unit's range on screen.
		if (IBtInitializer.IsInvesigation() || (IBtInitializer.IsNormal() && HubDataUtil.Get_CurArmyUnitID() == this.GetAttribute<ComAttribute>().clientID))
		{
			WorldMoveUtil.HideRegion();
		}
	}

	public override void ShowAttackRange(bool withGrid = false)
	{
		// The base always gets false; withGrid only decides whether hex outlines are drawn here. A
		// maximum attack range of zero draws nothing.
		base.ShowAttackRange(false);
		FightAttribute attribute = this.GetAttribute<FightAttribute>();
		if (attribute.maxAttackRan > 0)
		{
			ComAttribute attribute2 = this.GetAttribute<ComAttribute>();
			if (withGrid)
			{
				Singleton<WorldShowHexes>.Instance.Show(attribute2.curPosIdx);
			}
			WorldAttackUtil.ShowRegion(attribute2.clientID, attribute2.curPosIdx, attribute.maxAttackRan);
		}
	}

	public override void HideAttackRange()
	{
		base.HideAttackRange();
		WorldAttackUtil.HideRegion();
	}

	public override void ShowGuardRange()
	{
		base.ShowGuardRange();
		ComAttribute attribute = this.GetAttribute<ComAttribute>();
		FightAttribute attribute2 = this.GetAttribute<FightAttribute>();
		// HideRegion takes no unit, so hiding a guard range clears whatever WorldAttackUtil shows,
		// attack range included.
		WorldAttackUtil.ShowRegion(attribute.clientID, attribute.curPosIdx, attribute2.guard_range);
	}

	public override void HideGuardRange()
	{
		base.HideGuardRange();
		WorldAttackUtil.HideRegion();
	}

	public virtual void ShowMounterText(string szText, float t)
	{
		// The bubble is created through a callback on first use, which stores and shows it; later
		// calls show text only when the bubble is inactive, so a visible tip is not replaced.
		if (null == this._mounterTextShow)
		{
			BubbleTipShow.Create(this.adapter.GetArmyMounter().objNewbieBubbleTipMounter.transform, delegate(BubbleTipShow bts)
			{
				this._mounterTextShow = bts;
				this._mounterTextShow.ShowTip(szText, TipShowStyle.FadeInScale, CornerMark.CornerMark_Left, t);
			});
			return;
		}
		if (!this._mounterTextShow.gameObject.activeInHierarchy)
		{
			this._mounterTextShow.ShowTip(szText, TipShowStyle.FadeInScale, CornerMark.CornerMark_Left, t);
			return;
		}
	}

	public virtual void ShowMounterTextOnTerrain()
	{
		if (IBtInitializer.IsInvesigation())
		{
			return;
		}
		PlaneHexMap.HexNode hexNode = WorldUtil.GetHexNode(this.GetAttribute<ComAttribute>().curPosIdx);
		if (hexNode == null)
		{
			return;
		}
		// Terrain tips are shown only for player units when Level_player_id is at most 2014, and
		// an empty tip key shows nothing; the terrain defence effect below runs in every case that
		// gets past the hex check.
		if (PlaneHexMap.WorldBattle.GetInstance().battleData.island.data.Level_player_id <= 2014L && !this.GetAttribute<ComAttribute>().isAI)
		{
			string tip = BattleDeployTrapUtil.GetTip((int)hexNode.terrainType());
			if (tip != string.Empty)
			{
				string szText = I2.Loc.ScriptLocalization.Get(tip);
				if (null == this._mounterTextShow)
				{
					BubbleTipShow.Create(this.adapter.GetArmyMounter().objNewbieBubbleTipMounter.transform, delegate(BubbleTipShow bts)
					{
						this._mounterTextShow = bts;
						this._mounterTextShow.ShowTip(szText, TipShowStyle.FadeInScale, CornerMark.CornerMark_Left, 2f);
					});
				}
				else if (!this._mounterTextShow.gameObject.activeInHierarchy)
				{
					this._mounterTextShow.ShowTip(szText, TipShowStyle.FadeInScale, CornerMark.CornerMark_Left, 2f);
				}
			}
		}
		this.ShowDefendAdditioalEff((int)hexNode.terrainType());
	}

	public virtual void HideMounterTextOnTerrain()
	{
		if (null != this._mounterTextShow)
		{
			this._mounterTextShow.Hide(0f);
		}
	}

	public void HideSteOnTerrainDefendAdditioanlEff()
	{
		if (this.adapter != null)
		{
			this.adapter.HideDefendAdditionalEff();
		}
	}

	private void ShowDefendAdditioalEff(int terrainID)
	{
		if (this.adapter != null)
		{
			// Terrain ID 0 hides the defence effect; any other ID shows it.
			if (terrainID != 0)
			{
				this.adapter.ShowDefendAdditionalEff(terrainID);
				return;
			}
			this.adapter.HideDefendAdditionalEff();
		}
	}

	public override void UpdateLife(float val)
	{
		// The change is rounded first, e.g. -12.6 becomes -13, and the base receives the rounded
		// value.
		int num = Mathf.RoundToInt(val);
		base.UpdateLife(num);
		ComAttribute attribute = this.GetAttribute<ComAttribute>();
		FightAttribute attribute2 = this.GetAttribute<FightAttribute>();
		// Max life scales with merged armies, e.g. a limit of 1000 with 2 merges gives 3000; with
		// none it equals the limit. It is recomputed before clamping.
		attribute.maxLifeValue = ((attribute2.lstMergeDatas.Count > 0) ? (attribute.limitLifeValue * (attribute2.lstMergeDatas.Count + 1)) : attribute.limitLifeValue);
		attribute.lifeValue += num;
		// Life is clamped to 0..max, e.g. 2800 + 500 with a max of 3000 stores 3000.
		if (attribute.lifeValue <= 0)
		{
			attribute.lifeValue = 0;
			return;
		}
		if (attribute.lifeValue >= attribute.maxLifeValue)
		{
			attribute.lifeValue = attribute.maxLifeValue;
			return;
		}
	}

	public override void UpdateLifeBar(float val = 0f, bool flush = false)
	{
		base.UpdateLifeBar(val, flush);
		if (this.adapter == null)
		{
			return;
		}
		// A flush clears each 3D soldier's pending hurt value before the adapter redraws the bar.
		if (flush && this.director3D != null)
		{
			for (int i = 0; i < this.director3D.lstAllSoldiers.Count; i++)
			{
				this.director3D.lstAllSoldiers[i].controller.ClearHurtVal();
			}
		}
		this.adapter.UpdateLifeBar(val, flush);
	}

	public override void UpdateNuqiBar()
	{
		base.UpdateNuqiBar();
		if (null != this.adapter)
		{
			this.adapter.UpdateNuqiBar();
		}
	}

	public override float InternalUpdateNuqiVal(float val)
	{
		base.InternalUpdateNuqiVal(val);
		FightAttribute attribute = this.GetAttribute<FightAttribute>();
		float nuqiVal = attribute.nuqiVal;
		// Rage stays within 0..1 and the return is the change actually applied, e.g. 0.9 plus 0.3
		// stores 1 and returns about 0.1.
		if (attribute.nuqiVal + val > 1f)
		{
			attribute.nuqiVal = 1f;
		}
		else if (attribute.nuqiVal + val < 0f)
		{
			attribute.nuqiVal = 0f;
		}
		else
		{
			attribute.nuqiVal += val;
		}
		return attribute.nuqiVal - nuqiVal;
	}

	public override float UpdateNuqiVal(float val, BaseBehavior behavior = null)
	{
		base.UpdateNuqiVal(val, behavior);
		return this.InternalUpdateNuqiVal(val);
	}

	public override void UpdateAction(float actionValue)
	{
		base.UpdateAction(actionValue);
		FightAttribute attribute = this.GetAttribute<FightAttribute>();
		// Action value is added without any clamp.
		attribute.curActionVal += actionValue;
	}

	public override void IncsDisarmCounter()
	{
		base.IncsDisarmCounter();
		FightAttribute attribute = this.GetAttribute<FightAttribute>();
		// Only scout units count disarms, and the counter stops at disarmLimit.
		if (!attribute.isScoutUnit)
		{
			return;
		}
		attribute.disarmCounter++;
		if (attribute.disarmCounter >= attribute.disarmLimit)
		{
			attribute.disarmCounter = attribute.disarmLimit;
		}
	}

	public override void UpdatePosition(int newPos)
	{
		base.UpdatePosition(newPos);
		this.GetAttribute<ComAttribute>().curPosIdx = newPos;
	}

	public override void UpdateLastPosition(int lastPos)
	{
		base.UpdateLastPosition(lastPos);
		this.GetAttribute<ComAttribute>().lastPosIdx = lastPos;
	}

	public override void SetRoundsCDforAttack(int limit)
	{
		base.SetRoundsCDforAttack(limit);
		this.GetAttribute<FightAttribute>().SetRoundsCDforAttack(limit, false);
	}

	public override bool IsDestroied()
	{
		// Death is derived from life alone, so any value of zero or less counts as destroyed.
		return this.GetAttribute<ComAttribute>().lifeValue <= 0;
	}

	public void UpdateBuff(List<AtomicBuff> lstBuffs)
	{
		// Buffs reach the rage skill and the adapter only after Init has created the skill.
		if (this._nuQiSkill != null)
		{
			this._nuQiSkill.AddBuff(lstBuffs);
			((FightUnitAdapter)this.adapter).UpdateBuff(lstBuffs);
		}
	}

	public override void RoundRecover()
	{
		// A full round resets the attributes, passes false to DoDeplete and resets the
		// UnitController; a half round passes true and leaves the controller alone.
		base.RoundRecover();
		this.GetAttribute<FightAttribute>().RoundRecover();
		this.DoDeplete(false, false);
		base.GetComponent<UnitController>().Reset();
	}

	public override void HalfRoundRecover()
	{
		base.HalfRoundRecover();
		this.GetAttribute<FightAttribute>().HalfRoundRecover();
		this.DoDeplete(true, false);
	}

	public override void Destroy(bool actionPlay, float delaytime, bool notifyEvt)
	{
		// Base teardown runs before DoDestroy, which subclasses can override.
		base.Destroy(actionPlay, delaytime, notifyEvt);
		this.DoDestroy(actionPlay, delaytime, notifyEvt);
	}

	public void DoNotifyControllerBattleFinished(int iResult)
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("result", iResult);
		EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs(1003, hashtable));
	}

	protected virtual void DoDestroy(bool actionPlay, float delaytime, bool notifyEvt)
	{
		if (this.director != null)
		{
			this.director.Destroy(actionPlay, delaytime);
		}
		if (this.adapter != null)
		{
			this.adapter.DoDestroy(delaytime, !actionPlay);
			// Death effects play only when actionPlay is set and the adapter is in 3D mode; the
			// second is raised 1.05 above the unit.
			if (actionPlay && this.adapter.GetAdapterMode() == BViewMode.View_3D)
			{
				BattleEffectManager.Instance().PlayEff("army_death", base.transform.position, 1f, 0f, 1.4f);
				BattleEffectManager.Instance().PlayEff("daji", new Vector3(base.transform.position.x, base.transform.position.y + 1.05f, base.transform.position.z), 1f, 0f, 1.4f);
			}
		}
		// Dropping the bubble reference makes a later tip create a new one.
		this._mounterTextShow = null;
		if (this.GetMergeCtrl() != null)
		{
			this.GetMergeCtrl().HideNeighborforMergeArmys();
		}
		// Event 1011 carries owner, succor flag, IDs and position, and is sent only in normal mode
		// with notifyEvt set.
		if (notifyEvt && IBtInitializer.IsNormal())
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("isMineArmy", !this.GetAttribute<ComAttribute>().isAI);
			hashtable.Add("isSuccor", this.GetAttribute<FightAttribute>().belongType == BelongType.Succor);
			hashtable.Add("unitID", this.GetAttribute<ComAttribute>().clientID);
			hashtable.Add("objID", this.GetAttribute<ComAttribute>().objID);
			hashtable.Add("posIdx", this.GetAttribute<ComAttribute>().curPosIdx);
			EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs(1011, hashtable));
		}
	}

	protected void DoCheckBattleFinished()
	{
		// While the controller is active, result 0 is sent when
		// Is_AllArmyUnitsDeathOnBehavior(false) holds, otherwise 1 when it holds for true.
		if (BattleController.Instance().isActive)
		{
			if (HubDataUtil.Is_AllArmyUnitsDeathOnBehavior(false))
			{
				this.DoNotifyControllerBattleFinished(0);
				return;
			}
			if (HubDataUtil.Is_AllArmyUnitsDeathOnBehavior(true))
			{
				this.DoNotifyControllerBattleFinished(1);
			}
		}
	}

	public override void UpdateLoseVal(int val, float delay = 0f)
	{
		base.UpdateLoseVal(val, delay);
		// The line-of-sight value is applied after delay seconds, and only if a fog revealer is
		// attached by then.
		base.StartCoroutine(this.UpdateLoseValformomonet(val, delay));
	}

	private IEnumerator UpdateLoseValformomonet(int val, float delay)
	{
		yield return new WaitForSeconds(delay);
		PlaneHexMap.PlaneFowRevealer component = base.GetComponent<PlaneHexMap.PlaneFowRevealer>();
		if (null != component)
		{
			component.SetLosValue(val);
		}
		yield break;
	}

	public override bool ShowUnderFog()
	{
		if (!base.ShowUnderFog())
		{
			return false;
		}
		// On a hex the fog hides, the fog renderers are disabled and a revealer with zero line of
		// sight is added before the unit is made visible.
		if (!WorldFogUtil.IsVisible(this.GetAttribute<ComAttribute>().curPosIdx))
		{
			base.GetComponent<PlaneHexMap.PlaneFowRenderers>().enabled = false;
			base.gameObject.AddComponent<PlaneHexMap.PlaneFowRevealer>();
			base.GetComponent<PlaneHexMap.PlaneFowRevealer>().SetLosValue(0);
		}
		this.SetVisible(true);
		return true;
	}

	public override bool HideUnderFog()
	{
		if (!base.HideUnderFog())
		{
			return false;
		}
		PlaneHexMap.PlaneFowRenderers component = base.GetComponent<PlaneHexMap.PlaneFowRenderers>();
		if (null != component)
		{
			component.enabled = true;
		}
		// Renderers are re-enabled; on a fogged hex the revealer is removed at once and the unit
		// hidden, reversing ShowUnderFog.
		if (!WorldFogUtil.IsVisible(this.GetAttribute<ComAttribute>().curPosIdx))
		{
			UnityEngine.Object.DestroyImmediate(base.GetComponent<PlaneHexMap.PlaneFowRevealer>());
			this.SetVisible(false);
		}
		return true;
	}
}
