/*
 * Defines trap-style trigger data, area-of-effect damage and two command builders for a hex battle
 * map. TriData and its subclasses hold an instance ID, direction and influence values and
 * round-trip them through LitJson; BureTriData applies its influence to units around its hex.
 * AoeGeneral picks hexes around a defender, laid out relative to the attacker's direction, and
 * applies hurt and nuqi to enemy units there, gathering one AoeData entry per hex. BackTrapBuilder
 * and Ballista2AttackBuilder are each used as Set then Build, and Build always clears the stored
 * input afterward. All of them share the hex-to-unit bindings in HubDataUtil and report deaths to
 * BattleReport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Construction;
using HoneyComb;
using LitJson;
using PlaneHexMap;
using UnityEngine;

#region BTriData

/// <summary>
/// Serializable record for a placed trigger. The first constructor fills mInf through the virtual
/// SetInfluence, so a subclass override runs before the subclass constructor body. mInfEx stays
/// null until SetRealInfluence is called.
/// </summary>
public class TriData : BTriData
{
	#region Field

	public int 			mID;				// 陷阱实例ID
	public int 			mDir;				// 陷阱方向
	public object		mInf;				// 陷阱影响值，伤害/治疗/吸血
	public object 		mInfEx;			// 陷阱影响的真实值

	#endregion

	#region Constructor

	public TriData (int instanceID, int objID, int iType, int iSubType, int iIndex, int dir) : base (objID, iIndex, iType, iSubType)
	{
		mID = instanceID;
		mDir = dir;
		SetInfluence();
	}

	public TriData(int instanceID, int objID, int iType, int iSubType, int iIndex, object influence, object infex, int dir) : base (objID, iIndex, iType, iSubType)
	{
		mID = instanceID;
		mInf = influence;
		mInfEx = infex;
		mDir = dir;
	}

	/// <summary>
	/// Runs the parameterless base constructor, then the virtual Deserilize, so a subclass such as
	/// BureTriData also reads its own keys.
	/// </summary>
	public TriData(JsonData data)
	{
		Deserilize(data);
	}

	#endregion

	#region Interface

	/// <summary>
	/// 设置陷阱影响值
	/// </summary>
	public virtual object GetInfluenceValue ()
	{
		return mInf;
	}

	public virtual void SetInfluence() {}

	public virtual void SetInfluence(int val)
	{
		mInf = val;
	}

	/// <summary>
	/// 设置陷阱实际影响值
	/// </summary>
	public virtual void SetRealInfluence (object inf)
	{
		mInfEx = inf;
	}

	public virtual object GetRealInfluence ()
	{
		return mInfEx;
	}

	public virtual List<int> GetRelations ()
	{
		return null;
	}

	#endregion

	#region Method - Json

	public override JsonData Serialize ()
	{
		JsonData data = base.Serialize();
		data["i"] = mID;
		// The (int) casts unbox, so mInf and mInfEx must both hold boxed ints here; null or
		// another boxed type makes Serialize throw. Keys i, f, x and d are added to the object the
		// base class produced.
		data["f"] = (int)mInf;
		data["x"] = (int)mInfEx;
		data["d"] = mDir;

		return data;
	}

	public override void Deserilize (JsonData data)
	{
		base.Deserilize (data);
		// Values are parsed from their text form, so after loading mInf and mInfEx are always
		// boxed ints, matching what Serialize casts back.
		mID = int.Parse(data["i"].ToString());
		mInf = int.Parse(data["f"].ToString());
		mInfEx = int.Parse(data["x"].ToString());
		mDir = int.Parse(data["d"].ToString());
	}

	#endregion
}
// 卷轴
public class BureTriData : TriData
{
	#region Field

	/// <summary>
	/// Stays null until CaculateHugePower hits at least one unit. Calls only append, so repeated
	/// calls accumulate IDs, duplicates included.
	/// </summary>
	protected List<int> 	lstUnis;				// 落卷轴对象携带单位集合

	#endregion

	#region Constructor

	public BureTriData(int insID, int objID, int iType, int iSubType, int idx, int dir) : base(insID, objID, iType, iSubType, idx, dir)
	{
		
	}

	public BureTriData(JsonData data) : base(data) {}

	#endregion

	#region Interface

	public override List<int> GetRelations ()
	{
		return lstUnis;
	}

	#endregion

	#region Method

	/// <summary>
	/// Applies mInf to the units on the hexes around mIdx, and only when mStype is 3. It skips
	/// empty hexes (army ID 0), the trap's own index, the excluded unit and units flagged isAI.
	/// Each hit unit's life changes by mInf, which SetInfluence makes negative. For example, an
	/// effect value of 40 gives UpdateLifeValue(-40). A unit destroyed this way is unbound from its
	/// hex, its field of view is recomputed with false, and it is reported as a death.
	/// </summary>
	public void CaculateHugePower (int excludeUnitID)
	{
		if(mStype != 3)
			return;

		List<HexNode> neighbors = WorldUtil.GetNeighborNodes (mIdx);
		for(int i = 0; neighbors != null && i < neighbors.Count; i++)
		{
			HexNode node = neighbors[i];
			if(node == null || node.Index() == mIdx) 
				continue;

			int unitID = WorldArmyUtil.GetArmyID(node);
			if(unitID == 0) 
				continue;

			if(excludeUnitID == unitID) 
				continue;

			ArmyUnit unit =  HubDataUtil.Get_ArmyUnit (unitID);
			if(unit.GetAttribute<ComAttribute>().isAI) 
				continue;

			if(lstUnis == null) 
				lstUnis = new List<int>();

			unit.UpdateLifeValue((int)mInf);
			lstUnis.Add(unitID);
			if(unit.IsDestroied())
			{
				ComAttribute comAttr = unit.GetAttribute<ComAttribute>();
				FightAttribute fAttr = unit.GetAttribute<FightAttribute>();

				HubDataUtil.SetArmyUnitInHexNode (0, node.Index());
				ISetter.Setter().Set_ArmyUnitFieldsofViewOnLogical(comAttr, fAttr, fAttr.curVision, false);
				BattleReport.Instance().AddDeathforceData (unit);
			}
		}
	}

	#endregion

	#region Interface

	public override void SetInfluence ()
	{
		base.SetInfluence ();
		// Negated, so a positive template effect value becomes damage in CaculateHugePower;
		// ChestTriData stores the same kind of value without negation.
		mInf = -TrapUtil.GetEffectValue (ObjectUtil.Object2TrapTempID (mObjID));
	}

	public List<int> GetTriAoeUnits ()
	{
		return lstUnis;
	}

	#endregion

	#region Method - Json

	public override JsonData Serialize ()
	{
		JsonData data = base.Serialize();
		data["l"] = SerializeUtil.ListToJsonData(lstUnis);

		return data;
	}
	
	public override void Deserilize (JsonData data)
	{
		base.Deserilize (data);
		// Reads the l key written by Serialize; the JSON constructor reaches this through the base
		// constructor's virtual call.
		lstUnis = SerializeUtil.ToList (data["l"]);
	}

	#endregion
}

// 宝箱
public class ChestTriData : TriData
{
	#region Constructor

	public ChestTriData(int instanceID, int templateID, int iType, int iSubType, int idx, int dir) : base (instanceID, templateID, iType, 
	                                                                                                       iSubType, idx, dir)
	{
		
	}
	
	public ChestTriData(JsonData data) : base(data) {}

	#endregion

	#region Interface

	public override void SetInfluence ()
	{
		base.SetInfluence ();
		mInf = TrapUtil.GetEffectValue (ObjectUtil.Object2TrapTempID (mObjID)); 
	}

	#endregion
}

#endregion

#region AoeData

public class AoeGeneral
{
	#region Enums

	public enum AoeTri
	{
		Normal,
		Anger,
	}

	#endregion

	#region Method

	/// <summary>
	/// Returns null when the attacker's fight template has no AOE type. With the Normal trigger the
	/// AOE is always computed. With any other trigger it is computed only when nuqiVal is at least
	/// 1 and the attacker has a nuQiSkill whose id is above 0; otherwise the result is null.
	/// </summary>
	public static AoeData General (ArmyUnit attacker, ArmyUnit defencer, int atkIdx, float randomVal)
	{
		AoeData data = null;

		FightAttribute attribute = attacker.GetAttribute<FightAttribute> ();
		AoeT type = (AoeT)FightTempUtil.GetAoeType (attribute.fightID);
		if(type == AoeT.None)
			return data;

		// 触发
		AoeTri tri = (AoeTri)FightTempUtil.GetAoeTri (attribute.fightID);
		if(tri == AoeTri.Normal)
			data = CaculateAoe (attacker, atkIdx, defencer, type, randomVal, ref data);
		else
		{
			// 攻击方放大招:全范围攻击
			if(attribute.nuqiVal >= 1f)
			{
				if(attacker.nuQiSkill != null && attacker.nuQiSkill.id > 0) //普通对象没有这个Skill
					data = CaculateAoe (attacker, atkIdx, defencer, type, randomVal, ref data);
			}
		}

		return data;
	}

	/// <summary>
	/// Reads the range list from the fight template. The assigned splat uses the whole list as
	/// direction offsets. The bunch uses lstRan[0] as a start offset and lstRan[1] as a length. The
	/// two random kinds use lstRan[0] as a hex count. Any other type leaves data as passed in,
	/// which is null when called from General.
	/// </summary>
	private static AoeData CaculateAoe (ArmyUnit attacker, int atkIdx, ArmyUnit defencer, AoeT at, float randomVal, ref AoeData data)
	{
		FightAttribute attribute = attacker.GetAttribute<FightAttribute> ();
		List<int> lstRan = FightTempUtil.GetAoeRan (attribute.fightID);

		switch (at)
		{
			case AoeT.Anger_AssignSplat:
				data = HandlerAroundAoeData (attacker, atkIdx, defencer, lstRan, randomVal);
				break;

			case AoeT.Anger_AssignBunch:
				data = HandlerBunchAoeData (attacker, atkIdx, defencer, lstRan[0], lstRan[1], randomVal);
				break;
			
			case AoeT.Normal_RanSplat:
			case AoeT.Normal_RanArea:
				data = HandlerAroundRandomAoeData (attacker, defencer, lstRan[0], randomVal);
				break;
			default: break;
		}

		return data;
	}

	// 固定aoe
	private static AoeData HandlerAroundAoeData (ArmyUnit attacker, int atkIdx, ArmyUnit defencer, List<int> lstRan, float randomVal)
	{
		AoeData data = new AoeData();
		if(lstRan == null) 
			return data;

		// Stays at direction 0 when the attacker's index is none of the defender's six neighbours.
		int atkNode = 0;		// 攻击方所处索引
		int defPos = defencer.GetAttribute<ComAttribute> ().curPosIdx;
		HexNode defNode =  WorldUtil.GetHexNode (defPos);
		
		// 寻找receiver->sender方向 - 顺（1 2 3 5 6 7）| 逆(1 7 6 5 3 2)
		for(int i = 0; i < 6; i++)
		{
			Vector3i neighborPos = defNode.position + HexNeighbors.neighbours[i];
			HexNode node = WorldUtil.GetHexNode (neighborPos);

			// 攻击位置 不是障碍物
			if(node != null && node.Index() == atkIdx)
			{
				atkNode = i;
				break;
			}
		}

		// 顺时针轮训
		for(int i = 0; i < 6; i++)
		{
			// lstRan holds offsets counted from the attacker's direction. Example: with the
			// attacker in direction 4 and lstRan {0, 2}, i=0 hits direction 4, the attacker's own
			// hex, which Caculate skips because its occupant is the attacker. atkNode then steps
			// 5, 0, so i=2 hits direction 0.
			if(lstRan.Contains(i))
			{
				// The body always breaks after one pass, so each matching offset gives exactly one
				// Caculate call.
				while (atkNode < 6)
				{
					Vector3i neighborPos = defNode.position + HexNeighbors.neighbours[atkNode];
					
					Caculate (attacker, neighborPos, randomVal, ref data);
					break;
				}
			}

			// 重置方向
			atkNode = (atkNode >= 5) ? 0 : ++atkNode;
		}

		return data;
	}

	// 未知固定索引大小，未知固定索引集合 - 范围攻击 钻地攻击
	private static AoeData HandlerAroundRandomAoeData (ArmyUnit attacker, ArmyUnit defencer, int iCount, float randomVal)
	{
		// Picks distinct neighbours of the defender at random, removing each pick from the
		// candidates, until data holds iCount entries or no candidates remain. The HexNode
		// Caculate adds an entry for every visited hex, even an empty or friendly one, so those
		// count toward iCount. Example: iCount 2 with six neighbours resolves two random distinct
		// neighbours. Hex choice uses UnityEngine.Random; randomVal only feeds the damage formula.
		AoeData data = new AoeData ();
		if(iCount == 0) 
			return data;
		
		HexNode defNode =  WorldUtil.GetHexNode (defencer.GetAttribute<ComAttribute> ().curPosIdx);
		List<HexNode> lstNodes = WorldUtil.GetNeighborNodes (defNode.Index());

		while (true)
		{
			if(data.lstAoeitems != null && data.lstAoeitems.Count >= iCount)
				break;

			if(lstNodes.Count == 0) 
				break;

			int index = UnityEngine.Random.Range(0, lstNodes.Count);
			HexNode node = lstNodes[index];
			lstNodes.Remove(node);

			// Skips the defender's own hex if the neighbour list holds it.
			if(node.Index() == defNode.Index()) 
				continue;

			Caculate (attacker, node, randomVal, ref data);
		}

		return data;
	}

	// 未知固定索引集合 固定索引连续长度攻击 - 顶头攻击
	private static AoeData HandlerBunchAoeData (ArmyUnit attacker, int atkIdx, ArmyUnit defencer, int sIndex, int maxLen, float randomVal)
	{
		AoeData data = new AoeData ();
		if(maxLen < 1) 
			return data;

		int atkNode = 0;		// 攻击方所处索引
		int defPos = defencer.GetAttribute<ComAttribute> ().curPosIdx;
		HexNode defNode = WorldUtil.GetHexNode (defPos);

		// 寻找receiver->sender方向 - 顺（1 2 3 5 6 7）| 逆(1 7 6 5 3 2)
		for(int i = 0; i < 6; i++)
		{
			Vector3i neighborPos = defNode.position + HexNeighbors.neighbours[i];
			HexNode node = WorldUtil.GetHexNode (neighborPos);
			
			// 攻击位置 不是障碍物
			if(node != null && node.Index() == atkIdx)
			{
				atkNode = i;
				break;
			}
		}

		// 顺时针轮训
		for(int i = 0; i < 6; i++)
		{
			// Rotates sIndex steps from the attacker's direction. An sIndex outside 0..5 never
			// matches, so six steps wrap back to the starting direction.
			if(sIndex == i)
				break;

			atkNode = (atkNode >= 5) ? 0 : ++atkNode;
		}

		// Walks maxLen hexes in a straight line outward from the defender. Example: attacker in
		// direction 1, sIndex 3 and maxLen 2 aims along direction 4 and hits the next two hexes on
		// that line; off-map positions add no entry.
		Vector3i startPos = defNode.position;
		Vector3i dirPos = HexNeighbors.neighbours[atkNode];
		for(int j = 0; j < maxLen; j++)
		{
			startPos += dirPos;
			Caculate (attacker, startPos, randomVal, ref data);
		}
		
		return data;
	}

	/// <summary>
	/// Resolves one hex given by position. An off-map position counts as unit ID 0, and a hex
	/// holding the attacker adds nothing. An empty hex or a same-side unit adds a zero entry, but
	/// only if the hex exists. An enemy takes the rounded, negated hurt and a nuqi change; if it
	/// dies, it is reported and unbound from its hex.
	/// </summary>
	private static void Caculate (ArmyUnit attacker, Vector3i targetPos, float randomVal, ref AoeData data)
	{
		HexNode node = WorldUtil.GetHexNode (targetPos);
		int iTargetUnitId = node != null ? WorldArmyUtil.GetArmyID (node) : 0;
		if(iTargetUnitId == attacker.GetAttribute<ComAttribute>().clientID)
		{
			return;
		}

		float atkRealNuqiVal = 0f;

		ArmyUnit defencer = HubDataUtil.Get_ArmyUnit (iTargetUnitId);
		// 如果没有在范围内发现目标，不需要继续做下去了
		if (defencer == null || defencer.GetAttribute<ComAttribute>().isAI == attacker.GetAttribute<ComAttribute>().isAI)
		{
			if(node != null)
			{
				data.Add (0, node.Index(), 0, 0f);
			}

			return;
		}

		// 非我方单位
		float hurtValue = 0f;
		float originHurtvalue = 0f;
		CaculatorEx.CaculateHurtValue (attacker, defencer, randomVal, ref hurtValue, ref originHurtvalue);
	
		// Mathf.RoundToInt rounds halves to even, so a hurt of 12.5 becomes -12 and 12.6 becomes
		// -13.
		int iRealHurtVal = -Mathf.RoundToInt (hurtValue);
		defencer.UpdateLifeValue (iRealHurtVal);

		
		// 怒气值
		float originalNuqiVal = 0f;
		Caculator.CaculateNuqiVal (attacker, defencer, ref originalNuqiVal, ref atkRealNuqiVal);
		defencer.UpdateNuqiVal (atkRealNuqiVal);
		
		// 消息与校验
		if(defencer.IsDestroied())
		{
			BattleReport.Instance().AddDeathforceData (defencer);
			HubDataUtil.SetArmyUnitInHexNode (0, node.Index());
		}

		data.Add (iTargetUnitId, node.Index(), iRealHurtVal, atkRealNuqiVal);
	}

	/// <summary>
	/// Resolves one hex node and always adds an entry. For an empty or same-side hex, the ID,
	/// damage and nuqi stay 0. An enemy that dies is reported, unbound from its hex, and has its
	/// field of view recomputed with false.
	/// </summary>
	private static void Caculate (ArmyUnit attacker, HexNode h, float randomVal, ref AoeData data)
	{
		int targetUnitID = 0;
		int damageVal = 0;
		float defRealNuqiVal = 0f;
		
		ArmyUnit defencer = HubDataUtil.Get_ArmyUnit (WorldArmyUtil.GetArmyID(h));
		if( defencer  != null && defencer.GetAttribute<ComAttribute>().isAI != attacker.GetAttribute<ComAttribute>().isAI)
		{
			float hurtValue = 0f;
			float originHurtvalue = 0f;
			
			ComAttribute defAttr = defencer.GetAttribute<ComAttribute>();
			FightAttribute fAttr = defencer.GetAttribute<FightAttribute>();
			
			targetUnitID = defAttr.clientID;
			CaculatorEx.CaculateHurtValue (attacker, defencer, randomVal, ref hurtValue, ref originHurtvalue);
			
			// 实际的伤害值
			damageVal = -Mathf.RoundToInt (hurtValue);
			defencer.UpdateLifeValue (damageVal);

			
			// 怒气值
			float originalNuqiVal = 0f;
			Caculator.CaculateNuqiVal (attacker, defencer, ref originalNuqiVal, ref defRealNuqiVal);
			defencer.UpdateNuqiVal (defRealNuqiVal);
			
			// 消息与校验
			if(defencer.IsDestroied())
			{
				BattleReport.Instance().AddDeathforceData (defencer);
				HubDataUtil.SetArmyUnitInHexNode (0, h.Index());
				ISetter.Setter().Set_ArmyUnitFieldsofViewOnLogical(defAttr, fAttr, fAttr.curVision, false);
			}
		}
			
		data.Add (targetUnitID, h.Index(), damageVal, defRealNuqiVal);
	}

	#endregion
}

#endregion

#region BuildHandler

#region Back

/// <summary>
/// Holds one pending back-step record set by a Set overload. Build looks up a handler by the
/// record's subType; the handler moves units back and returns a BackTrapCommand. Build then clears
/// the record, so each Set feeds at most one Build.
/// </summary>
public class BackTrapBuilder : IBuildHandler, ICmdBuilder
{
	#region Field

	protected BackStepData						_data;
	protected Dictionary<CommandType, 
		OnBackStepHandler> 	_dictBackStepFunc = new Dictionary<CommandType, OnBackStepHandler>();

	#endregion

	#region Constructor

	public BackTrapBuilder ()
	{
		// Only these two command types have handlers; Build returns null for any other subType.
		_dictBackStepFunc[CommandType.Move_Command] = BackStepMoveHandler;
		_dictBackStepFunc[CommandType.Swap_Command] = BackStepSwapHandler;
	}

	#endregion

	#region Method
	
	public void Set (int actorID, int newPos, float acVal)
	{
		_data = new MoveBackStepData(actorID, newPos, acVal);
	}
	
	public void Set (int actorID, int swapID, int t0, int t1, float a0, float a1)
	{
		_data = new SwapBackStepData(actorID, swapID, t0, t1, a0, a1);
	}
	
	public void Set (ICommand cmd)
	{
		// Assumes every command handed in is a ZentafenCommand; the actor must still be alive or
		// nothing is recorded.
		ZentafenCommand dc = cmd as ZentafenCommand;
		int actorID = dc.actorID;
		ArmyUnit atkUnit = HubDataUtil.Get_ArmyUnit (actorID);
		if(atkUnit == null || atkUnit.IsDestroied())
			return;

		if(cmd.type == CommandType.Move_Command)
		{
			MoveCommand info = cmd as MoveCommand;
			// The unit's lastPosIdx at Set time is stored as newPos for the command.
			// BackStepMoveHandler reads lastPosIdx again when Build runs to do the actual move.
			Set(actorID, atkUnit.GetAttribute<ComAttribute>().lastPosIdx, info.actionValue);
		}
		else if(cmd.type == CommandType.Swap_Command)
		{
			SwapCommand info = cmd as SwapCommand;
			ArmyUnit swapUnit = HubDataUtil.Get_ArmyUnit (info.swapID);
			// A swap is recorded only when both units exist and are alive.
			if(swapUnit == null || swapUnit.IsDestroied())
				return;

			Set(actorID, info.swapID, info.targetIdx0, info.targetIdx1, info.actionVal0, info.actionVal1);
		}
	}
	
	public ICommand Build ()
	{
		BackTrapCommand cmd = null;
		if(_data != null && _dictBackStepFunc.ContainsKey(_data.subType))
		{
			cmd = _dictBackStepFunc[_data.subType].Invoke();
			
			if(cmd != null)
			{
				OnBuildSuccess(cmd);
				// The withdraw counter grows only when a command was produced.
				BattleStatisticalCounter.Instance().WithdrawCount();
			}
		}
		
		Clear();
		return cmd;
	}
	
	public void Clear ()
	{
		_data = null;
	}
	
	private BackTrapCommand BackStepMoveHandler ()
	{
		if(_data == null)
			return null;
		
		MoveBackStepData data = _data as MoveBackStepData;
		
		ArmyUnit actor = HubDataUtil.Get_ArmyUnit (data.actorID);
		if(actor == null || actor.IsDestroied())
			return null;

		ComAttribute comAttr = actor.GetAttribute<ComAttribute>();
		FightAttribute fAttr = actor.GetAttribute<FightAttribute>();
		
		// Exchanges the current and last positions. For example, a unit at 20 whose last position
		// is 15 ends at 15 with last position 20. temp keeps the old index so its hex can be freed
		// before the unit is bound at the restored one.
		int temp = comAttr.curPosIdx;
		actor.UpdateActionValue (data.actionVal);
		actor.UpdatePosition (comAttr.lastPosIdx);
		actor.UpdateLastPosition (temp);
		actor.state = State.Idle;
		
		HubDataUtil.SetArmyUnitInHexNode (0, temp);
		HubDataUtil.SetArmyUnitInHexNode (comAttr.clientID, comAttr.curPosIdx);

		ISetter.Setter().Set_ArmyUnitFieldsofViewOnLogical(comAttr, fAttr, fAttr.curVision, true);

		BackTrapCommand cmd = new BackTrapCommand (data.actorID, data.newPos, data.actionVal);
		cmd.CaculateDependID();
		
		return cmd;
	}
	
	
	private BackTrapCommand BackStepSwapHandler ()
	{
		if(_data == null)
			return null;
		
		SwapBackStepData data = _data as SwapBackStepData;
		
		ArmyUnit actor = HubDataUtil.Get_ArmyUnit (data.actorID);
		ArmyUnit sourceActor = HubDataUtil.Get_ArmyUnit (data.swapID);
		if(actor == null || actor.IsDestroied() || sourceActor == null || sourceActor.IsDestroied())
			return null;

		ComAttribute comAttr0 = actor.GetAttribute<ComAttribute> ();
		FightAttribute fAttr0 = actor.GetAttribute<FightAttribute> ();
		
		ComAttribute comAttr1 = sourceActor.GetAttribute<ComAttribute> ();
		FightAttribute fAttr1 = sourceActor.GetAttribute<FightAttribute> ();
		
		// 行动力负值
		actor.UpdateActionValue (data.actionVal0);
		sourceActor.UpdateActionValue (data.actionVal1);
		
		// 主动者
		actor.UpdateLastPosition (comAttr0.curPosIdx);
		actor.UpdatePosition (data.targetIdx1);
		
		// 被动者
		
		sourceActor.UpdateLastPosition (comAttr1.curPosIdx);
		sourceActor.UpdatePosition (data.targetIdx0);
		
		// Both hexes are rebound to their new occupants; neither is set to 0 here.
		HubDataUtil.SetArmyUnitInHexNode (data.actorID, data.targetIdx1);
		HubDataUtil.SetArmyUnitInHexNode (data.swapID, data.targetIdx0);

		ISetter.Setter().Set_ArmyUnitFieldsofViewOnLogical(comAttr0, fAttr0, fAttr0.curVision, true);
		ISetter.Setter().Set_ArmyUnitFieldsofViewOnLogical(comAttr1, fAttr1, fAttr1.curVision, true);

		BackTrapCommand cmd = new BackTrapCommand (data.actorID, data.swapID, data.targetIdx0, data.targetIdx1, data.actionVal0, 
		                                           data.actionVal1);
		cmd.CaculateDependID();

		return cmd;
	}

	#endregion

	#region Delegates

	public delegate BackTrapCommand OnBackStepHandler ();

	#endregion
}

#endregion


#region Ballista2

/// <summary>
/// Builds one ballista attack from an attacker ID, two directions and a list of per-hex atoms from
/// MakeAtomAttacks. Build resolves every atom against the current units in one pass.
/// </summary>
public class Ballista2AttackBuilder : IBuildHandler, ICmdBuilder
{
	#region Field

	protected int 							_attackerID;
	protected Vector3 						_direction;
	protected Vector3 						_lockDir;
	protected List<Ballista2AtomAttack>		_lstAtomTarget;

	#endregion

	#region Constructor

	public Ballista2AttackBuilder ()
	{

	}

	#endregion

	#region Method

	public void Set (int atkID, Vector3 dir, Vector3 lDir, List<Ballista2AtomAttack> lstAtoms)
	{
		_attackerID = atkID;
		_direction = dir;
		_lockDir = lDir;
		_lstAtomTarget = lstAtoms;
	}

	public ICommand Build ()
	{
		Ballista2AttackCommand cmd = null;
		ArmyUnit attacker = HubDataUtil.Get_ArmyUnit (_attackerID);
		if(attacker != null && !attacker.IsDestroied())
		{
			FightAttribute fAttr = attacker.GetAttribute<FightAttribute> ();
			if(fAttr.IsAttackEnabled())
			{
				// originAction, randomVal and the nuqi snapshot are all taken before any atom is
				// resolved. The snapshot decides RunOnce below, so nuqi gained during this attack
				// cannot trigger the skill in the same attack.
				float originAction = Caculator.CalAttackAction (attacker, null);
				float randomVal = IRandomUtil.Range (0f, 1f);
				float originalNuqi = fAttr.nuqiVal;
				
				attacker.GeneralPrevBuffs (null);
				
				cmd = new Ballista2AttackCommand (attacker.GetAttribute<ComAttribute>().clientID, _direction, _lockDir, originAction, randomVal);
				cmd.lstAtomTarget = CalAtomAttackImmediate (attacker, _lstAtomTarget, randomVal, ref cmd);

				attacker.UpdateAttackCount (1);
				attacker.UpdateActionValue (-originAction);
				if(originalNuqi >= 1f)	// 攻方大招Buff
					attacker.nuQiSkill.RunOnce ();

				// 记录
				cmd.dictBuffs[_attackerID] = attacker.nuQiSkill.GetBuffs ();
				// The attacker stays Idle while action value remains after paying originAction;
				// otherwise it is set to Back.
				attacker.state = fAttr.curActionVal > 0 ? State.Idle : State.Back;

				cmd.CaculateDependID();
				OnBuildSuccess (cmd);
			}
		}

		Clear ();
		return cmd;
	}

	public void Clear ()
	{
		_attackerID = 0;
		_direction = Vector3.zero;
		_lockDir = Vector3.zero;
		_lstAtomTarget = null;
	}

	/// <summary>
	/// Turns target indices into atoms in order, with level equal to list position plus 1. An index
	/// of -1 gives a NONE atom. A hex with a building gives a BUILDING atom only if the building is
	/// on the other side, and otherwise nothing. Any other hex gives an ARMY atom for an enemy
	/// unit, or else a NONE atom. Example: {12, -1, 30}, with an enemy at 12 and a friendly
	/// building at 30, yields ARMY level 1 and NONE level 2, and no entry for 30.
	/// </summary>
	public static List<Ballista2AtomAttack> MakeAtomAttacks (int unitID, List<int> lstTargets)
	{
		ArmyUnit atkUnit = HubDataUtil.Get_ArmyUnit (unitID);
		List<Ballista2AtomAttack> lstAtomTatetll = new List<Ballista2AtomAttack>();
		for(int i = 0; i < lstTargets.Count; i++)
		{
			int level = i + 1;

			int idx = lstTargets[i];
			if(idx == -1)
			{
				lstAtomTatetll.Add (new Ballista2AtomAttack (0, 0, idx, -1, level, editor_object_type.NONE, 0, 0f, 0f));
			}
			else
			{
				HexNode node = WorldUtil.GetHexNode (idx);
				WorldBuilding building = WorldBuildingUtil.GetBuilding (node);
				
				if(building != null)
				{
					ArmyUnit buildUnit = HubDataUtil.Get_BuildingUnit (idx);
					if(buildUnit.GetAttribute<ComAttribute>().isAI != atkUnit.GetAttribute<ComAttribute>().isAI)
					{
						int unitID1 = WorldArmyUtil.GetArmyID(node);
						lstAtomTatetll.Add (new Ballista2AtomAttack (buildUnit.GetAttribute<ComAttribute>().clientID, unitID1, idx, idx, level, 
						                                             editor_object_type.BUILDING, 0, 0f, 0f));
					}
				}
				else
				{
					// 非我方,优先攻击
					bool fixD = true;
					int unitID2 = WorldArmyUtil.GetArmyID(node);
					if(unitID2!= 0)
					{
						ArmyUnit unit = HubDataUtil.Get_ArmyUnit (unitID2);
						if(unit != null &&  unit.GetAttribute<ComAttribute>().isAI != atkUnit.GetAttribute<ComAttribute>().isAI)
						{
							fixD = false;
							lstAtomTatetll.Add (new Ballista2AtomAttack (unitID2, unitID2, idx, -1, level, editor_object_type.ARMY, 0, 0f, 0f));
						}
					}
					
					if(fixD)
						lstAtomTatetll.Add (new Ballista2AtomAttack (0, 0, idx, -1, level, editor_object_type.NONE, 0, 0f, 0f));
				}				
			}
		}
		
		return lstAtomTatetll;
	}

	/// <summary>
	/// Resolves atoms in order. While buff type 3 runs, the first ARMY atom that is not last may
	/// knock its non-building target into the next atom's hex. This happens when that hex exists,
	/// is not exclusive with the target's object and holds no army. When the knockback is blocked,
	/// ballista2AttackBuffFactor goes to the damage instead. If no atom is ARMY or BUILDING, only
	/// the first atom records an attacker nuqi gain.
	/// </summary>
	private List<Ballista2AtomAttack> CalAtomAttackImmediate (ArmyUnit attacker, List<Ballista2AtomAttack> lstAtomAttack, float randomVal,
	                                                           ref Ballista2AttackCommand cmd)
	{
		bool finalIDx = true;
		bool isAttackArmy = false;
		float originNuqi = attacker.GetAttribute<FightAttribute>().nuqiVal;
		
		for(int i = 0; i < lstAtomAttack.Count; i++)
		{
			Ballista2AtomAttack obj = lstAtomAttack[i];
			if(obj.type == editor_object_type.ARMY)
			{
				int nextPos = -1;
				float ballistaAttackFactor = 0f;
				
				// 这条Buff是不累加的
				if(attacker.nuQiSkill.IsRunningTypeOfBuff(3) && finalIDx && i < lstAtomAttack.Count - 1)
				{
					Ballista2AtomAttack nextItem = lstAtomAttack[i+1];
					ArmyUnit defencer = HubDataUtil.Get_ArmyUnit(obj.clientID);
					HexNode nextNode = WorldUtil.GetHexNode(nextItem.idx);
					if(!defencer.GetAttribute<ComAttribute>().isBuiling)
					{
						// 1.	有没有放大招
						// 2.	击飞索引目标是否被阻塞不可站立了
						// 3.	下一次的攻击是不是建筑
						
						bool isMutex = nextNode == null || ConstructionExclusion.IsMutex(defencer.GetAttribute<ComAttribute>().objID, nextNode.terrainObjectID);
						nextPos = isMutex || WorldArmyUtil.HasArmy(nextNode) ? -1 : nextItem.idx;
						ballistaAttackFactor = nextPos != -1 ? 0 : attacker.GetAttribute<FightAttribute>().ballista2AttackBuffFactor;
					}
					
					if(nextPos != -1)
					{
						// 移除对象在网格中的绑定关系
						HubDataUtil.SetArmyUnitInHexNode(0, obj.idx);
						
						// 重新绑定对象与位置的绑定关系
						HubDataUtil.SetArmyUnitInHexNode (obj.clientID, nextPos);
						defencer.UpdatePosition(nextPos);
					}
					
					// Cleared after the first ARMY atom that enters this check, so later ARMY
					// atoms never get knockback or the factor.
					finalIDx = false;
				}
				
				isAttackArmy = true;
				CalArmyUnitDamage (attacker, ref cmd, ref obj, randomVal, originNuqi, lstAtomAttack.Count, nextPos, ballistaAttackFactor);
			}
			else if(obj.type == editor_object_type.BUILDING)
			{
				isAttackArmy = true;
				CalBuildUnitDamage(attacker, ref obj, randomVal);
			}
		}
		
		// 走到这里是之前攻击目标都不是"建筑"和"角色"
		if(!isAttackArmy && lstAtomAttack.Count > 0)
		{
			float atkNuqiVal = Caculator.CaculateAttackerPerHitNuqiValByBallisa2 (attacker, null);
			lstAtomAttack[0].atkNuqiVal = atkNuqiVal;
			attacker.UpdateNuqiVal (atkNuqiVal);
		}
		
		return lstAtomAttack;
	}

	/// <summary>
	/// Applies one ARMY atom. The hurt, the defender's nuqi and the knockback index are written
	/// into the atom, the defender loses iRealHurtVal, and its buffs are recorded in the command.
	/// The attacker gains nuqi only if the defender was alive before this hit, so a killing hit
	/// still pays. Returns false only when no unit exists for the atom's ID.
	/// </summary>
	private bool CalArmyUnitDamage (ArmyUnit attacker, ref Ballista2AttackCommand cmd, ref Ballista2AtomAttack atomAttack, float randomVal, 
	                                 float originalNuqi, int maxLevel, int defNextPos = -1, float ballistaAttackFactor = 0f)
	{
		int iTargetUnitId = atomAttack.clientID;
		ArmyUnit defencer = HubDataUtil.Get_ArmyUnit (iTargetUnitId);
		if(defencer != null)
		{
			bool isDestroied = defencer.IsDestroied();
			int iRealHurtVal = 0;
			int originHurtVal = 0;
			
			// maxLevel is the atom count, so a three-atom list passes 2 here.
			Caculator.CaculateHurtValAttackedByBallisa2 (attacker, defencer, randomVal, maxLevel - 1, originalNuqi, ballistaAttackFactor, ref iRealHurtVal, 
			                                             ref originHurtVal);
			
			atomAttack.hurtVal = -iRealHurtVal;
			atomAttack.defNuqiVal = Caculator.CaculateDefNuqiValByBallisa2 (attacker, defencer, atomAttack.level);
			atomAttack.defNexPosIdx = defNextPos;
			
			// 角色扣血
			defencer.UpdateLifeValue (-iRealHurtVal);
			defencer.UpdateNuqiVal (atomAttack.defNuqiVal);
			
			// 记录
			cmd.dictBuffs[defencer.GetAttribute<ComAttribute>().clientID] = defencer.nuQiSkill.GetBuffs ();
			
			if(!isDestroied)	// 且未死亡
			{
				// 怒气值（一次攻击同时涨多次）
				float atkNuqiVal = Caculator.CaculateAttackerPerHitNuqiValByBallisa2 (attacker, defencer);
				atomAttack.atkNuqiVal = atkNuqiVal;
				attacker.UpdateNuqiVal (atkNuqiVal);
			}
			
			// 消息与校验
			if(defencer.IsDestroied())
			{
				ComAttribute defAttr = defencer.GetAttribute<ComAttribute>();
				FightAttribute fAttr = defencer.GetAttribute<FightAttribute>();
				
				BattleReport.Instance().AddDeathforceData (defencer);
				HubDataUtil.SetArmyUnitInHexNode (0, defAttr.curPosIdx);
				ISetter.Setter().Set_ArmyUnitFieldsofViewOnLogical(defAttr, fAttr, fAttr.curVision, false);
			}
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Applies one BUILDING atom only when its index is set and the building exists, is on the
	/// other side and still stands. The computed hurt is passed to UpdateLifeValue without
	/// negation, and a building destroyed by it is removed from its hex. Returns whether damage was
	/// applied.
	/// </summary>
	private bool CalBuildUnitDamage (ArmyUnit attacker, ref Ballista2AtomAttack atomAttack, float randomVal)
	{
		int idx = atomAttack.idx;
		if(idx != -1)
		{
			HexNode node =  WorldUtil.GetHexNode (idx);
			ArmyUnit buildUnit = HubDataUtil.Get_BuildUnit (atomAttack.clientID);
			if(buildUnit != null && buildUnit.GetAttribute<ComAttribute>().isAI != attacker.GetAttribute<ComAttribute>().isAI && !buildUnit.IsDestroied())
			{
				atomAttack.hurtVal = Caculator.CaculateDamageAttackedByBallisa2 (attacker, buildUnit, randomVal, atomAttack.level);
				buildUnit.UpdateLifeValue (atomAttack.hurtVal);
				
				float atkNuqiVal = Caculator.CaculateAtkNuqiValByBallisa2 (attacker);
				atomAttack.atkNuqiVal = atkNuqiVal;
				attacker.UpdateNuqiVal (atkNuqiVal);
				
				if(buildUnit.IsDestroied())
				{
					WorldBuildingUtil.RemoveBuilding (node);
				}
				
				return true;
			}
		}
		
		return false;
	}

	#endregion
}
#endregion

#endregion
