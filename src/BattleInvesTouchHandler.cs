/*
 * Lets the player drag their own armies around a hex battle map before or during an
 * investigation-style battle. Taps are forwarded to the IBSTouch handler. OnPress decides whether
 * this gesture may move an army (CanHook) and installs a global touch filter that reads the shared
 * HookEvent flag. OnDragStart picks the army under the finger, pauses it and spawns a "Select" hex
 * marker. OnDrag moves the army and snaps the marker to hexes, and OnDragEnd hands off to
 * OnPressDown. OnPressDown despawns the marker, sends the new position to EmBattle and lets the
 * army continue. The expected sequence is OnPress(true), drag start, drags, drag end, then
 * OnPress(false).
 */
using Elements.Battle;
using Guide;
using HoneyComb;
using PlaneHexMap;
using UnityEngine;

public class BattleInvesTouchHandler : ITouchHandle
{
	/// <summary>
	/// Filled in lazily by OnPress through FindObjectOfType when still null, so OnPress must run
	/// before any drag reaches OnPressDown, which pauses, repositions and resumes armies through
	/// it.
	/// </summary>
	public EmBattle emBattle;
	/// <summary>
	/// Set only by OnDragStart and cleared by OnPressDown; OnDrag and OnPressDown do nothing while
	/// it is null.
	/// </summary>
	private ArmyUnit curDragArmy;
	/// <summary>
	/// Pooled marker, valid only while curDragArmy is set; it is spawned at drag start and
	/// despawned on drop.
	/// </summary>
	private Transform select;
	/// <summary>
	/// Recomputed on every press by CanHook and forced false on release and after a tap, so a drag
	/// can only start from a press that landed on a movable army.
	/// </summary>
	private bool HookEvent = true;
	
	public void OnClick ()
	{
		// Picks the world point passed to IBSTouch. If the touched object is the TouchManager's
		// own object, or nothing is hit, the screen position is projected. For any other object,
		// that object's transform position is used instead.
		if(UICamera.currentTouch.current != null)
		{
			if(TouchManager.IsTouchUI(UICamera.currentTouch.pos))
			{
				return;
			}
			GameObject go = UICamera.currentTouch.current.gameObject;			
			if(go!=null)
			{
				Vector3 tMouseWorldPos = go.transform.position;
				if(go.name == TouchManager.Instance.name)
				{
					tMouseWorldPos = TouchManager.GetTouchPosVec3(UICamera.currentTouch.pos);
				}
				IBSTouch.Handler().Touch(tMouseWorldPos);
			}
			else
			{
				Vector3 tMouseWorldPos = TouchManager.GetTouchPosVec3(UICamera.currentTouch.pos);
				IBSTouch.Handler().Touch(tMouseWorldPos);
			}
		}
		else
		{
			Vector3 tMouseWorldPos = TouchManager.GetTouchPosVec3(UICamera.currentTouch.pos);
			IBSTouch.Handler().Touch(tMouseWorldPos);
		}
		
		// Clearing the flag after a tap stops a following drag from moving an army until the next
		// press re-evaluates CanHook.
		HookEvent = false;
	}

	public void OnDoubleClick ()
	{
	}

	public void OnDragStart ()
	{
		if(Singleton<GuideManager>.Instance.IsInGuiding())
		{
			return;
		}
		
		// HookEvent was set by OnPress(true) just before, so this drag only proceeds if CanHook
		// accepted the press point.
		if(!HookEvent) return;
		
		curDragArmy = GetTouchArmy();
		if(curDragArmy != null)
		{
			curDragArmy.behavior.HideMoveRange();
			curDragArmy.behavior.HideAttackRange();
			curDragArmy.behavior.adapter.DoAttachParent(true);
			
			Vector3 pos = TouchManager.GetTouchPosVec3(UICamera.currentTouch.pos);
			// Snaps the touch point to the centre of the hex it falls in, so the marker always
			// sits on a hex rather than under the finger.
			Vector3 hexPos = HexCoordinates.HexToWorld3D(HexCoordinates.GetHexCoordAt(pos));
			hexPos.y = 0.01f;
			
			select = Scene.GetPool().Spawn("Select");
			select.position = hexPos;
			
			// The unit is unpitched and the current army paused only when the active touch handler
			// is an InvesSTouch; with any other handler the drag still proceeds, but without
			// pausing.
			InvesSTouch touch = IBSTouch.Handler() as InvesSTouch;
			if(touch!=null)
			{
				touch.DoUnPitchUnit (true);
				emBattle.PauseCurrentArmy ();
			}
		}
		
		Debug.Log("OnDragStart");
	}


