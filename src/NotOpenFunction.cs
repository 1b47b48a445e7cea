/*
 * A click shows a localized tip for the FunctionNotOpoen key.
 */
using Guide;
using UnityEngine;

public class NotOpenFunction : MonoBehaviour
{
	public void OnClick()
	{
		TipShow.MsgTipInfo(I2.Loc.ScriptLocalization.Get("FunctionNotOpoen"));
	}

}
