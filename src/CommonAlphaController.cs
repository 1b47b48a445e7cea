/*
 * Fades a material's _Alpha property with iTween value tweens. fadeType acts as a lock: FadeOut
 * and FadeIn are ignored while a fade is running. The lock is cleared when the tweened value
 * reaches its end, which also fires the matching virtual completion hook for subclasses. Reset
 * clears the lock without stopping a running tween.
 */
using UnityEngine;

/// <summary>
/// 过场动画控制
/// </summary>
public class CommonAlphaController : MonoBehaviour
{
    public enum FadeType
    {
        Unkonwn = -1,
        FadeOut,
        FadeIn
    }

    public GameObject matObj;
    protected  Material mat;
    protected FadeType fadeType = FadeType.Unkonwn;
    /// <summary>
    /// Duration in seconds for every tween; FadeIn(float) overwrites it, so later fades and blinks
    /// keep the new value.
    /// </summary>
    public float during = 0.8f;

    void Awake()
    {
        // Renderer.material gives this renderer its own material instance, so alpha changes here
        // do not touch other objects sharing the material.
        mat = matObj.GetComponent<Renderer>().material;
    }

    [ContextMenu("Fade Out")]
    public void FadeOut()
    {
        if (fadeType != FadeType.Unkonwn)
            return;

        fadeType = FadeType.FadeOut;
        // Tweens from 0 to 1 over during seconds; iTween calls OnFadeOutUpdate by name on each
        // step, so renaming that method breaks the fade.
        iTween.ValueTo(gameObject, iTween.Hash("time", during, "from", 0, "to", 1.0, "easetype", iTween.EaseType.easeOutQuad, "onupdate", "OnFadeOutUpdate", "looptype", iTween.LoopType.none));
    }

    [ContextMenu("Fade In")]
    public void FadeIn()
    {
        if (fadeType != FadeType.Unkonwn)
            return;

        fadeType = FadeType.FadeIn;
        // Fade in reuses the same update callback with a 1 to 0 tween; OnFadeOutUpdate tells the
        // direction from fadeType.
        iTween.ValueTo(gameObject, iTween.Hash("time", during, "from", 1.0, "to", 0.0, "easetype", iTween.EaseType.easeOutQuad, "onupdate", "OnFadeOutUpdate", "looptype", iTween.LoopType.none));
    }

    public void FadeIn(float dur)
    {
        if(fadeType != FadeType.Unkonwn)
            return;
        
        this.during = dur;
        fadeType = FadeType.FadeIn;
        iTween.ValueTo(gameObject, iTween.Hash("time", during, "from", 1.0, "to", 0.0, "easetype", iTween.EaseType.easeOutQuad, "onupdate", "OnFadeOutUpdate", "looptype", iTween.LoopType.none));
    }

    [ContextMenu("Blink")]
    public void Blink()
    {
        // Ping-pongs the alpha from 0.2 to 1 and back without setting fadeType, so it sets the
        // alpha directly and no fade's end is checked.
        iTween.ValueTo(gameObject, iTween.Hash("time", during, "from", 0.2, "to", 1.0, "easetype", iTween.EaseType.easeOutQuad, "onupdate", "SetAlpha", "looptype", iTween.LoopType.pingPong));
    }

    void OnFadeOutUpdate(float alpha)
    {
        // Drops updates that arrive after Reset or after the fade completed.
        if (fadeType == FadeType.Unkonwn)
            return;

        SetAlpha(alpha);

        if (fadeType == FadeType.FadeOut)
        {
            if (alpha >= 1f)
            {
                fadeType = FadeType.Unkonwn;
                OnFadeOutComplete();
            }
        }
        else if (fadeType == FadeType.FadeIn)
        {
            if (alpha <= 0f)
            {
                fadeType = FadeType.Unkonwn;
                OnFadeInComplete();
            }
        }
    }

    protected virtual void OnFadeOutComplete()
    {
    }

    protected virtual void OnFadeInComplete()
    {
    }

    public void SetAlpha(float alpha)
    {
        mat.SetFloat("_Alpha", alpha);
    }

    public void Reset()
    {
        fadeType = FadeType.Unkonwn;
    }
}