	/// <summary>
	/// Maps the screen touch to a hex, then a node, then an army id. It returns null when the hex
	/// has no node or the id is 0.
	/// </summary>
	private ArmyUnit GetTouchArmy()
	{
		Vector3 pos = TouchManager.GetTouchPosVec3(UICamera.currentTouch.pos);
		Vector3i hex = HexCoordinates.GetHexCoordAt(pos);
		HexNode node = WorldUtil.GetHexNode(hex);
		if(node!=null)
		{
			int aId = WorldArmyUtil.GetArmyID(node);
			if(aId != 0)
			{
				return HubDataUtil.Get_ArmyUnit(aId);
			}
		}
		return null;
	}



	public void OnDragEnd ()
	{
		Debug.Log("OnDragEnd");
		OnPressDown();
	}

	public void OnDrag (Vector2 delta)
	{
		if(curDragArmy != null)
		{
			Vector3 pos = TouchManager.GetTouchPosVec3(UICamera.currentTouch.pos);
			// Keeps the army's own height and follows only x and z, so the model slides along the
			// ground plane.
			curDragArmy.behavior.transform.position = new Vector3(pos.x, curDragArmy.behavior.transform.position.y, pos.z);
			
			Vector3i vi = HexCoordinates.GetHexCoordAt(pos);
			Vector3 hexPos = HexCoordinates.HexToWorld3D(vi);
			hexPos.y = 0.01f;
			Vector3i hap = HexCoordinates.GetHexCoordAt(select.position);
			// The marker moves and the sound plays only on entering a different hex, so small
			// moves inside one hex stay silent.
			if(vi!=hap)
			{
				select.position = hexPos;
				AudioManager.Play("building_move");
			}
		}
		Debug.Log("OnDrag");
	}

	public void OnLongPress ()
	{
	}
	
	public void OnPress(bool isPress)
	{
		Debug.Log("OnPress:" + isPress);
		
		// The filter is replaced on each press; it captures this handler, so it always returns the
		// current HookEvent value rather than the value at assignment time.
		ViewController.GlobalTouchFilter = delegate() {
			return HookEvent;
		};
		
		if(emBattle==null)
		{
			emBattle = MonoBehaviour.FindObjectOfType<EmBattle>();
		}
		
		if(isPress)
		{
			HookEvent = CanHook();
		}
		else
		{
			HookEvent = false;
		}
	}
	
	/// <summary>
	/// Commits a drop at the release point. With a map node there, the node's position is sent; off
	/// the map, the raw hex coordinate is sent instead. The army then continues and the drag state
	/// is reset.
	/// </summary>
	private void OnPressDown()
	{
		if(curDragArmy == null)
		{
			return;
		}
		Scene.GetPool().Despawn(select);
		
		InvesArmyInfoPanel.Hide();
		Vector3 p = TouchManager.GetTouchPosVec3(UICamera.currentTouch.pos);
		Vector3i vi = HexCoordinates.GetHexCoordAt(p);
		HexNode node = WorldUtil.GetHexNode(vi);
		if(node != null)
		{
			int aId = WorldArmyUtil.GetArmyID(node);
			if(aId != 0)
			{
				emBattle.SetArmyPosition(curDragArmy.GetAttribute<ComAttribute>().serverID, node.position);
			}
			else
			{
				emBattle.SetArmyPosition(curDragArmy.GetAttribute<ComAttribute>().serverID, node.position);
			}
		}
		else
		{
			emBattle.SetArmyPosition(curDragArmy.GetAttribute<ComAttribute>().serverID, vi);
		}
		
		emBattle.ContinusCurrentArmy();
		
		curDragArmy = null;
	}
	
	/// <summary>
	/// True only when the pressed hex is a key in WorldBattle's spawns, has a node, carries a
	/// non-zero army id, and that army exists and is not AI-controlled.
	/// </summary>
	private bool CanHook()
	{
		Vector3 p = TouchManager.GetTouchPosVec3(UICamera.currentTouch.pos);
		Vector3i vi = HexCoordinates.GetHexCoordAt(p);
		if(WorldBattle.GetInstance().spawns.ContainsKey(vi))
		{
			HexNode node = WorldUtil.GetHexNode(vi);
			if(node != null)
			{
				int aId = WorldArmyUtil.GetArmyID(node);
				if(aId != 0)
				{
					ArmyUnit au = HubDataUtil.Get_ArmyUnit(aId);
					return au!=null && !au.GetAttribute<ComAttribute>().isAI;
				}
			}
		} 
		
		return false;
	}
}
