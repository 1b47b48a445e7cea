/*
 * Shows floating green info text or red error text through a HUDText on an object tagged TipShow.
 * GetTipShowObject finds that object by tag or creates it under the camera that renders
 * ModelLayer, caching that camera in myParent. The created object gets a HUDText, a UIPanel at
 * depth 15 and an offset of 180 units up, so later calls find and reuse it by tag.
 */
using UnityEngine;

public class TipShow 
{
	private static GameObject myParent;
	public static void MsgTipInfo(string strText)
	{
		GameObject go = TipShow.GetTipShowObject();
		HUDText hud = go.GetComponent<HUDText>();
		if (hud != null)
		{
			hud.Add(
				strText,
				Color.green,
				0f);
		}
	}
	public static GameObject GetTipShowObject()
	{
		GameObject tempParent = GameObject.FindGameObjectWithTag("TipShow");
		if (tempParent == null)
		{
			if (myParent == null)
			{
				Camera tempCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("ModelLayer"));
				myParent = tempCamera.gameObject;
			}

			tempParent = NGUITools.AddChild (myParent, new GameObject());
			tempParent.tag = myParent.tag;
			tempParent.name = tempParent.tag = "TipShow";
			tempParent.AddComponent<HUDText>();
			tempParent.AddComponent<UIPanel>().depth = 15;
			tempParent.transform.localPosition = Vector3.up * 180f;
		}

		return tempParent;
	}


	public static void MsgTipError(string strText)
	{
		GameObject go = TipShow.GetTipShowObject();
		if (null != go)
        {
			HUDText hud = go.GetComponent<HUDText>();
			if (hud != null)
			{
				hud.Add(
					strText,
					Color.red,
					0f);
			}
		}
	}
}
