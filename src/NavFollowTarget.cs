/*
 * Places a popup widget (src) beside a target widget drawn by another camera and points an arrow
 * at it. Follow maps the target's top edge midpoint into UI space and puts the popup above if it
 * fits under the top of the window. Failing that, it tries below the bottom edge with the arrow
 * turned 180 degrees. If neither fits, nothing moves. FixedX keeps the popup inside the window
 * sideways, and sizes come from GetWindowSize in UI units.
 */
using UnityEngine;

public class NavFollowTarget : MonoBehaviour 
{
	public UIWidget src;
	public UIWidget Arrow;

	private void Start()
	{
	}

	public void Follow(UIWidget follow)
	{
		Camera followcam = NGUITools.FindCameraForLayer(follow.gameObject.layer);
		Camera tagetcam = NGUITools.FindCameraForLayer(NGUITools.GetUIRoot().gameObject.layer);
		if (tagetcam == null || followcam == null) return;
		Vector2 screenSize = GetWindowSize();
		
		// NGUI orders worldCorners bottom-left, top-left, top-right, bottom-right, so corners 1
		// and 2 give the top edge midpoint and 0 and 3 the bottom one.
		Vector3 pos = (follow.worldCorners[1] + follow.worldCorners[2]) / 2f;
		Vector3 posInTop = GetLocalPos(src.gameObject, followcam, tagetcam, pos);
		// Example: window height 720, popup height 80, point at y 200 gives 280 < 360, so it goes
		// above; at y 300 it gives 380, so the bottom edge is tried instead.
		if (posInTop.y + src.localSize.y < screenSize.y / 2f)
		{
		    posInTop.x = FixedX(screenSize, posInTop.x);
			src.gameObject.transform.localPosition = posInTop;
			Vector3 start = NGUIMath.WorldToLocalPoint(pos, Camera.main, NGUITools.GetUIRoot().GetComponentInChildren<Camera>(), Arrow.transform);
		    // The arrow tip is nudged one unit down toward the target; the below case nudges it
		    // up.
		    start.y -= 1f;
		    Arrow.transform.localEulerAngles = new Vector3(0f, 0, 0);
			Arrow.transform.localPosition = start;
			return;
		}

		pos = (follow.worldCorners[0] + follow.worldCorners[3]) / 2f;
		Vector3 posInBottom = GetLocalPos(src.gameObject, followcam, tagetcam, pos);
		if (posInBottom.y - src.localSize.y > -screenSize.y / 2f)
		{
			// Moved down by the popup's height so its top sits at the target's bottom edge, e.g.
			// point -100 with height 80 places it at -180.
			posInBottom.y -= src.localSize.y;
            posInBottom.x = FixedX(screenSize, posInBottom.x);
			src.gameObject.transform.localPosition = posInBottom;
			Vector3 start = NGUIMath.WorldToLocalPoint(pos, Camera.main, NGUITools.GetUIRoot().GetComponentInChildren<Camera>(), Arrow.transform);
		    start.y += 1f;
			Arrow.transform.localEulerAngles = new Vector3(0f, 0, 180f);
			Arrow.transform.localPosition = start;
			return;
		}
	}

	/// <summary>
	/// Converts through viewport space: the game camera gives the point's screen fraction, the UI
	/// camera turns that fraction back into a world point, and src's inverse transform makes it
	/// local.
	/// </summary>
	private Vector3 GetLocalPos(GameObject src, Camera gameCam, Camera uiCam, Vector3 gameWorldPos)
	{
		Vector3 worldPos = gameWorldPos;
		worldPos = gameCam.WorldToViewportPoint(worldPos);
		worldPos = uiCam.ViewportToWorldPoint(worldPos);
		worldPos = src.gameObject.transform.worldToLocalMatrix.MultiplyPoint3x4(worldPos);
		return worldPos;
	}
    
    /// <summary>
    /// Same vertical test as Follow: returns y unchanged if the popup fits above, y minus its
    /// height if it fits below, and unchanged if neither.
    /// </summary>
    float FixedY(Vector2 screenSize, float localYPos)
    {
        if (localYPos + src.localSize.y < screenSize.y / 2f)
        {
            return localYPos;
        }

        if (localYPos - src.localSize.y > -screenSize.y / 2f)
        {
            localYPos -= src.localSize.y;
            return localYPos;
        }

        return localYPos;
    }

    /// <summary>
    /// Touching an edge counts as overflow. Example: window width 1280, popup width 200, x 600
    /// gives 700 &gt;= 640, so it returns 540.
    /// </summary>
    float FixedX(Vector2 screenSize, float localXPos)
    {
        float doubleMinScale = 0f;
        if (localXPos + src.localSize.x / 2f + doubleMinScale >= screenSize.x / 2f)
        {
            return screenSize.x / 2f - src.localSize.x / 2f;
        }

        if (localXPos - src.localSize.x / 2f - doubleMinScale <= -screenSize.x / 2f)
        {
            return -screenSize.x / 2f + src.localSize.x / 2f;
        }

        return localXPos;
    }

	Vector2 GetWindowSize()
	{
		UIRoot root = NGUITools.GetUIRoot();
		Vector2 size = NGUITools.screenSize;
		// Without a UI root the raw pixel size is returned; with one, pixels are scaled to UI
		// units for the current height.
		if (root != null) size *= root.GetPixelSizeAdjustment(Mathf.RoundToInt(size.y));
		return size;
	}
	
	public NavFollowTarget()
    {
    }
}
