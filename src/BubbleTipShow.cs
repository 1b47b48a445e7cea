/*
 * Shows a speech-bubble text tip under the UI root that follows a target transform. Create loads
 * the prefab asynchronously and hands the new instance to a callback. ShowTip then sets the text,
 * the bubble side and the entry animation. The tip hides after a delay, when Hide is called, or at
 * once.
 */
using UnityEngine;
using System.Collections;

public enum CornerMark
{
	CornerMark_Left,
	CornerMark_Right,
}

/* 
 显示效果 
 */
public enum TipShowStyle
{
	Default,
	FadeInScale,
}

public class BubbleTipShow : MonoBehaviour {

	public UILabel labelText;
    public UISprite backgroundSprite;
    public Transform followTarget;

    //--------------------------------------------------------------
    public static void Create(Transform followTarget, OnVoidHandler<BubbleTipShow> callback)
    {
        // The root comes from the camera that renders the "UI" layer, so the tip is placed in that
        // camera's UI hierarchy.
        Camera mCam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
		GameObject rootObj = NGUITools.GetRoot(mCam.gameObject);

        Asset.Load(PathConst.ResUIRoot + "Battle/BubbleTipShow.prefab", (o)=>{
            GameObject gameObj = NGUITools.AddChild(rootObj, o as GameObject);
            BubbleTipShow tips = gameObj.GetComponent<BubbleTipShow>();
            // followTarget is stored here because the component exists only once the load
            // completes. ShowTip later hands it to PivotsFollowTarget.
            tips.followTarget = followTarget;
            callback(tips);
        });
    }

    //--------------------------------------------------------------
    public void ShowTip(string szText, TipShowStyle style = TipShowStyle.Default, CornerMark cornerMark = CornerMark.CornerMark_Left, float delayAutoHideTime = 0)  
    {  
        labelText.text = szText;
        // The corner mark only chooses between the left-hand and right-hand bubble sprites.
        backgroundSprite.spriteName = (cornerMark == CornerMark.CornerMark_Left ? "buble_tip" : "buble_tip_r");
        transform.gameObject.SetActive(true);
        transform.GetComponent<PivotsFollowTarget>().target = followTarget;
        if(style == TipShowStyle.FadeInScale)
        {
            DoTweenAlpha(true);
            DoTweenScale(true);
        }
        else
        {
            DoTweenAlpha(false);
            DoTweenScale(false);
        }
        // Any nonzero delay schedules AutoHide. A delay of zero keeps the tip visible until Hide
        // is called.
        if(delayAutoHideTime != 0) Invoke("AutoHide", delayAutoHideTime);
    }  

    //--------------------------------------------------------------
    void AutoHide()
    {
        this.gameObject.SetActive(false);
    }

    //--------------------------------------------------------------
    public void Hide(float delaytime)
    {
        if(delaytime <= 0)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            // Unity cannot start a coroutine on an inactive object, so a tip that is already
            // hidden returns early.
            if(transform.gameObject.activeInHierarchy == false) return;
            StartCoroutine(HideDelay(delaytime));
        }
    }

    //--------------------------------------------------------------
    IEnumerator HideDelay(float delaytime)
    {
        yield return new WaitForSeconds(delaytime);
        this.gameObject.SetActive(false);
    }

    //--------------------------------------------------------------
    void DoTweenAlpha(bool enable)
    {
    }

    //--------------------------------------------------------------
    void DoTweenScale(bool enable)
    {
        TweenScale tweenScale = transform.GetComponent<TweenScale>();
        // When disabled, the scale tween stays where it is. When enabled, it rewinds and replays
        // from its start value.
        tweenScale.enabled = enable;
        if(enable)
        {
            tweenScale.ResetToBeginning();
            tweenScale.PlayForward();
        }
    }
}
