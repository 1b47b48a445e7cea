/*
 * One-shot trap notice for level 2004. Load creates a helper object in normal mode, and Trigger
 * raises a flag. The next FixedUpdate then shows a bubble tip over the current unit and destroys
 * the helper.
 */
using UnityEngine;
using Guide;

public class TrapCheckerHandler : MonoBehaviour
{
	private static bool _trapTriggered = false;
	private static BubbleTipShow _mounterTextShow = null;

	private static GameObject _obj = null;
	public static void Load(long levelID)
	{
		// Unity makes a destroyed helper compare equal to null, so a later Load can create it
		// again.
		if(IBtInitializer.IsNormal() && NewbiewLevelUtil.IsNewbiewLevel2004(levelID) && _obj == null)
		{
			_obj = new GameObject();
			_obj.name = "TrapChecerHandler";
			_obj.AddComponent<TrapCheckerHandler>();
		}
	}

	public static void Trigger(bool trigger)
	{
		_trapTriggered = trigger;
	}
	
	void OnDestroy()
	{
		_mounterTextShow = null;
	}

	void FixedUpdate()
	{
		if(_trapTriggered)
		{
			_trapTriggered = false;
			ArmyUnit unit = HubDataUtil.Get_CurArmyUnit();
			if(unit != null)
			{
				string szText = I2.Loc.ScriptLocalization.Get("newbie_guide_11_003");
				if(null == _mounterTextShow)
				{
					// The first tip is created asynchronously and stored in the callback. Later
					// triggers reshow it only when it is inactive.
					BubbleTipShow.Create(unit.behavior.adapter.GetArmyMounter().objNewbieBubbleTipMounter.transform, delegate(BubbleTipShow bst) {
						_mounterTextShow = bst;
						_mounterTextShow.ShowTip(szText, TipShowStyle.FadeInScale, CornerMark.CornerMark_Left, 1);
					});
				}
				else if(!_mounterTextShow.gameObject.activeInHierarchy)
				{
					_mounterTextShow.ShowTip(szText, TipShowStyle.FadeInScale, CornerMark.CornerMark_Left, 1);
				}
			}
			// The helper is destroyed even when there is no current unit.
			Destroy(this.gameObject);
		}
	}
}
