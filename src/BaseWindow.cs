/*
 * Shows and hides a popup made of a mask panel and a content panel. ShowWindow activates
 * everything, plays the content show effect, sets the panel depths and wires the mask so that a
 * click calls OnClickMask, which hides the window by default. HideWindow shrinks the content to
 * zero before anything is deactivated.
 */
using UnityEngine;

public class BaseWindow : MonoBehaviour {
    public UIPanel mask;
    public UIPanel content;

    public virtual GUILAYER GetDepth()
    {
        return GUILAYER.GUI_CONTENT;
    }

    public virtual void OnClickMask(GameObject mask)
    {
        HideWindow();
    }

    public virtual void BringToTop()
    {
        NGUITools.BringForward(this.mask);
        NGUITools.BringForward(this.content);
    }

    public virtual void HideWindow()
    {
        TweenScale tw = TweenScale.Begin(this.content.gameObject, 0.15f, Vector3.zero);
        tw.from = Vector3.one;
		tw.method = UITweener.Method.Linear;
        // This one-shot callback deactivates the mask, the content and the window only after the
        // 0.15 second shrink has finished.
        EventDelegate ed = new EventDelegate( delegate(){
            this.mask.gameObject.SetActive(false);
            this.content.gameObject.SetActive(false);
            this.gameObject.SetActive(false);
        });
        ed.oneShot = true;
        tw.SetOnFinished(ed);
    }

    public virtual void HideWindow( EventDelegate.Callback onHide)
    {
        TweenScale tw = TweenScale.Begin(this.content.gameObject, 0.15f, Vector3.zero);
        tw.from = Vector3.one;
		tw.method = UITweener.Method.Linear ;
        // This overload runs only the caller's callback, so nothing is deactivated unless onHide
        // does it.
        tw.SetOnFinished(onHide);
    }

    public virtual void DestroyWindow()
    { 
        GameObject.Destroy(this.gameObject);
    }

    [ContextMenu("TestShow")]
    public virtual void ShowWindow(WindowShowEffect effect = WindowShowEffect.COMMON)
    {
        this.gameObject.SetActive(true);
        UITweenerUtil.ShowWindow(this.content.gameObject, effect, 0.3f);
        this.content.gameObject.SetActive(true);
        this.mask.gameObject.SetActive(true);
        this.AdjustDepth();


        this.SetMaskEvent();
    }
    protected virtual void Awake()
    {
        this.SetMaskEvent();
    }

    [ContextMenu("AdjustDepth")]
    public void AdjustDepth()
    {
        // The mask is fixed at depth 2, and the content takes the integer value of the GUILAYER
        // returned by GetDepth, which subclasses can override.
        this.mask.depth = 2;
        this.content.depth = (int)GetDepth(); 
    }

    void SetMaskEvent()
    {
        // Assigning onClick replaces any earlier handler, so calling this from both Awake and
        // ShowWindow does not stack handlers. A mask without a BoxCollider only produces a log
        // entry.
        if (this.mask.gameObject.GetComponentIncludeDeactive<BoxCollider>() != null)
            UIEventListener.Get(this.mask.gameObject.GetComponentIncludeDeactive<BoxCollider>().gameObject).onClick = this.OnClickMask ;
        else
            LogDebug.Log(this.ToString() + " 蒙版没有添加碰撞体");
    }

   

}
