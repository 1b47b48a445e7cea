/*
 * A BasicWindow that renames its object to "SettingWindow" on Awake, animates in with
 * CommonAnimation, and leaves its show, hide and message hooks empty.
 */
using UIFramework;
public class LeftSideWindow : BasicWindow {
	public override string GetWindowName()
    {
        return "SettingWindow";
    }
    public override UIFramework.WindowAnimation GetWindowAnimation()
    {
        return new CommonAnimation();
    }
    public override void OnReceiveMsg(object[] msg)
    {
    }
    public override void OnShow()
    {
    }
    public override void OnHide()
    {

    }
	
}
