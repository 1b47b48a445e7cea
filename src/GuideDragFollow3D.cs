/*
 * Spawns a guide arrow under ArrowPanel that follows this object's UIWidget and moves along a
 * TweenPosition path. ArrowDenote creates the arrow and sets its path, and DestroyArrow removes
 * it.
 */
using UnityEngine;
using Guide;
public class GuideDragFollow3D : MonoBehaviour
{
    public static GuideDragFollow3D Instance;
    public Transform ArrowPanel;
    private GameObject ArrowPrefab;
    public UIWidget followWidget;	//跟随对象
    public Guide.ArrowDir arrowDir;
    GameObject arrow = null;        //引导箭头

    void Awake()
    {
        // Instance points at whichever copy woke most recently.
        Instance = this;
        ArrowPrefab = Resources.Load(PathConst.ResUIRoot + "NewbieGuide/DragHander") as GameObject;
    }

    /// <summary>
    /// Uses the same x for both tween ends, so the arrow moves only vertically, by default from
    /// -120 to -280.
    /// </summary>
    public void ArrowDenote(string name, ArrowDir dir, float twx, float twy0 = -120, float twy1 = -280)
    {
        followWidget = GetComponent<UIWidget>();
        arrowDir = dir;
        arrow = NGUITools.AddChild(ArrowPanel.gameObject, ArrowPrefab);         //实例化

        ArrowFollow(twx, twx, twy0, twy1);
    }

    public void ArrowDenote(string name, ArrowDir dir, float twx0,float twx1, float twy0 = -120, float twy1 = -280)
    {
        followWidget = GetComponent<UIWidget>();
        arrowDir = dir;
        arrow = NGUITools.AddChild(ArrowPanel.gameObject, ArrowPrefab);         //实例化

        ArrowFollow(twx0, twx1, twy0, twy1);
    }

    void ArrowFollow(float twx0,float twx1,float twy0,float twy1) 
    {
        if(arrow == null) 
        {
            return;
        }

        GuideArrow arrowScript = arrow.GetComponent<GuideArrow>();  
        arrowScript.FollowWidget3D_Ex(followWidget,arrowDir);

        TweenPosition Tween = arrowScript.gameObject.GetComponent<TweenPosition>();
        // Both tween ends are set with z at 0.
        Tween.from = new Vector3(twx0, twy0, 0);
        Tween.to = new Vector3(twx1, twy1, 0);
    }

    public void DestroyArrow()
    {
        if (arrow != null)
        {
            NGUITools.Destroy(arrow);
            // Clearing the reference makes a repeated call do nothing.
            arrow = null;
        }
    }

}
