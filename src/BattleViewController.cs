using UnityEngine;

/// <summary>
/// 视图跟随
/// </summary>
public class BattleViewController
{
    #region tool

    /// <summary>
    /// With no main camera, every point counts as on screen, so no refocus happens.
    /// </summary>
    public static bool IsWorldPosInScreen(Vector3 worldPos)
    {
        if (null == Camera.main)
            return true;

        var screenPos = Camera.main.WorldToScreenPoint(worldPos);
        // Exact edge pixels and points behind the camera can fall outside this range and count as
        // off screen.
        if (screenPos.x > 0 && screenPos.x < NGUITools.screenSize.x && screenPos.y > 0 && screenPos.y < NGUITools.screenSize.y)
            return true;
        return false;
    }

    /// <summary>
    /// checks whether the screen position lies outside the screen
    /// or within borderLimit of any screen edge
    /// </summary>
    /// <param name="worldPos">World position.</param>
    /// <param name="borderLimit">Border width around the screen.</param>
    public static bool IsWorldPosOutofScreenBorderLimit(Vector3 worldPos, float borderLimit)
    {
        // With no main camera, nothing counts as near the border.
        if (null == Camera.main)
            return false;

        var screenPos = Camera.main.WorldToScreenPoint(worldPos);
        if (screenPos.x < borderLimit
            || screenPos.x > NGUITools.screenSize.x - borderLimit
            || screenPos.y < borderLimit
            || screenPos.y > NGUITools.screenSize.y - borderLimit)
        {
            return true;
        }
        return false;
    }
    #endregion

    /// <summary>
    /// Focuses to reference screen.
    /// </summary>
    /// <param name="behavior">Behavior.</param>
    /// <param name="rbehavior">Rbehavior.</param>
    /// <param name="during">During.</param>
    /// <param name="tag">判断总开关 Tag.</param>
    public static void FocusToRefInScreen(BaseBehavior behavior, BaseBehavior rbehavior, float during = 0.2f, bool tag = true)
    {
        if (IBtInitializer.IsReport() || !tag)
            return;
        if (BattleViewController.IsWorldPosInScreen(rbehavior.transform.position))
            return;
        ForcusTo(behavior, during);
    }

    /// <summary>
    /// Forcuses to behavior.
    /// </summary>
    /// <param name="behavior">Behavior.</param>
    /// <param name="during">在单机过程中 during 设为0.0f; 在其他过程中 0.2f</param>
    public static void ForcusTo(BaseBehavior behavior, float during = 0.2f)
    {
        // 检测,目标是否为空
        if (null == behavior)
            return;

        //战斗报告不关注目标
        if (IBtInitializer.IsReport())
            return;

		//助战
		FightAttribute fight = behavior.GetAttribute<FightAttribute> ();
		// Support units never pull the camera.
		if (fight.isSuccorUnit)
			return;

        ComAttribute com = behavior.GetAttribute<ComAttribute>();
        PlaneHexMap.HexNode node = WorldUtil.GetHexNode(com.curPosIdx);
        // The hex's 2D world Y is used as the 3D Z, and the unit's own height is kept.
        Vector3 tarpos = new Vector3(node.GetWorldPos().x, behavior.transform.position.y, node.GetWorldPos().y);

        ViewController.Instance.FocusPoint(tarpos, during);
    }

    /// <summary>
    /// Forcuses to index.
    /// </summary>
    /// <param name="idx">Index.</param>
    /// <param name="during">During.</param>
    public static void ForcusToIdx(int idx, float during = 0.2f, EventDelegate.Callback callback = null)
    {
        if (IBtInitializer.IsReport())
            return;
        PlaneHexMap.HexNode node = WorldUtil.GetHexNode(idx);
        if (node == null)
            return;
        // Cells are focused at a fixed height of 0.2.
        Vector3 tarpos = new Vector3(node.GetWorldPos().x, 0.2f, node.GetWorldPos().y);

        ViewController.Instance.FocusPoint(tarpos, during, callback);
    }

    public static void ForcursToVec(Vector3 pos, float during = 0.2f, EventDelegate.Callback callback = null)
    {
        if (IBtInitializer.IsReport())
            return;
        ViewController.Instance.FocusPoint(pos, during, callback);
    }

}
