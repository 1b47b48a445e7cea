/*
 * Drives one soldier's attack on one enemy soldier. A remote attacker with a path moves without an
 * end node and then fires; with no path it fires at once. Near and rush attackers move to an
 * attack node worked out by ExecutorUtil. When the path ends, _AttackMove turns both soldiers, may
 * move the defender to meet the attacker and runs the mover again. The move's end leads to
 * AttackerAttackExecute unless the attacker is suspended. With angerAOE, that continuation waits
 * until the attacker's controller resumes.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

//处理步骤３ － 小兵级部队号令攻击指令
public class SoldierAttackExecutor : Executor
{
    private Soldier attacker;
    private Soldier defencer;
    /// <summary>
    /// A copy of the caller's list, or empty when null is passed, so movePath.Count is always safe
    /// to read.
    /// </summary>
    private List<int> movePath = new List<int>();

	private bool _bStrike;
	private bool _angerAOE;
	private bool _damageAvoid;

	public SoldierAttackExecutor(Soldier attacker, Soldier defencer, List<int> movePath, float delaytime, bool bStrike, bool angerAOE, bool damageAvoid) :base(delaytime)
	{
        this.attacker = attacker;
        this.defencer = defencer;

		_bStrike = bStrike;
		_angerAOE = angerAOE;
		_damageAvoid = damageAvoid;

        if (movePath != null)
        {
            this.movePath = new List<int>(movePath.ToArray());
        }
    }

    /// <summary>
    /// Forwards the handler to the attacker's controller; a null attacker makes this do nothing.
    /// </summary>
    public void SetNotifyReleaseStrikeSkillEvent(OnVoidHandler handler){
        if (attacker != null) attacker.controller.SetNotifyStrikeReleaseSkillEvent(handler);
    }

	public override bool Execute()
	{
        if (!base.Execute()) return false;

		// A null defender stops the attack after the base Execute has already run.
		if(defencer == null) return false;

        ArmyUnit armyUnit = attacker.parent;

        PathNode pathNode = null;
        // pathNode is the world position of the path's last hex: movePath {5, 9} uses hex 9. It
        // stays null for an empty path.
        if (movePath.Count > 0)
        {
			PlaneHexMap.HexNode hexNode = WorldUtil.GetHexNode(movePath[movePath.Count-1]);
            pathNode = new PathNode(hexNode.GetWorldPos());
        }
        // Flags are set on both soldiers before any move, so the attacker is marked and the
        // defender cleared even if the attack is later skipped.
        attacker.controller.isAttacker = true;
        attacker.controller.mCurAttackCounter = 0;

        defencer.controller.isAttacker = false;
        defencer.controller.mCurAttackCounter = 0;
		

        switch (armyUnit.behavior.GetAttackBehavior())
        {
            case AttackBehavior.RemoteAttack:
                // A remote attacker with a path moves first, and bRemote makes its mover take no
                // end node; without a path it fires in place.
                if (pathNode != null) AttackerMoveExecute(attacker, defencer, pathNode, true);
                else AttackerAttackExecute(attacker, defencer);
                break;
            case AttackBehavior.NearAttack:
            case AttackBehavior.RushAttack:
                // Near and rush attackers always go through the mover, even with a null pathNode.
                AttackerMoveExecute(attacker, defencer, pathNode, false); break;
            default: break;
        }

        return true;
    }

    /** 被攻击者移动逻辑 － 当被空中单位攻击的时候 */
    private void EnemySoldierMoveNotify(Soldier s, PathNode stepNode)
    {
        // The mover is built on the defencer field and the counterattack on s; every call here
        // passes that same soldier.
        SoldierMoveExecutor ec = new SoldierMoveExecutor(defencer, null, stepNode, 0f, true, false, false);
        ec.SetFinishCallback((args) =>
		{
			// The counterattack uses nuqi when the defender unit's nuqiVal is at least 1.0.
			bool bnuqi = s.parent.behavior.GetAttribute<FightAttribute>().nuqiVal >= 1.0f;
			s.controller.DoAttack(attacker, false, 0f, bnuqi);
		});
		ec.Execute();
    }

    /// <summary>
    /// For non-remote attackers, the defender turns toward a point at the attacker unit's position
    /// plus the defender's offset. The attacker always turns along the line from that point toward
    /// the defender.
    /// </summary>
    private void DoEnemyRotation(Soldier defencer)
    {
        ArmyUnit musAttacker = attacker.parent;
        if (musAttacker != null && defencer.trans != null)
        {
            Quaternion quaternion = Quaternion.identity;
            Vector3 negativeCentrSelf = musAttacker.behavior.transform.position + defencer.offset;
            if (musAttacker.behavior.GetAttackType() != AttackType.AttackType_Remote)
            {
                quaternion = Quaternion.FromToRotation(defencer.trans.forward.normalized, (negativeCentrSelf - defencer.trans.position).normalized);
                defencer.trans.forward = quaternion * defencer.trans.forward;
            }
            quaternion = Quaternion.FromToRotation(attacker.trans.forward.normalized, (defencer.trans.position - negativeCentrSelf).normalized);
            attacker.trans.forward = quaternion * attacker.trans.forward;
        }
    }

    private void DoAttackerRotation(Soldier attacker)
    {
        ArmyUnit musDefencer = defencer.parent;
        if (musDefencer != null)
        {
            // The attacker faces the defender unit's position plus the attacker's own offset.
            // Because this overwrites forward, whichever rotation runs last decides the attacker's
            // final facing.
            Vector3 defencerDir = musDefencer.behavior.transform.position + attacker.offset;
            attacker.trans.forward = (defencerDir - attacker.trans.position).normalized;
        }
    }

    private void OnAttackerExecuteMoveEnd(ExecuteArgs args)
    {
        Soldier attacker = (Soldier)args.hsArgs["attacker"];
        Soldier defencer = (Soldier)args.hsArgs["defencer"];
        // A suspended attacker, such as one stopped by the AoE flag on its last node, skips its
        // attack and finishes straight away.
        if (!attacker.controller.IsSuspend())
        {
            AttackerAttackExecute(attacker, defencer);
        }
        else
        {
            ExecuteFinishCallback();
        }
    }

    private void AttackerMoveExecute(Soldier attacker, Soldier defencer, PathNode pathNode, bool bRemote = false)
    {
        PathNode attckNode = null;
        PathNode defNode = null;
        // Fills attckNode and defNode by ref from the end node; remote attackers ignore attckNode.
        ExecutorUtil.CaculateSoldierAttackPathNode(attacker, defencer, pathNode, ref attckNode, ref defNode);
        PathNode bNode = bRemote ? null : attckNode;

        // With angerAOE, a path means the mover stops and suspends on its last hex. Without a
        // path, isaoerotate goes into the mover's suspend parameter instead.
        bool isaoestop = _angerAOE && movePath != null && movePath.Count > 0;
        bool isaoerotate = _angerAOE && (movePath == null || movePath.Count == 0);

        SoldierMoveExecutor executor = new SoldierMoveExecutor(attacker, movePath, bNode, delaytime

                                                               , true, isaoestop, isaoerotate);
        Hashtable args = new Hashtable();
        args.Add("attacker", attacker);
        args.Add("defencer", defencer);

        executor.SetFinsihCallbackArgs(args);
        executor.SetFinishCallback(OnAttackerExecuteMoveEnd);
        // When the path ends, _AttackMove runs and calls Execute on this same mover again.
        executor.SetOnMovePathNodeFinishedCallback((ExecuteArgs iargs)=>
		{

           _AttackMove(executor, attacker, defencer, defNode);
		});


        // With no path node, _AttackMove runs at once instead of waiting for the path callback.
        if (pathNode != null) executor.Execute();
        else
        {
            _AttackMove(executor, attacker, defencer, defNode);
        }
    }

	private void _AttackMove(SoldierMoveExecutor executor, Soldier attacker, Soldier defencer, PathNode defNode){ 

        // Enemy first, then attacker, so the attacker ends up facing the defender unit's position
        // plus its own offset.
        DoEnemyRotation(defencer);
        DoAttackerRotation(attacker);

        if (_angerAOE)
        {
            // With angerAOE, the defender's move and the rest of the attacker's move wait for the
            // attacker's controller to resume, which matches the suspend the mover applies.
            attacker.controller.SetOnResumeCallback((iargs)=>
			{
				// Skipped when there is no defender node or damage is avoided.
				if(defNode != null && !_damageAvoid) EnemySoldierMoveNotify(defencer, defNode);
				executor.Execute();
			});
        }
        else
        {
			if(defNode != null && !_damageAvoid) EnemySoldierMoveNotify(defencer, defNode);
			executor.Execute();
        }
	
	}

    private void AttackerAttackExecute(Soldier attacker, Soldier defencer)
    {
        // Attacker first, then enemy, so here the attacker's final facing comes from
        // DoEnemyRotation.
        DoAttackerRotation(attacker);
        DoEnemyRotation(defencer);
        // A remote attack also starts the defender's hurt at the same moment, while a near attack
        // only plays the attack. In both cases the finish fires from the attack callback.
        if (attacker.parent.behavior.GetAttackType() == AttackType.AttackType_Remote)
        {
            attacker.controller.DoAttack(defencer, true, 0f,_bStrike,( (Soldier s) =>
                                {
                                    ExecuteFinishCallback();

                                })
                            );
            defencer.controller.DoHurt(attacker, 0f, _bStrike);
        }
        else
        {
            attacker.controller.DoAttack(defencer, true, 0f,_bStrike,( (Soldier s) =>
                                {
                                    ExecuteFinishCallback();

                                })
                            );
        }
    }
}
