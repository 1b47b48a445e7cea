/*
 * Reward panel above the boat. It shows a localized tip, fades its button in and opens the daily
 * award window when clicked.
 */
using UnityEngine;

public class DailyAwardInterface : MonoBehaviour
{
    public UILabel tip;
    public UIButton btn;

    void Start()
    {
        tip.text = I2.Loc.ScriptLocalization.Get("DailyAward/Interface");
        // Fades the button from alpha 0 to 1 over one second.
        TweenAlpha tw = TweenAlpha.Begin(btn.gameObject, 1, 1);
        tw.from = 0;
        EventDelegate.Add(btn.onClick, () =>
        {
            OnBtnClick();
        });
    }

    public void OnBtnClick()
    {
        // Maps the panel's world position through the main camera into UI-root space and stores it
        // statically, for DailyAwardItem to use as its spawn point.
        DailyAwardItem.resSpawnPos = NGUIMath.WorldToLocalPoint(transform.position, Camera.main, NGUITools.GetUIRoot().GetComponentInChildren<Camera>(), null);
        // Each click creates a new window under the UI root.
        GameObject gb = NGUITools.AddChild(NGUITools.GetUIRoot().gameObject, Resources.Load(PathConst.GetDailyAwardWindow()) as GameObject);
        gb.GetComponent<DailyAwardWindow>().ShowWindow(WindowShowEffect.COMMON);
    }
}
