/*
 * Turns each Animator in the tower's children into a SoldierInTower wired back to this tower, and
 * works over those soldiers for the tower's idle check and grey display.
 */
using UnityEngine;

public class TowerWithSoldier : TowerMono {
	
	public override void Awake ()
	{
		base.Awake ();

		Animator[] animators = GetComponentsInChildren<Animator> ();
		
		in_tower_objects = new SoldierInTower[animators.Length];
		
		for(int i = 0; i < animators.Length; i++)
		{
			in_tower_objects[i] = NGUITools.AddMissingComponent<SoldierInTower>(animators[i].gameObject);
			in_tower_objects[i].tower = this;
		}
	}


	public override void PlayHurt()
	{
		base.PlayHurt ();
	}

	/// <summary>
	/// 获得塔中武器网兵Obj是否非是工作情况
	/// </summary>
	/// <returns>The idle now.</returns>
	public override bool IsIdleNow()
	{
		// The tower counts as idle when no soldier with an ActionFSM is outside Idle and IdleEx;
		// soldiers without one are ignored, and an empty array returns true.
		bool idle = true;

		for(int i = 0; i < in_tower_objects.Length; i++)
		{
			ObjectInTower ot = in_tower_objects[i];
			
			ActionFSM action_fsm = ot.GetComponent<ActionFSM>();

			if(action_fsm != null)
			{ 
				if(action_fsm.state != ActionFSM.ActionState.Idle && action_fsm.state != ActionFSM.ActionState.IdleEx)
				{
					idle = false;
					break;
				}
			}
		}     

		return idle;
	}

	/// <summary>
	/// 置灰处理
	/// </summary>
	/// <param name="grey"></param>
	public override void SetDeplete(bool grey){
		
		base.SetDeplete (grey);

		for(int i = 0; i < in_tower_objects.Length; i++)
		{
			ObjectInTower ot = in_tower_objects[i];

			if(ot.muicontroller != null)
			{
				// Each soldier's UI is given its current height and a height half a unit above it,
				// so a soldier at y 1.2 gets 1.2 and 1.7; the last argument is the inverse of
				// grey.
				float fy = ot.transform.position.y;
				float dest_height = fy + 0.5f;
				ot.muicontroller.Deplete(grey, fy, dest_height, !grey);
			}
		}	      
	}
}
