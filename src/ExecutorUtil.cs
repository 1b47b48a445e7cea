/*
 * Provides geometry and effect helpers for battle executors. The Caculate methods work out, in the
 * ground plane (x,z), where an attacker and sometimes its defender should stand to fight. They
 * start from the attacker's position, or from a path step node when one is given, and branch on
 * whether the attacker is remote or rushing or the defender is remote. DoStrikeAttackShot plays
 * the strike sound, slowdown and kill-shot presentation. IsOcupyOnBehavior checks whether another
 * unit holds a tile index.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using Elements.Battle;

public class ExecutorUtil {
	
	public ExecutorUtil(){}

	/// <summary>
	/// Results come back through ref atkNode and defNode; a node a branch does not assign keeps the
	/// caller's value. For a remote attacker atkNode becomes stepNode itself, which may be null.
	/// </summary>
	public static void CaculateUnitAttackPathNode(BaseBehavior attacker, BaseBehavior defencer, PathNode stepNode, ref PathNode atkNode, ref PathNode defNode) {
		float radius = MathCaUtil.mhNodeRadius;
		Vector3 selfPos = attacker.transform.position;
		if(stepNode != null) {
			// PathNode.value is a 2D point whose y holds the world z; the attacker's height is
			// kept.
			selfPos = new Vector3(stepNode.value.x, selfPos.y, stepNode.value.y);
		}
		if(attacker.GetAttackBehavior() == AttackBehavior.RemoteAttack)  {
			atkNode = stepNode;
		}
		else if(attacker.GetAttackBehavior() == AttackBehavior.RushAttack || defencer.GetAttackBehavior() == AttackBehavior.RemoteAttack) {
			// The attacker stops half a node radius short of the defender along the line between
			// them. Example: 10 apart with radius 2 gives a point 9 from selfPos. If the two
			// points coincide, normalized is zero and the result is selfPos.
			Vector3 atkDestPos = selfPos + (defencer.transform.position - selfPos).normalized * (Vector3.Distance(defencer.transform.position, selfPos) - radius * 0.5f);
			atkNode = new PathNode(atkDestPos.x, atkDestPos.z);
		}
		else {
			// Both sides meet near the midpoint: the attacker stops 0.15 radius short of it and
			// the defender 0.5 radius short of it from its own side. Example: 10 apart with radius
			// 2 puts the attacker 4.7 from its start and the defender 4 from its own.
			Vector3 halfPos = (selfPos + defencer.transform.position)  * 0.5f;
			Vector3 atkDestPos = selfPos + (halfPos - selfPos).normalized * (Vector3.Distance(halfPos, selfPos) - radius * 0.15f);
			Vector3 defDestPos = defencer.transform.position + (halfPos - defencer.transform.position).normalized * (Vector3.Distance(halfPos, defencer.transform.position) - radius * 0.5f);
			atkNode = new PathNode(atkDestPos.x, atkDestPos.z);
			defNode = new PathNode(defDestPos.x, defDestPos.z);
		}
	}
	
	/// <summary>
	/// Same as CaculateUnitAttackPathNode, except that in the rush or remote-defender case defNode
	/// is also set, to the defender's current position.
	/// </summary>
	public static void CaculateUnitAttackPathNodeEx(BaseBehavior attacker, BaseBehavior defencer, PathNode stepNode, ref PathNode atkNode, ref PathNode defNode) {
		float radius = MathCaUtil.mhNodeRadius;
		Vector3 selfPos = attacker.transform.position;
		if(stepNode != null) {
			selfPos = new Vector3(stepNode.value.x, selfPos.y, stepNode.value.y);
		}
		if(attacker.GetAttackBehavior() == AttackBehavior.RemoteAttack)  {
			atkNode = stepNode;
		}
		else if(attacker.GetAttackBehavior() == AttackBehavior.RushAttack || defencer.GetAttackBehavior() == AttackBehavior.RemoteAttack) {
			Vector3 atkDestPos = selfPos + (defencer.transform.position - selfPos).normalized * (Vector3.Distance(defencer.transform.position, selfPos) - radius * 0.5f);
			atkNode = new PathNode(atkDestPos.x, atkDestPos.z);
			defNode = new PathNode(defencer.transform.position.x, defencer.transform.position.z);
		}
		else {
			Vector3 halfPos = (selfPos + defencer.transform.position)  * 0.5f;
			Vector3 atkDestPos = selfPos + (halfPos - selfPos).normalized * (Vector3.Distance(halfPos, selfPos) - radius * 0.15f);
			Vector3 defDestPos = defencer.transform.position + (halfPos - defencer.transform.position).normalized * (Vector3.Distance(halfPos, defencer.transform.position) - radius * 0.5f);

			atkNode = new PathNode(atkDestPos.x, atkDestPos.z);
			defNode = new PathNode(defDestPos.x, defDestPos.z);
		}
	}

	/// <summary>
	/// Returns the plain midpoint of the two positions, y included.
	/// </summary>
	public static Vector3 CaculateUnitAssistAttackPathNode(Vector3 startPos, Vector3 targetPos) {
		Vector3 ret = (startPos+targetPos)*0.5f;
		return ret;
	}
	
	/// <summary>
	/// Soldier-level version. Positions include the soldier's offset, and spacing uses the army
	/// radius widths of both army types instead of the node radius.
	/// </summary>
	public static void CaculateSoldierAttackPathNode(Soldier attacker, Soldier defencer, PathNode stepNode, ref PathNode atkNode, ref PathNode defNode) {
		FightAttribute fattr = attacker.parent.behavior.GetAttribute<FightAttribute>();
		FightAttribute dfattr = defencer.parent.behavior.GetAttribute<FightAttribute>();
		Vector3 selfPos = attacker.trans.position;
		if(stepNode != null) {
			selfPos = new Vector3(stepNode.value.x+attacker.offset.x, selfPos.y, stepNode.value.y+attacker.offset.z);
		}
		Vector3 halfPos =  (selfPos + defencer.trans.position) * 0.5f;
		float fWidth = ZentafenUnitTemUtil.GetArmyRadiusWidth(fattr.armyType);
		float dfWidth = ZentafenUnitTemUtil.GetArmyRadiusWidth(dfattr.armyType);
		if (attacker.parent.behavior.GetAttackBehavior() == AttackBehavior.RemoteAttack) {
			// stepNode is dereferenced without a check here, so it must be non-null for remote
			// attackers.
			Vector2 atkDestPos = new Vector2(stepNode.value.x+attacker.offset.x, stepNode.value.y+attacker.offset.z);
			atkNode = new PathNode(atkDestPos);
		}
		else if(attacker.parent.behavior.GetAttackBehavior() == AttackBehavior.RushAttack || defencer.parent.behavior.GetAttackBehavior() == AttackBehavior.RemoteAttack) {
			// The attacker stops the sum of both widths from the defender. Example: 10 apart with
			// widths 1 and 1.5 gives a point 7.5 from selfPos.
			Vector3 atkDestPos = selfPos + (defencer.trans.position - selfPos).normalized * (Vector3.Distance(defencer.trans.position, selfPos) - fWidth - dfWidth);
			atkNode = new PathNode(atkDestPos.x, atkDestPos.z);
			// Only a rushing attacker pins defNode to the defender's position; if only the
			// defender is remote, defNode keeps the caller's value.
			if (attacker.parent.behavior.GetAttackBehavior() == AttackBehavior.RushAttack) {
				defNode = new PathNode(defencer.trans.position.x, defencer.trans.position.z);
			}
		}
		else {
			// Each side stops its own width short of the midpoint, which leaves a gap of both
			// widths. Example: 10 apart with widths 1 and 1.5 places the attacker 4 from its start
			// and the defender 3.5 from its own.
			Vector3 atkDestPos = selfPos + (halfPos - selfPos).normalized * (Vector3.Distance(halfPos, selfPos) - fWidth);
			Vector3 defDestPos = defencer.trans.position + (halfPos - defencer.trans.position).normalized * (Vector3.Distance(halfPos, defencer.trans.position) - dfWidth);
			atkNode = new PathNode(atkDestPos.x, atkDestPos.z);
			defNode = new PathNode(defDestPos.x, defDestPos.z);
		}
	}
	
	/// <summary>
	/// Targets a point rather than a soldier. dfa supplies the defender's width and its remote
	/// check, made through GetAttackType; otherwise the branches match
	/// CaculateSoldierAttackPathNode.
	/// </summary>
	public static void CaculateSoldierAttackPathNode2(Soldier attacker, Vector3 targetPos, PathNode stepNode, FightAttribute dfa, ref PathNode atkNode, ref PathNode defNode) {
		FightAttribute fattr = attacker.parent.behavior.GetAttribute<FightAttribute>();
		Vector3 selfPos = attacker.trans.position;
		if(stepNode != null) {
			selfPos = new Vector3(stepNode.value.x+attacker.offset.x, selfPos.y, stepNode.value.y+attacker.offset.z);
		}
		Vector3 halfPos =  (selfPos + targetPos) * 0.5f;
		float fWidth = ZentafenUnitTemUtil.GetArmyRadiusWidth(fattr.armyType);
		float dfWidth = ZentafenUnitTemUtil.GetArmyRadiusWidth(dfa.armyType);

		if (attacker.parent.behavior.GetAttackBehavior() == AttackBehavior.RemoteAttack) {
			Vector2 atkDestPos = new Vector2(stepNode.value.x+attacker.offset.x, stepNode.value.y+attacker.offset.z);
			atkNode = new PathNode(atkDestPos);
		}
		else if(attacker.parent.behavior.GetAttackBehavior() == AttackBehavior.RushAttack || dfa.GetAttackType() == AttackType.AttackType_Remote) {
			Vector3 atkDestPos = selfPos + (targetPos - selfPos).normalized * (Vector3.Distance(targetPos, selfPos) - fWidth - dfWidth);
			atkNode = new PathNode(atkDestPos.x, atkDestPos.z);
			if (attacker.parent.behavior.GetAttackBehavior() == AttackBehavior.RushAttack) {
				defNode = new PathNode(targetPos.x, targetPos.z);
			}
		}
		else {
			Vector3 atkDestPos = selfPos + (halfPos - selfPos).normalized * (Vector3.Distance(halfPos, selfPos) - fWidth);
			Vector3 defDestPos = targetPos + (halfPos - targetPos).normalized * (Vector3.Distance(halfPos, targetPos) - dfWidth);
			atkNode = new PathNode(atkDestPos.x, atkDestPos.z);
			defNode = new PathNode(defDestPos.x, defDestPos.z);
		}
	}

	/// <summary>
	/// Handles a soldier attacking a whole unit. The defender's width grows by its extension width
	/// whenever its state is not SES_Normal.
	/// </summary>
	public static void CaculSoldierAttackUnitPathNode(Soldier attacker, BaseBehavior defencer, PathNode stepNode, ref PathNode atkNode, ref PathNode defNode) {
		FightAttribute fattr = attacker.parent.behavior.GetAttribute<FightAttribute>();
		FightAttribute dfattr = defencer.GetAttribute<FightAttribute>();
		Vector3 selfPos = attacker.trans.position;
		if(stepNode != null) {
			selfPos = new Vector3(stepNode.value.x+attacker.offset.x, selfPos.y, stepNode.value.y+attacker.offset.z);
		}
		float fWidth = ZentafenUnitTemUtil.GetArmyRadiusWidth(fattr.armyType);
		float dfWidth = ZentafenUnitTemUtil.GetArmyRadiusWidth(dfattr.armyType);
		if(defencer.GetAttribute<ComAttribute>().state != SEState.SES_Normal) {
			dfWidth += ZentafenUnitTemUtil.GetArmyRadiusExtensionWidth(dfattr.armyType);
		}

		Vector2 fhltn = Vector2.zero;
		Vector2 dhltn = Vector2.zero;
		if (attacker.parent.behavior.GetAttackBehavior() == AttackBehavior.RemoteAttack) {
			Vector2 atkDestPos = new Vector2(stepNode.value.x+attacker.offset.x, stepNode.value.y+attacker.offset.z);
			atkNode = new PathNode(atkDestPos);
		}
		else if(attacker.parent.behavior.GetAttackBehavior() == AttackBehavior.RushAttack || defencer.GetAttackBehavior() == AttackBehavior.RemoteAttack) {
			// Only the defender's width is subtracted here.
			Vector3 atkDestPos = selfPos + (defencer.transform.position - selfPos).normalized * (Vector3.Distance(defencer.transform.position, selfPos) - dfWidth);
			atkNode = new PathNode(atkDestPos.x, atkDestPos.z);
		}
		else {
			// The attacker's offset shifts the defender's position so soldiers spread around the
			// target. Both stand points sit on the midpoint's z and differ only in x: the attacker
			// on its own side at its width, the defender on the other side at its width. Example:
			// selfPos x 10, defender x 0, widths 1 and 2 give attacker x 6 and defender x 3.
			Vector3 realDefencerPos = defencer.transform.position + attacker.offset;
			Vector3 halfPos =  (selfPos + realDefencerPos) * 0.5f;
			Vector2 halfVec = new Vector2(halfPos.x, halfPos.z);
			if(selfPos.x > halfVec.x) {
				fhltn = new Vector2(halfVec.x + fWidth, halfVec.y);
				dhltn = new Vector2(halfVec.x - dfWidth, halfVec.y);
			}
			else {
				fhltn = new Vector2(halfVec.x - fWidth, halfVec.y);
				dhltn = new Vector2(halfVec.x + dfWidth, halfVec.y);
			}
			Vector2 atkDestPos = new Vector2(fhltn.x, fhltn.y);
			Vector2 defDestPos = new Vector2(dhltn.x, dhltn.y);
			atkNode = new PathNode(atkDestPos);
			defNode = new PathNode(defDestPos);
		}
	}

	/// <summary>
	/// Does nothing unless IBtInitializer.IsNormal holds, and nothing for units whose isBuiling
	/// flag is set.
	/// </summary>
	public static void DoStrikeAttackShot(BaseBehavior behavior, bool isAOEValid = false) {
		if(!IBtInitializer.IsNormal())
			return;
		ComAttribute ca = behavior.GetAttribute<ComAttribute>();
		if(ca.isBuiling) {
			return;
		}
		if(isAOEValid) {
			AOEStrikeAttackShot(behavior);
		}
		else {
			NormalStrikeAttackShot(behavior);
		}
	}

	/// <summary>
	/// Plays the strike sound and, for non-AI units only, the kill-shot animation, with no
	/// slowdown.
	/// </summary>
	private static void AOEStrikeAttackShot(BaseBehavior behavior) {
		ComAttribute ca = behavior.GetAttribute<ComAttribute>();
		FightAttribute fa = behavior.GetAttribute<FightAttribute>();
		behavior.PlaySound(ArmyUtil.GetPitchSound(fa.armyType, true, fa.areaSwap), 0f);
		if(!ca.isAI) {
			CampBelongType cbType = fa.isSuccorUnit ? CampBelongType.CampBelong_Our : CampBelongType.CampBelong_Enemy;
			KillShotAnimatior.Instance().Do(fa.armyType, behavior.GetAttribute<ComAttribute>().tempID, cbType);
		}
	}

	/// <summary>
	/// Also triggers a SuspendController slowdown whose third argument is the AI flag. The
	/// kill-shot animation runs only for non-AI units, with camp Our for succor units and Enemy
	/// otherwise.
	/// </summary>
	private static void NormalStrikeAttackShot(BaseBehavior behavior) {
		Executor.OnExecuteFinishCallback callback = null;
		ComAttribute ca = behavior.GetAttribute<ComAttribute>();
		FightAttribute fa = behavior.GetAttribute<FightAttribute>();
		behavior.PlaySound(ArmyUtil.GetPitchSound(fa.armyType, true, fa.areaSwap), 0f);
		if(ca.isAI) {
			SuspendController.Instance().DoActSlowdown(fa.armyType, true, true, callback);
		}
		else {
			SuspendController.Instance().DoActSlowdown(fa.armyType, true, false, callback);
			CampBelongType cbType = fa.isSuccorUnit ? CampBelongType.CampBelong_Our : CampBelongType.CampBelong_Enemy;
			KillShotAnimatior.Instance().Do(fa.armyType, behavior.GetAttribute<ComAttribute>().tempID, cbType);
		}
	}
	
	/// <summary>
	/// Expects a GameObject under "target" in the args table and re-broadcasts the kill-shot notify
	/// with backTo true.
	/// </summary>
	private static void OnKillShotNotifyFinished(ExecuteArgs args) {
		GameObject objTarget = (GameObject)args.hsArgs["target"];
		DoKillShotNotify(true, objTarget);
	}
	
	/// <summary>
	/// Packs backTo and target into a table and dispatches ET_BattleKillShot_Notify on the battle
	/// event system.
	/// </summary>
	private static void DoKillShotNotify(bool backTo, GameObject objTarget) {
		System.Collections.Hashtable hs = new System.Collections.Hashtable();
		hs["backTo"] = backTo;
		hs["target"] = objTarget;
		EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs((int)Event_Type.ET_BattleKillShot_Notify, hs));
	}
	
	/// <summary>
	/// Scans the dictionary chosen by isAI and returns true as soon as a unit other than srcUnitID
	/// sits on tile idx. An empty dictionary gives false.
	/// </summary>
	public static bool IsOcupyOnBehavior(int srcUnitID, int idx, bool isAI) {
		bool ret = false;
		Dictionary<int, ArmyUnit> dict = HubDataUtil.Get_DictArmyUnits(isAI);
		var iter = dict.GetEnumerator();
		while(iter.MoveNext()) {
			int posIdx = iter.Current.Value.behavior.GetAttribute<ComAttribute>().curPosIdx;
			if(srcUnitID != iter.Current.Key && idx == posIdx) {
				ret = true;
				break;
			}
		}
		return ret;
	}
	
}
