/*
 * Scene touch handler that filters out every touch and does nothing.
 */
using UnityEngine;

public class NullTouch :IBSceneTouch
{
	public NullTouch()
	{
	}
	
	public bool Filter()
	{
		return true;
	}

    public void Init(){}
	public void Touch(Vector3 pos)
    {
	}
    public void SetPickTouchUnit(ArmyUnit unit){}
}
