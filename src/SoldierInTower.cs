/*
 * A soldier in a tower that fires through its ActionFSM animation events. PreFire only switches
 * the state machine to Attack; the animation's events then call Fire, show or hide the Bone_Weapon
 * child, and return the soldier to Idle when the attack or hurt animation ends.
 */
using UnityEngine;

[RequireComponent(typeof(ActionFSM))]
public class SoldierInTower : ObjectInTower {
	
	private GameObject weapon;
	
	void Awake()
	{
		// FindChild searches only direct children, so a weapon bone nested deeper is not found.
		if (transform.FindChild("Bone_Weapon") != null)
		{
			weapon = transform.FindChild("Bone_Weapon").gameObject;
		}
	}
	
	/// <summary>
	/// The weapon is shown as the attack starts and hidden again when the hurt-notify event fires.
	/// </summary>
	public override void OnAttackStartEvent()
	{
		if (weapon != null)
		{
			weapon.SetActive(true);
		}
	}

	public override void DoHurt()
	{
		base.DoHurt ();
	}


	/// <summary>
	///发射器2攻击动作 
	/// </summary>
	public override void DoBallisa2AttackPerfrom()
	{
		// Several events here call Fire, so each matching event raised by an animation sends one
		// shot.
		Fire ();
    }

	/// <summary>
	///防守塔动作结束回调，网兵回归idle
	/// </summary>
	public override void OnAttackOverEvent()
	{
		GetComponent<ActionFSM>().DoActionState(ActionFSM.ActionState.Idle, 0);
	}
	
	/// <summary>
	/// 实体通知发射开火，此处通知policy模块
	/// </summary>
	public override void OnAttackNotifyEnemyHurtedEvent()
	{
		if (weapon != null)
		{
			weapon.SetActive(false);
		}
		
		Fire ();
    }
	
	/// <summary>
	/// 远程攻击释放时间，通知policy模块
	/// </summary>
	public override void OnRemoteAttackReleaseEvent()
	{
		Fire ();
    }
	
	/// <summary>
	/// 近战攻击，塔中一般涉及网兵置顶点击产生的攻击效果
	/// </summary>
	public override void DoAttackActionPerform()
	{
		Fire ();
    }


	public override void OnHurtOverEvent()
	{
		GetComponent<ActionFSM>().DoActionState(ActionFSM.ActionState.Idle, 0);
	}

	public override void PreFire ()
	{
		GetComponent<ActionFSM>().DoActionState(ActionFSM.ActionState.Attack, 0);
	}
}
