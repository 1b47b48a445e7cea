/*
 * Plays the banner shown between turns. Two line sprites slide in from opposite sides while the
 * background and a localized turn-text texture fade and slide in; after duration plus 0.1 seconds
 * everything slides or fades out and is hidden. DoStart is the entry point: it does nothing when
 * the battle controller is inactive, otherwise stores the finish callback, raises
 * BEFORE_ROUND_SWAPE_ANIM and plays. The static flag and instance let other code ask whether the
 * banner is running, and Finish clears the flag and calls back. All movement uses NGUI tween
 * components, reset and reconfigured on each play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InterludeAnimation : MonoBehaviour
{
    /// <summary>
    /// Set true in DoStart and false in Finish and OnDestroy; the TestDo path through DoDelay
    /// leaves it unchanged.
    /// </summary>
    public static bool _isAcvtiveNow;

    /// <summary>
    /// whole anim play time...
    /// </summary>
    public static float totalDur = 1f;

    /// <summary>
    /// Assigned with = in DoStart, so each call replaces the previous callback and only the latest
    /// caller is notified.
    /// </summary>
    protected event OnInterludeAnimationFinishedDeleagate mFinishCallback;
    private static InterludeAnimation instance;

    public UISprite topLineSprite;
    public UISprite bottomLineSprite;
    public UISprite backgroundSprite;

    public UIPanel textPanel;
    public UITexture textTure;

    /// <summary>
    /// Seconds for each in and out phase; one run lasts duration + 0.1 + duration, e.g. 0.3 s with
    /// the default 0.1.
    /// </summary>
    public float duration = 0.1f;

    private UIPanel RootPanel;
    private TweenPosition twt;
    private TweenPosition twb;
    private TweenPosition ttwt;
    private TweenAlpha twa;

    void Awake()
    {
        instance = this;
        RootPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        // Tweens are fetched once here; the sprite and texture objects must carry these
        // components, since the Draw methods reuse them on every play.
        twt = topLineSprite.GetComponent<TweenPosition>();
        twb = bottomLineSprite.GetComponent<TweenPosition>();
        ttwt = textTure.GetComponent<TweenPosition>();
        twa = textTure.GetComponent<TweenAlpha>();
    }

    public static InterludeAnimation Instance()
    {
        return instance;
    }

    void Start()
    {
        //根据RootPanel宽度设置有效的内容长度
        UIPanel temp = NGUITools.FindInParents<UIPanel>(gameObject);
        // NGUI orders localCorners bottom-left, top-left, top-right, bottom-right, so corner 3
        // minus corner 0 is the panel's width, e.g. corners at x -640 and 640 give 1280.
        int _width = (int)(temp.localCorners[3] - temp.localCorners[0]).x;//设置内容宽度
        topLineSprite.SetDimensions(_width, topLineSprite.height);
        bottomLineSprite.SetDimensions(_width, bottomLineSprite.height);
        backgroundSprite.SetDimensions(_width, backgroundSprite.height);
        // Everything stays hidden until a play begins.
        SetChildrensActive(false);
    }

    private int testCounter = 0;

    /// <summary>
    /// Editor-only test that alternates Mine and Enemy on each call. It goes through DoDelay and
    /// skips DoStart, so it raises no event, sets no flag and runs no callback.
    /// </summary>
    [ContextMenu("TestDo")]
    public void TestDo()
    {
        Operation curOperation = ((testCounter % 2 == 0) ? Operation.Mine : Operation.Enemy);
        testCounter++;
        StartCoroutine(DoDelay(curOperation, 0.3f));
    }

    public static bool IsActiveNow()
    {
        return _isAcvtiveNow;
    }

    public void DoStart(Operation curOprt, OnInterludeAnimationFinishedDeleagate func = null)
    {
        if (!BattleController.Instance().isActive)
        {
            return;
        }
        _isAcvtiveNow = true;
        this.mFinishCallback = func;
        // The event is raised before playback so listeners such as the bottom-right menu can hide
        // their buttons first.
        EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs(BattleEventID.BEFORE_ROUND_SWAPE_ANIM, null));
        InternalPlay(curOprt);
    }

    //delay to start play  get rid of chaos
    private IEnumerator DoDelay(Operation curOprt, float delaytime)
    {
        yield return new WaitForSeconds(delaytime);
        InternalPlay(curOprt);
    }

    void InternalPlay(Operation curOprt)
    {
        AudioManager.Play("round", null, 0f);
        //init style....
        SetChildrensActive(true);
        SetSprite(curOprt);
        //draw in
        DrawLineMoveIn(duration);
        DoSpriteTwal(backgroundSprite.GetComponent<TweenAlpha>(), true, duration);
        DrawTextMoveIn(duration);
        // Invoke finds the method by its name string, so renaming DoStart2 stops the second phase
        // without a compile error; it starts 0.1 s after the in-tweens finish.
        Invoke("DoStart2", duration + 0.1f);
    }

    private void DoStart2()
    {
        //black line draw out
        DrawLineMoveOut(duration);
        DoSpriteTwal(textTure.GetComponent<TweenAlpha>(), false, duration);
        DoSpriteTwal(backgroundSprite.GetComponent<TweenAlpha>(), false, duration);
        Invoke("Finish", duration);
    }

    private void Finish()
    {
        _isAcvtiveNow = false;
        SetChildrensActive(false);
        if (this.mFinishCallback != null)
        {
            this.mFinishCallback.Invoke();
        }
    }

    private void SetChildrensActive(bool bActive)
    {
        backgroundSprite.gameObject.SetActive(bActive);
        bottomLineSprite.gameObject.SetActive(bActive);
        topLineSprite.gameObject.SetActive(bActive);
        textPanel.gameObject.SetActive(bActive);
    }

    private void SetSprite(Operation curOprt)
    {
        //线图片...
        string lineTex = ((curOprt == Operation.Mine) ? "interlude_le" : "interlude_lm");

        topLineSprite.spriteName = lineTex;
        bottomLineSprite.spriteName = lineTex;
        //text图片...
        string languageStr = I2.Loc.ScriptLocalization.Get("Normal/LanguagesSuf");

        // The texture name is a side prefix plus the localized language suffix, loaded as a .png
        // under PathConst.ResBattleTexRoot.
        string textTex = ((curOprt == Operation.Mine) ? "enemy_turn_" + languageStr : "my_turn_" + languageStr);

        string path = PathConst.ResBattleTexRoot + textTex;

        textTure.mainTexture = Asset.Get<Texture>(path + ".png");

        UIWidget tex = textTure.GetComponent<UIWidget>();
        tex.MakePixelPerfect();//这个一定要凡在mainTexture赋值后..

        //设置遮挡以显示拖影......
        temp4.Set(0, 0, tex.width, backgroundSprite.height);
        // The clip is the texture's width by the background's height, so text sliding in from one
        // clip width to the left appears gradually.
        textPanel.baseClipRegion = temp4;
    }

    /// <summary>
    /// Scratch vectors shared by the Draw methods; each method sets them before use, so no value
    /// survives between calls.
    /// </summary>
    private Vector3 temp_from = Vector3.zero;
    private Vector3 temp_to = Vector3.zero;
    private Vector4 temp4 = Vector4.zero;

    private void DrawLineMoveIn(float duration)
    {
        // Width is recomputed each play. The top line tweens from -width to 0 and the bottom line
        // from +width to 0, e.g. -1280 to 0 and 1280 to 0 for a 1280-wide panel.
        int _width = (int)(RootPanel.localCorners[3] - RootPanel.localCorners[0]).x;
        //draw line
        temp_from.Set(-_width, topLineSprite.transform.localPosition.y, topLineSprite.transform.localPosition.z);
        temp_to.Set(0, topLineSprite.transform.localPosition.y, topLineSprite.transform.localPosition.z);
        topLineSprite.transform.localPosition = temp_from;
        DoSpriteTwpos(twt, temp_from, temp_to, duration);

        temp_from.Set(_width, bottomLineSprite.transform.localPosition.y, bottomLineSprite.transform.localPosition.z);
        temp_to.Set(0, bottomLineSprite.transform.localPosition.y, bottomLineSprite.transform.localPosition.z);
        bottomLineSprite.transform.position = temp_from;
        DoSpriteTwpos(twb, temp_from, temp_to, duration);
    }

    private void DrawLineMoveOut(float duration)
    {
        int _width = (int)(RootPanel.localCorners[3] - RootPanel.localCorners[0]).x;
        temp_from = topLineSprite.transform.localPosition;
        // Moving out continues in opposite directions: top towards +width, bottom towards -width,
        // each starting from its current position.
        temp_to.Set(_width, topLineSprite.transform.localPosition.y, topLineSprite.transform.localPosition.z);
        DoSpriteTwpos(twt, temp_from, temp_to, duration);

        temp_from = bottomLineSprite.transform.localPosition;
        temp_to.Set(-_width, bottomLineSprite.transform.localPosition.y, bottomLineSprite.transform.localPosition.z);
        DoSpriteTwpos(twb, temp_from, temp_to, duration);
    }

    private void DrawTextMoveIn(float duration)
    {
        //text move
        temp_from.Set(-textPanel.baseClipRegion.z, textTure.transform.localPosition.y, textTure.transform.localPosition.z);
        // Text starts one clip width to the left of its resting x and tweens to 0 while fading in.
        temp_to.Set(0, textTure.transform.localPosition.y, textTure.transform.localPosition.z);
        textTure.transform.position = temp_from;
        DoSpriteTwpos(ttwt, temp_from, temp_to, duration);

        DoSpriteTwal(twa, true, duration);
    }

    private void DoSpriteTwpos(TweenPosition twp, Vector3 from, Vector3 to, float during)
    {
        // ResetToBeginning comes before from and to are changed, so each play starts fresh even if
        // the tween already ran.
        twp.ResetToBeginning();
        twp.enabled = true;
        twp.from = from;
        twp.to = to;
        twp.duration = during;
        twp.PlayForward();
    }

    private void DoSpriteTwal(TweenAlpha twa, bool fadeIn, float duration)
    {
        twa.ResetToBeginning();
        twa.enabled = true;
        // A fade in goes from 0 to 1 alpha, and a fade out from 1 to 0.
        twa.from = (fadeIn) ? 0f : 1f;
        twa.to = (fadeIn) ? 1f : 0f;
        twa.duration = duration;
        twa.PlayForward();
    }

    void OnDestroy()
    {
        // Clears the static state so IsActiveNow cannot stay true and Instance() returns null
        // after destruction mid-animation.
        _isAcvtiveNow = false;
        instance = null;
    }
}
