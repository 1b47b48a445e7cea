/*
 * Plays a one-shot scale pulse on its GameObject, adding a TweenScale if none exists and scaling
 * from 1 to 2.5 and back with PingPongOnce over a 0.4s duration.
 */
using UnityEngine;

public class BureBufShow : MonoBehaviour
{
    public BureBufShow()
    {
    }
    public void Show()
    {
        TweenScale scale = this.GetComponent<TweenScale>();
        if (null == scale)
        {
            scale = this.gameObject.AddComponent<TweenScale>();
        }
        // Reset before from and to are set, so each call restarts the pulse from the beginning.
        scale.ResetToBeginning();
        scale.from = new Vector3(1, 1, 1);
        scale.to = new Vector3(2.5f, 2.5f, 2.5f);
        scale.duration = 0.4f;
        scale.style = UITweener.Style.PingPongOnce;
        scale.PlayForward();
    }
}
