using UnityEngine;

/// <summary>
/// Counts a number label from one value to another; notifyUpdate runs on every step.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class TweenNum : UITweener
{
    public int from;
    public int to;
    public int value;
    public event OnVoidHandler notifyUpdate;

    private UILabel label;

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.RoundToInt(Mathf.Lerp(from, to, factor));
        if (label == null)
        {
            label = GetComponent<UILabel>();
        }
        label.text = value.ToString();
        if (notifyUpdate != null)
        {
            notifyUpdate();
        }
    }
}
