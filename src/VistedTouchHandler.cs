using UnityEngine;

/// <summary>
/// Turns an NGUI click into a world position and hands it to the active scene touch handler.
/// </summary>
public class VistedTouchHandler : ITouchHandle
{
	public void OnClick()
	{
		//	this because of the vitrual screen system
		//
		//	cache module
		//
		if ( UICamera.currentTouch.current != null)
		{
			// Clicks that land on UI are ignored so they never reach the map.
			if (TouchManager.IsTouchUI(UICamera.currentTouch.pos))
				return;

			GameObject go	= UICamera.currentTouch.current.gameObject;
			if (go != null)
			{
				Vector3 touchPos = go.transform.position;

				//	cacheui when open up in battle-ui
				//	it will affect who this was converted to world position
				//
				TouchManager lTM = TouchManager.Instance;
				// When the hit object is the touch manager itself, its transform says nothing
				// about the tap, so the screen position is converted to world instead.
				if (go.name == lTM.name)
				{
					touchPos = TouchManager.GetTouchPosVec3(UICamera.currentTouch.pos);
				}

				IBSTouch.Handler().Touch(touchPos);
				return;
			}
		}

		//	original position
		//
		Vector3 pos = TouchManager.GetTouchPosVec3(UICamera.currentTouch.pos);
		IBSTouch.Handler().Touch(pos);
	}
	public void OnDoubleClick()
	{
	}
	public void OnDragStart()
	{
	}
	public void OnDragEnd()
	{
	}
	public void OnDrag(Vector2 delta)
	{
	}
	
	public void OnLongPress()
	{
	}
	public void OnPress(bool isPress)
	{
	}
}
