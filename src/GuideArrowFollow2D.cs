/*
 * Singleton that spawns a guide arrow under ArrowPanel and re-anchors it to a target widget on
 * every FixedUpdate, so the arrow follows the widget if it moves. ArrowDenote records the target
 * and direction, instantiates the prefab loaded in Awake and places the arrow immediately.
 * DestroyArrow removes the arrow, which stops the tracking.
 */
using UnityEngine;


public class GuideArrowFollow2D : MonoBehaviour
{
    public static GuideArrowFollow2D Instance;
    public Transform ArrowPanel;
    private GameObject ArrowPrefab;

    void Awake()
    {
        Instance = this;
        ArrowPrefab = Resources.Load(PathConst.ResUIRoot + "NewbieGuide/GuideArrow") as GameObject;
    }

    void FixedUpdate()
    {
        ArrowFollow();
    }
    /// <summary>
    /// Targets without a UIWidget are ignored, leaving the current arrow and target unchanged.
    /// </summary>
    public void ArrowDenote(GameObject gameObject, string name, Guide.ArrowDir dir)
    {
        UIWidget follow = gameObject.GetComponent<UIWidget>();
        if (follow == null)
        {
            return;
        }
        this.followWidget = follow;
        this.arrowDir = dir;
        arrow = NGUITools.AddChild(ArrowPanel.gameObject, ArrowPrefab);
        //立刻 定格在指定的坐标位置
        ArrowFollow();
    }

    private GameObject arrow;
    private UIWidget followWidget;
    private Guide.ArrowDir arrowDir;
    /// <summary>
    /// Does nothing until an arrow exists, and expects the prefab to carry a GuideArrow component.
    /// </summary>
    private void ArrowFollow()
    {
        if (arrow == null)
        {
            return;
        }
        Guide.GuideArrow guideArrow = arrow.GetComponent<Guide.GuideArrow>();
        guideArrow.FollowWidget(followWidget, arrowDir);
    }

    public void DestroyArrow()
    {
        if (arrow != null)
        {
            NGUITools.Destroy(arrow);
            arrow = null;
        }
    }
}
