/*
 * Opens the rename window under the UI camera with the current name filled in. OK trims the text
 * and, if anything is left, sends it to the server. Only a true reply stores the name, refreshes
 * player info and closes the window. A false reply or a set_player_name_exception shows the
 * refused tip and leaves the window open.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// Lets the player pick a new name; the server checks it, and the name changes once it agrees.
/// </summary>
public class NickNameWindow : BaseWindow
{
    public UIInput input;
    public UIButton ok;

    public static void Open()
    {
        Camera camera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
        // The prefab is loaded and added under the UI layer's camera on every call, so each call
        // makes a new window.
        GameObject window = NGUITools.AddChild(camera.gameObject, Resources.Load(PathConst.ResUIRoot + "Setting/NickNameWindow") as GameObject);
        NickNameWindow ui = window.GetComponent<NickNameWindow>();
        ui.input.value = DataManager.Instance().Player.Name;
        ui.ShowWindow(WindowShowEffect.COMMON);
    }

    void Start()
    {
        EventDelegate.Add(ok.onClick, OnClickOK);
    }

    public override GUILAYER GetDepth()
    {
        return GUILAYER.GUI_TIPWINDOW;
    }

    public void OnClickOK()
    {
        // Spaces at both ends are cut, so a name of only spaces counts as empty and sends no
        // request.
        string name = input.value.Trim();
        if (string.IsNullOrEmpty(name))
        {
            TipShow.MsgTipError(I2.Loc.ScriptLocalization.Get("NickName/Empty"));
            return;
        }
        Network.Client.set_player_name(name, (MethodInfo mi, object obj) =>
        {
            try
            {
                if (RpcResult.getResult<bool>(mi, obj))
                {
                    DataManager.Instance().Player.Name = name;
                    PlayerRes.RequestPlayerInfo();
                    // The window hides first and is destroyed once hiding ends.
                    HideWindow(() => { DestroyWindow(); });
                }
                else
                {
                    TipShow.MsgTipError(I2.Loc.ScriptLocalization.Get("NickName/Refused"));
                }
            }
            catch (set_player_name_exception)
            {
                TipShow.MsgTipError(I2.Loc.ScriptLocalization.Get("NickName/Refused"));
            }
        });
    }
}
