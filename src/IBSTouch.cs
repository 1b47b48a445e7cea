/*
 * Keeps one scene touch handler, picked by InitCreate from the initializer type with NullTouch as
 * fallback. Handler returns null until InitCreate runs.
 */
using System;
using UnityEngine;

public class IBSTouch
{
	static private IBSceneTouch iTouch = null;
	public static void InitCreate()
	{
		switch (IBtInitializer.Type())
		{
			case InitType.Investigation:
				iTouch = new InvesSTouch();
				break;
			case InitType.Visited:
				iTouch = new VistedSTouch();
				break;
			case InitType.Normal:
				iTouch = new NormalSTouch();
				break;
			default:
				iTouch = new NullTouch();
				break;
		}
		iTouch.Init();
	}

	public static IBSceneTouch Handler()
	{
		return iTouch;
	}
    public static void SetCurPickTouchArmyUnit(int unitID)
    {
        if (Handler() != null)
            Handler().SetPickTouchUnit(null);
    }
}
