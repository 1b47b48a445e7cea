/*
 * Static helpers that set up NGUI tweens for showing and hiding windows: fades that hold at 0 for
 * the first fifth, scaling up from half size and sliding in from a screen edge. The TestCurve
 * context-menu item copies the scale curve into the field so it can be viewed in the inspector.
 */
using UnityEngine;
public class UITweenerUtil : MonoBehaviour
{
    public AnimationCurve curve;

    [ContextMenu("Test")]
    public void TestCurve()
    {
        curve = GetScaleCurve();
    }

    /// <summary>
    /// Fades 0 to 1 over 0.4 s and scales 0.5 to 1 over 0.2 s with the same delay; because the
    /// alpha curve stays at 0 for its first fifth, the fade becomes visible about 0.08 s after the
    /// scale-up starts.
    /// </summary>
    public static void ShowWindow(GameObject o,float delay)
    {
        o.SetActive(true);

        TweenAlpha a = TweenAlpha.Begin(o, 0.4f, 1);
        a.animationCurve = GetAlphaCurve();
        a.value = a.from = 0;
        a.enabled = true;
        a.delay = delay;

        TweenScale scale = TweenScale.Begin(o, 0.2f, Vector3.one);
        scale.value =scale.from= Vector3.one*0.5f;
        scale.delay = delay;
        scale.enabled = true;
    }

    /// <summary>
    /// Appearing: fades 0 to 1 on the delayed curve; otherwise it fades 1 to 0 with EaseOut. The
    /// tween is returned so the caller can hook onto it.
    /// </summary>
    public static TweenAlpha GetTweenAlpha(GameObject o,float delay,bool born=true)
    {
        TweenAlpha a;
        if (born)
        {
            a = TweenAlpha.Begin(o, 0.4f, 1);
            a.value = a.from = 0;
            a.animationCurve = GetAlphaCurve();
        }
        else
        {
            a = TweenAlpha.Begin(o, 0.4f, 0);
            a.value = a.from = 1;
            a.method = UITweener.Method.EaseOut;
        }
        a.delay = delay;
        return a;
    }    
    /// <summary>
    /// Scales 0.5 to 1 over 0.4 s; when not born, PlayReverse runs it from 1 back toward 0.5.
    /// </summary>
    public static TweenScale GetTweenScale(GameObject o, float delay,bool born=true)
    {
        TweenScale scale = TweenScale.Begin(o, 0.4f, Vector3.one);
        scale.value = scale.from = Vector3.one * 0.5f;
        scale.delay = delay;

        if(!born)
        {
            scale.PlayReverse();
        }
        return scale;
    }
  
    /// <summary>
    /// Keys (0,0), (0.2,0) and (1,1) keep the output at 0 for the first 20% and then rise to 1.
    /// </summary>
    public static AnimationCurve GetAlphaCurve()
    {
        Keyframe[] k = new Keyframe[3];
        k[0] = new Keyframe(0, 0);
        k[1] = new Keyframe(0.2f, 0);
        k[1].inTangent = 0;
        k[2] = new Keyframe(1, 1);

        return new AnimationCurve(k);
    }
    public static AnimationCurve GetScaleCurve()
    {
        Keyframe[] k = new Keyframe[2];
        k[0] = new Keyframe(0, 0);
        k[1] = new Keyframe(1, 1);
        return new AnimationCurve(k);
    }

    /// <summary>
    /// Reaches 0.911 at 64.2% of the time, then eases to 1.
    /// </summary>
    public static AnimationCurve GetPosCurve()
    {
        Keyframe[] k = new Keyframe[3];
        k[0] = new Keyframe(0, 0);
        k[1] = new Keyframe(0.642f, 0.911f);
        k[2] = new Keyframe(1, 1);
        return new AnimationCurve(k);
    }

    /// <summary>
    /// WindowManager window start animation
    /// 窗口打开动画方法
    /// </summary>
    /// <param name="o"></param>
    /// <param name="type"></param>
    /// <param name="dur"></param>
    public static void ShowWindow(GameObject o, WindowShowEffect type, float dur = 0.3f)
    {
        // With the default dur of 0.3, the fade from 0.5 to 1 and the COMMON scale both take 0.1
        // s.
        TweenAlpha a = TweenAlpha.Begin(o, dur-0.2f, 1);
        a.animationCurve = GetAlphaCurve();
        a.value = a.from = 0.5f;
        Vector3 pos = o.transform.localPosition;
        Vector3 start = o.transform.localPosition;
        UIRoot root = NGUITools.GetRoot(o).GetComponent<UIRoot>();

        switch (type)
        {
            case WindowShowEffect.COMMON:
                TweenScale scle=TweenScale.Begin(o, dur-0.2f, Vector3.one);
                scle.from = scle.value = Vector3.one * 0.5f;
                scle.method= UITweener.Method.Linear;
                break;
            case WindowShowEffect.FROMBOTTOM:
                start = o.transform.localPosition;
                // Moves the window to half the active height below centre, keeping x and z, then
                // tweens it back to its original local position over dur; FROMUP uses the top edge
                // instead, and other types only fade.
                start = new Vector3(start.x,-root.activeHeight/2, o.transform.localPosition.z);
                o.transform.localPosition = start;
                TweenPosition.Begin(o, dur, pos, false);
                 break;
            case WindowShowEffect.FROMUP:
                start = new Vector3(o.transform.localPosition.x, root.activeHeight/2, o.transform.localPosition.z); 
                o.transform.localPosition = start;
                TweenPosition.Begin(o, dur,pos, false);
                break;
            default:
                break;
        }
    }
}
