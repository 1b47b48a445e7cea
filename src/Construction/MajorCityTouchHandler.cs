/*
 * Implements the touch-handler interface with every callback empty, so clicks, drags, presses and
 * long presses do nothing here.
 */
using UnityEngine;

namespace Construction {
	public class MajorCityTouchHandler : ITouchHandle {

		public void OnClick ()
		{
		}
		
		public void OnDoubleClick ()
		{
		}
		
		public void OnDragStart ()
		{
			
		}
		
		public void OnDragEnd ()
		{
		}
		
		public void OnDrag (Vector2 delta)
		{
		}
		
		public void OnLongPress ()
		{
		}
		
		public void OnPress (bool isPress)
		{

			
		}
	}
}
