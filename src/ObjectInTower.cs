/*
 * Base for a unit mounted in a tower: it receives animation events directly and turns them into
 * shots through its tower. PreFire either fires at once or, in subclasses, first plays an
 * animation that later reaches Fire, which hands this unit to tower.Fire. ShellOut launches a
 * shell after a delay and runs the OnPreOut and OnAftOut hooks around the flight, which subclasses
 * use to drive their animators.
 */
using UnityEngine;
using System.Collections;

public class ObjectInTower : BaseActionEvtController {

	/////////////////////////////////////////////////////////////
	////这里继承自BaseActionEvtController，可以直接收到动画相关的事件，
	//这样就不需要使用SendMessageUpwards来通知父节点，父节点上也没有响应该事件的处理函数。
	///////////////////////////////////////////////////////////

	public TowerMono tower;
	protected SoldierModelUIControl _muicontroller;
	
	private void Awake ()
	{
		// Only the first SoldierModelUIControl in this object or its children is kept;
		// TowerWithSoldier.SetDeplete skips units where it is null.
		_muicontroller = GetComponentInChildren<SoldierModelUIControl>();
	}

	public SoldierModelUIControl muicontroller
	{ 
		get
		{
			return _muicontroller;
		}
	}

	public virtual void OnPreOut()
	{

	}

	public virtual void OnAftOut()
	{

	}

	public virtual void DoHurt()
	{

	}

	/// <summary>
	/// The tower field must already be set; TowerWithPao and TowerWithSoldier assign it while
	/// adding these components.
	/// </summary>
	public virtual void Fire(){
		tower.Fire (this);
	}

	/// <summary>
	/// Subclasses override this to play a barrel tilt or attack state before reaching Fire.
	/// </summary>
	public virtual void PreFire(){
		Fire ();
	}

	/// <summary>
	/// 转向目标
	/// </summary>
	/// <param name="target_world_pos">Target world pos.</param>
	/// <param name="time">Time.</param>
	public void RotateToTarget(Vector3 target_world_pos,float time = 1f)
	{
		// Only the yaw of the look direction is kept, so the unit turns about the up axis without
		// tilting; a target straight along +x gives y 90.
		float y_diff = Quaternion.LookRotation (target_world_pos - transform.position).eulerAngles.y;
		iTween.RotateTo (gameObject, Vector3.up * y_diff, time);
	}

	public IEnumerator ShellOut(float delay, int target, OnVoidHandler<object> call, object data)
	{
		yield return new WaitForSeconds (delay);

		if (tower != null)
		{
			Vector3 target_world_pos = tower.GetTargetWorldPos(target);
			Vector3 fire_world_pos = tower.GetFireWorldPos(transform);

			// OnPreOut runs before the shell exists, and OnAftOut only once the shell reports its
			// hit.
			OnPreOut();
			
			switch (tower.tower_attack_type) {
					
			case TowerAttackType.Emit:
				
				Shell.Emit (tower.shell_type, fire_world_pos, target_world_pos, t => {
						call(t);
						OnAftOut();
				} , data, tower.speed, tower.ease);
				
				break;
			case TowerAttackType.Throw:
				
				Shell.Throw(tower.shell_type, fire_world_pos, target_world_pos, t => {
						call(t);
						OnAftOut();
				}, data, tower.speed, tower.height, tower.ease);
				
				break;
				
			// LongThrow launches nothing here, so OnAftOut is not reached for it.
			case TowerAttackType.LongThrow:
				
				break;
			}
		}
	}
}
