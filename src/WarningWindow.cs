/*
 * Shows a one-button notice and runs the OkEvent handlers when it is dismissed. Instances come
 * from GetDialog, inactive under the UI root; ShowDialog sets the text and shows them, and Warning
 * does both for a bare message. Depending on type, a click on the mask either dismisses the notice
 * like the ok button or only pulses the button.
 */
using UnityEngine;

/// <summary>
/// Warning dialog window.
/// </summary>
public class WarningWindow : BaseWindow
{
    public event OnVoidHandler OkEvent;

    public UILabel title;
    public UILabel des;
    public UIButton ok;

    public TipWindowType type;

    void Start()
    {
        EventDelegate.Add(ok.onClick, OnClickOK);
    }

    public override void BringToTop()
    {
        // The mask is raised first and the content second, so the content ends up above its mask.
        NGUITools.BringForward(this.mask);
        NGUITools.BringForward(this.content);
    }

    public void SetTitle(string text, bool key = false)
    {
        if (key)
        {
            title.text = I2.Loc.ScriptLocalization.Get(text);
        }
        else
        {
            title.text = text;
        }
    }

    public void SetDes(string text, bool key = false)
    {
        if (key)
        {
            des.text = I2.Loc.ScriptLocalization.Get(text);
        }
        else
        {
            des.text = text;
        }
    }

    public void OnClickOK()
    {
        ShowDialog(false);
        if (OkEvent != null)
        {
            OkEvent();
        }
        DestroyWindow();
    }

    public override GUILAYER GetDepth()
    {
        return GUILAYER.GUI_TIPWINDOW;
    }

    public override void OnClickMask(GameObject mask)
    {
        if (type == TipWindowType.ForceToClick)
        {
            // Pulses the button down to 0.9 scale and back once with a 0.1 second tween instead of
            // closing.
            TweenScale ts = TweenScale.Begin(ok.gameObject, 0.1f, Vector3.one * 0.9f);
            ts.from = Vector3.one;
            ts.style = UITweener.Style.PingPongOnce;
        }
        else
        {
            OnClickOK();
        }
    }

    public void ShowDialog(bool show)
    {
        if (show)
            ShowWindow();
        else
            HideWindow();
    }

    public void ShowDialog(bool show, string des)
    {
        // Leaves the title and the handlers as they are.
        this.SetDes(des,false);
        ShowDialog(show);
    }

    public void ShowDialog(bool show, string des, OnVoidHandler handler)
    {
        this.SetTitle(string.Empty,false);
        this.SetDes(des,false);
        // Handlers accumulate, and the window is destroyed after the first dismissal.
        OkEvent += handler;
        ShowDialog(show);
    }


    public void ShowDialog(bool show,string title, string des, OnVoidHandler handler)
    {
        this.SetTitle(title, false);
        this.SetDes(des, false);
        OkEvent += handler;
        ShowDialog(show);
    }

    public static WarningWindow GetDialog(GameObject root)
    {
        GameObject ret = NGUITools.AddChild(root, Resources.Load(PathConst.ResUIRoot + "Common/WarningDialog") as GameObject);
        ret.SetActive(false);
        WarningWindow dialog = ret.GetComponent<WarningWindow>();
        return dialog;
    }

    public static WarningWindow GetDialog()
    {
        WarningWindow ret = GetDialog(NGUITools.GetUIRoot().gameObject);
        return ret;
    }

    public static void Warning(string des)
    {
        // Each call creates a new window, so earlier warnings remain as separate instances.
        WarningWindow dialog = GetDialog();
        dialog.SetTitle(string.Empty, false);
        dialog.ShowDialog(true, des);
    }
}
