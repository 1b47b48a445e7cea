/*
 * Shows a yes/no dialog and reports the choice through ChooseEvent. The ok button passes true; the
 * cancel button and a click on the mask pass false. A caller gets an instance from one of the
 * GetDialog overloads, which create the ConfirmDialog prefab under the UI root, under a given
 * object, or under the camera that renders a layer. The caller then passes the text and a handler
 * to ShowDialog. Either answer hides the window, notifies the handlers and destroys it.
 */
using UnityEngine;

public class ConfirmWindow : BaseWindow
{
    public event OnVoidHandler<bool> ChooseEvent;

    public UILabel title;
    public UILabel des;
    public UIButton ok;
    public UIButton cancel;

    void Start()
    {
        EventDelegate.Add(ok.onClick, OnClickOK);
        EventDelegate.Add(cancel.onClick, OnClickCancle);
    }

    /// <summary>
    /// When key is true, the text is treated as a localization term and looked up through I2;
    /// otherwise it is shown as given.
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

    /// <summary>
    /// Clicking outside the dialog counts as a cancel, so the handlers receive false.
    /// </summary>
    public override void OnClickMask(GameObject mask)
    {
        OnClickCancle();
    }

    public override GUILAYER GetDepth()
    {
        return GUILAYER.GUI_TIPWINDOW;
    }

    public void OnClickOK()
    {
        ShowDialog(false);
        if (ChooseEvent != null)
        {
            ChooseEvent(true);
        }
        DestroyWindow();
    }

    public void OnClickCancle()
    {
        ShowDialog(false);
        if (ChooseEvent != null)
        {
            ChooseEvent(false);
        }
        DestroyWindow();
    }

    public void ShowDialog(bool show)
    {
        if (show)
            ShowWindow();
        else
            HideWindow();
    }

    public void ShowDialog(bool show, string des, OnVoidHandler<bool> handler)
    {
        // Empties the title so that only the description is shown.
        this.SetTitle("",false);
        this.SetDes(des,false);
        // Handlers are added, not replaced, so calling ShowDialog twice on one instance notifies
        // both handlers.
        ChooseEvent += handler;
        ShowDialog(show);
    }


    public void ShowDialog(bool show, string title, string des, OnVoidHandler<bool> handler)
    {
        this.SetTitle(title, false);
        this.SetDes(des, false);
        ChooseEvent += handler;
        ShowDialog(show);
    }

    public static ConfirmWindow GetDialog(GameObject root)
    {
        GameObject ret = NGUITools.AddChild(root, Resources.Load(PathConst.ResUIRoot + "Common/ConfirmDialog") as GameObject);
        ConfirmWindow dialog = ret.GetComponent<ConfirmWindow>();
        return dialog;
    }
	
	public static ConfirmWindow GetDialog(GameObject root,int layer)
	{
		GameObject ret = NGUITools.AddChild(root, Resources.Load(PathConst.ResUIRoot + "Common/ConfirmDialog") as GameObject);
		ConfirmWindow dialog = ret.GetComponent<ConfirmWindow>();
		// SetLayer moves the instance and its children to the given layer so the matching camera
		// draws them.
		NGUITools.SetLayer(ret,layer);
		return dialog;
	}

    public static ConfirmWindow GetDialog(int layer)
    {
        // Returns null when no UICamera covers the layer, so callers must check the result.
        UICamera camera = UICamera.FindCameraForLayer(layer);
        if (null == camera)
        {
            return null;
        }
        GameObject root = camera.gameObject;
        GameObject ret = NGUITools.AddChild(root, Resources.Load(PathConst.ResUIRoot + "Common/ConfirmDialog") as GameObject);
        ConfirmWindow dialog = ret.GetComponent<ConfirmWindow>();
        NGUITools.SetLayer(ret, layer);
		return dialog;
	}

    public static ConfirmWindow GetDialog(string layerName)
    {
        // Works like the int overload once the layer name has been turned into its index.
        int itlayer = LayerMask.NameToLayer(layerName);
        UICamera camera = UICamera.FindCameraForLayer(itlayer);
        if (null == camera)
        {
            return null;
        }
        GameObject root = camera.gameObject;
        GameObject ret = NGUITools.AddChild(root, Resources.Load(PathConst.ResUIRoot + "Common/ConfirmDialog") as GameObject);
        ConfirmWindow dialog = ret.GetComponent<ConfirmWindow>();
        NGUITools.SetLayer(ret, itlayer);
        return dialog;
    }

    public static ConfirmWindow GetDialog()
    {
        ConfirmWindow ret = GetDialog(NGUITools.GetUIRoot().gameObject);
        return ret;
    }
}
