/*
 * Asks the player to confirm spending an amount of diamonds and runs the OKEvent handlers on
 * confirm. GetDialog creates the prefab inactive. ShowDialog fills the title, text and amount,
 * adds the handler and shows the window. The ok button hides the window, notifies the handlers and
 * destroys it.
 */
using UnityEngine;

public class SpendDiamondsWindow : BaseWindow
{
    public event OnVoidHandler OKEvent;
    public UILabel title;
    public UILabel des;
    public UILabel amount;
    public UIButton okBtn;

    void Start()
    {
        // Set replaces any callbacks already on the button, so OnClickOK is the only one.
        EventDelegate.Set(okBtn.onClick, OnClickOK);
    }

    public void SetDiamonds(int amount)
    {
        this.amount.text = amount.ToString();
    }

    /// <summary>
    /// When key is true, the text is a localization term looked up through I2.
    /// </summary>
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

    public override GUILAYER GetDepth()
    {
        return GUILAYER.GUI_TIPWINDOW;
    }

    public void OnClickOK()
    {
        HideWindow();
        if (OKEvent != null)
        {
            OKEvent();
        }
        DestroyWindow();
    }

    public void ShowDialog(string title, string des,int diamonds, OnVoidHandler ok_handler)
    {
        SetTitle(title, false);
        SetDes(des, false);
        SetDiamonds(diamonds);
        // Handlers add up across calls, and the window is destroyed after one confirm.
        OKEvent += ok_handler;
        ShowWindow();
    }

    public static SpendDiamondsWindow GetDialog(GameObject root)
    {
        GameObject ret = NGUITools.AddChild(root, Resources.Load(PathConst.ResUIRoot + "Common/SpendDiamondsDialog") as GameObject);
        ret.SetActive(false);
        SpendDiamondsWindow dialog = ret.GetComponent<SpendDiamondsWindow>();
        return dialog;
    }

    public static SpendDiamondsWindow GetDialog()
    {
        SpendDiamondsWindow ret = GetDialog(NGUITools.GetUIRoot().gameObject);
        return ret;
    }
}
