/*
 * Gives a UI button press feedback: pressing shrinks tweenTarget and switches every sprite under
 * it to a selected colour, releasing restores the size and an unselected colour, and a click plays
 * a UI sound. SetState runs OnInit once on first use and reacts only to real state changes.
 */
using UnityEngine;

public class BaseButton : UIButton {
    public Vector3 pressed_scale  = Vector3.one * 0.95f;
    public Vector3 unpressed_scale = Vector3.one;

    public override void SetState (State state, bool immediate)
    {
        // mInitDone is set before OnInit runs, so this method triggers initialisation at most
        // once.
        if (!mInitDone)
        {
            mInitDone = true;
            OnInit();
        }

        // Setting the state it already has does nothing, so UpdateColor runs only on a real
        // change.
        if (mState != state)
        {
            mState = state;
            UpdateColor(immediate); 

        }
    }

    public void UpdateColor(bool immediate)
    {  

    }

    protected override void OnPress(bool isPressed)
    { 
        base.OnPress(isPressed);

        if (isPressed)
        {
            TweenScale tween = TweenScale.Begin(tweenTarget, 0.1f, this.pressed_scale);
            // Starting from Vector3.one makes each press shrink from full size to pressed_scale
            // over 0.1 seconds, even if a release tween is still running.
            tween.from = tween.value = Vector3.one;
            tween.delay = 0f;


        }
        else
        {
            TweenScale tween = TweenScale.Begin(tweenTarget, 0.1f, Vector3.one);
            tween.delay = 0f;
             
        }



        if (isPressed)
        {
            UISprite[] all = this.tweenTarget.GetComponentsInChildren<UISprite>();
            foreach (UISprite one in all)
            {
                // A zero-length tween plus setting value applies the colour at once. A sprite
                // already in Disable gets DisableSelect, and any other sprite gets NormalSelect.
                if (one.color == NGUIColor.Disable)
                {
                    TweenColor tc = TweenColor.Begin(one.gameObject, 0f, NGUIColor.DisableSelect);
                    tc.value = NGUIColor.DisableSelect;
                }
                else
                {
                    TweenColor tc = TweenColor.Begin(one.gameObject, 0f, NGUIColor.NormalSelect);
                    tc.value = NGUIColor.NormalSelect;
                }
            }
        }
        else
        {
            UISprite[] all = this.tweenTarget.GetComponentsInChildren<UISprite>();
            foreach (UISprite one in all)
            {
                // Either disabled colour goes back to Disable and every other colour goes to
                // Normal, which undoes the press mapping.
                if (one.color == NGUIColor.DisableSelect || one.color == NGUIColor.Disable)
                {
                    TweenColor tc = TweenColor.Begin(one.gameObject, 0f, NGUIColor.Disable);
                    tc.value = NGUIColor.Disable;
                }
                else
                {
                    TweenColor tc = TweenColor.Begin(one.gameObject, 0f, NGUIColor.Normal);
                    tc.value = NGUIColor.Normal;
                }
            }
        }
    }

    protected override void OnClick()
    {
        base.OnClick();
        AudioManager.PlayUIClick("ui_click");
    }
   
}
