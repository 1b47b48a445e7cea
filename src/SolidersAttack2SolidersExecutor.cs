/*
 * Runs the walk-back phase after one soldier unit attacks another. Each side's surviving soldiers
 * walk to their own unit's cell while facing the opponent. MovingStartAfterAttack sets how many
 * sides must report back. Each side's counter starts at its soldier count plus one and is lowered
 * by the per-soldier callbacks and by the overridden finish callbacks. When a side's counter
 * reaches zero, the shared side counter drops; when that reaches zero, MovingEndAfterAttack runs
 * once.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class SolidersAttack2SolidersExecutor : BaseAttackUnitSoldiersExecutor
{
	/// <summary>
	/// Number of sides (0 to 2) that still have to finish moving back; all four finish callbacks
	/// lower it.
	/// </summary>
	private int iActiveMovingBackCounter;

	private int iDefencerActiveCounter;

	/// <summary>
	/// Set on the first MovingEndAfterAttack so that later completions cannot finish the attack
	/// again.
	/// </summary>
	private bool _Finished;

	public SolidersAttack2SolidersExecutor(BaseBehavior attacker, BaseBehavior defencer, ZentafenCommand command)
		: base(attacker, defencer, command)
	{
	}

	protected override void DoStartAttack()
	{
		_atkBehavior.HideOutline();
		_defBehavior.HideOutline();
		base.DoStartAttack();
	}

	protected override void MovingStartAfterAttack()
	{
		base.MovingStartAfterAttack();
		if (_atkBehavior.IsDestroied())
		{
			// With a destroyed attacker, only the defender can walk back, unless it is destroyed,
			// stays put at range, or the attacker was rushing.
			if (_defBehavior.IsDestroied() || _atkBehavior.GetAttackBehavior() == AttackBehavior.RushAttack || _defBehavior.GetAttackBehavior() == AttackBehavior.RemoteAttack)
			{
				iActiveMovingBackCounter = 0;
			}
			else
			{
				iActiveMovingBackCounter = 1;
			}
		}
		else if (_atkBehavior.GetAttackBehavior() == AttackBehavior.RemoteAttack || _atkBehavior.GetAttackBehavior() == AttackBehavior.RushAttack || _defBehavior.IsDestroied() || _defBehavior.GetAttackBehavior() == AttackBehavior.RemoteAttack)
		{
			// A ranged or rushing attacker, or a destroyed or ranged defender, leaves exactly one
			// side to wait for.
			iActiveMovingBackCounter = 1;
		}
		else
		{
			// Both units are alive and melee, so both sides must report back before the attack
			// ends.
			iActiveMovingBackCounter = 2;
		}
	}

	protected override void OnAfterAttackerMovingFinishCallback(ExecuteArgs args)
	{
		iAttackerActiveCounter--;
		// Uses <= so that extra decrements past zero do not block the next step.
		if (iAttackerActiveCounter <= 0)
		{
			iActiveMovingBackCounter--;
			if (iActiveMovingBackCounter <= 0)
			{
				MovingEndAfterAttack();
			}
		}
	}

	protected override void OnAfterDefencerMovingFinishCallback(ExecuteArgs args)
	{
		iDefencerActiveCounter--;
		if (iDefencerActiveCounter <= 0)
		{
			iActiveMovingBackCounter--;
			if (iActiveMovingBackCounter <= 0)
			{
				MovingEndAfterAttack();
			}
		}
	}

	protected override void AttackerMovingBack_1()
	{
		List<Soldier> lstNoReadyforDeathSoldiers = _atkBehavior.director3D.lstNoReadyforDeathSoldiers;
		// Plus one leaves one decrement beyond the soldiers, which
		// OnAfterAttackerMovingFinishCallback can supply; for example, 3 soldiers give a counter
		// of 4.
		iAttackerActiveCounter = lstNoReadyforDeathSoldiers.Count + 1;
		base.AttackerMovingBack_1();
		// Each soldier heads for its own unit's cell plus its formation offset and faces the enemy
		// cell plus the same offset.
		Vector3 vector = MathCaUtil.ToVector3(_atkBehavior.GetAttribute<ComAttribute>().curPosIdx, 0.01f);
		Vector3 target = MathCaUtil.ToVector3(_defBehavior.GetAttribute<ComAttribute>().curPosIdx, 0.01f);
		for (int i = 0; i < lstNoReadyforDeathSoldiers.Count; i++)
		{
			Soldier soldier = lstNoReadyforDeathSoldiers[i];
			soldier.LookAt(target + soldier.offset);
			DoSoldierMove(soldier, vector, OnAttackerSoldierBackMovingFinished);
		}
	}

	protected override void DefencerMovingBack_1()
	{
		List<Soldier> lstNoReadyforDeathSoldiers = _defBehavior.director3D.lstNoReadyforDeathSoldiers;
		iDefencerActiveCounter = lstNoReadyforDeathSoldiers.Count + 1;
		base.DefencerMovingBack_1();
		Vector3 vector = MathCaUtil.ToVector3(_defBehavior.GetAttribute<ComAttribute>().curPosIdx, 0.01f);
		Vector3 target = MathCaUtil.ToVector3(_atkBehavior.GetAttribute<ComAttribute>().curPosIdx, 0.01f);
		for (int i = 0; i < lstNoReadyforDeathSoldiers.Count; i++)
		{
			Soldier soldier = lstNoReadyforDeathSoldiers[i];
			soldier.LookAt(target + soldier.offset);
			DoSoldierMove(soldier, vector, OnDefencerSoliderBackMovingFinished);
		}
	}

	private void TemRotate(Soldier s, Vector3 src, Vector3 target)
	{
		Vector3 vector = target - src;
		s.LookAt(vector);
	}

	private void DoSoldierMove(Soldier soldier, Vector3 startPos, Executor.OnExecuteFinishCallback callback)
	{
		float second = 0f;
		// Only x and z of the start cell are used, so the path node lies on the ground plane.
		float num = startPos.x + soldier.offset.x;
		float num2 = startPos.z + soldier.offset.z;
		PathNode pathNode = new PathNode(num, num2);
		SoldierMoveExecutor soldierMoveExecutor = new SoldierMoveExecutor(soldier, null, pathNode, second, false, false, false);
		Hashtable hashtable = new Hashtable();
		// The soldier travels in the callback arguments so that the finish handlers can read it
		// back under the key "soldier".
		hashtable.Add("soldier", soldier);
		soldierMoveExecutor.SetFinsihCallbackArgs(hashtable);
		soldierMoveExecutor.SetFinishCallback(callback);
		soldierMoveExecutor.Execute();
	}

	protected override void MovingEndAfterAttack()
	{
		if (!_Finished)
		{
			_Finished = true;
            base.MovingEndAfterAttack();
            _atkBehavior.ShowOutline();
            _defBehavior.ShowOutline();
            // The move range is shown only for the current army unit and only while it still has
            // action value left.
            if (_atkBehavior.GetAttribute<ComAttribute>().clientID == HubDataUtil.Get_CurArmyUnitID() && _atkBehavior.GetAttribute<FightAttribute>().curActionVal > 0f)
            {
                _atkBehavior.ShowMoveRange();
            }
            ExecuteFinishCallback();
        }
	}

	private void OnDefencerSoliderBackMovingFinished(ExecuteArgs args)
	{
		iDefencerActiveCounter--;
		Soldier soldier = (Soldier)args.hsArgs["soldier"];
		soldier.DoIdleState(0f);
		if (iDefencerActiveCounter <= 0)
		{
			iActiveMovingBackCounter--;
			if (iActiveMovingBackCounter <= 0)
			{
				MovingEndAfterAttack();
			}
		}
	}

	private void OnAttackerSoldierBackMovingFinished(ExecuteArgs args)
	{
		iAttackerActiveCounter--;
		Soldier soldier = (Soldier)args.hsArgs["soldier"];
		// A player-controlled attacker whose unit has no action value left drops into the defence
		// pose; any other case goes idle.
		if (!_atkBehavior.GetAttribute<ComAttribute>().isAI && soldier.parent.behavior.GetAttribute<FightAttribute>().curActionVal <= 0f)
		{
			soldier.DoDefenceState(0f);
		}
		else
		{
			soldier.DoIdleState(0f);
		}
		if (iAttackerActiveCounter <= 0)
		{
			iActiveMovingBackCounter--;
			if (iActiveMovingBackCounter <= 0)
			{
				MovingEndAfterAttack();
			}
		}
	}
}
