/*
 * Shows a "loading bullet" label with an animated dot suffix and an optional alpha flash. Create
 * loads the prefab asynchronously and passes the instantiated component to the caller. Showing the
 * label while tickCounter is 0 starts TickTextStatus every 0.7 seconds. Hiding it resets the
 * counter to 0.
 */
using UnityEngine;

public class TowerAttackCD : MonoBehaviour {

    public UILabel labelText;
    public UILabel labelTick;

    private int tickCounter = 0;
    private string baseText = string.Empty;

    /// <summary>
    /// The handler receives the first TowerAttackCD found in the instance's children; a null
    /// handler is skipped.
    /// </summary>
    public static void Create(OnVoidHandler<TowerAttackCD> handler)
    {
        Asset.Load(PathConst.ResUIBattle + "TowerAttackCD.prefab", (obj) =>
        {
            GameObject go = GameObject.Instantiate(obj) as GameObject;
            go.name = "attackerCD";
            if(handler != null)
                handler(go.GetComponentInChildren<TowerAttackCD>());
        });
    }

    public void SetVisible(bool visible)
    {
        this.gameObject.SetActive(visible);
        if(visible)
        {
            // The repeating tick is started only when tickCounter is 0.
            if(this.tickCounter == 0)
            {
                baseText = I2.Loc.ScriptLocalization.Get("Tower/LoadingBullet");
                labelText.text = baseText;
                InvokeRepeating("TickTextStatus", 0, 0.7f);

            }
        }
        else
        {
            this.tickCounter = 0;
        }
    }
    public void SetFlash(bool flash)
    {
        // Flashing ping-pongs alpha between 1 and 0.2 every 0.8 seconds. Stopping plays a one-shot
        // 1-to-1 tween in 0.01 seconds so the label ends fully opaque; nothing is done if no
        // TweenAlpha exists.
        TweenAlpha t = gameObject.GetComponent<TweenAlpha>();

        if(flash)
        {
            if (t == null)
            {
                t = gameObject.AddComponent<TweenAlpha>();
            }

            t.ResetToBeginning();

            t.from = 1.0f;
            t.to = 0.2f;
            t.duration = 0.8f;
            t.style = UITweener.Style.PingPong;

            t.PlayForward();
        }
        else
        {
            if(t != null)
            {
                t.from = 1.0f;
                t.to = 1.0f;
                t.duration = 0.01f;
                t.style = UITweener.Style.Once;

                t.PlayForward();
            }
        }
    }

    /// <summary>
    /// Cycles the suffix through "", ".", "..", "..." as the counter goes 0 to 3. At 4 the counter
    /// wraps to 0, so the fifth call shows "" again.
    /// </summary>
    private void TickTextStatus()
    {
        const int maxTickCount = 4;
        if (this.tickCounter == maxTickCount)
        {
            this.tickCounter = 0;
        }

        string tickText = string.Empty;
        if (this.tickCounter == 1)
        {
            tickText += ".";
        }
        else if (this.tickCounter == 2)
        {
            tickText += "..";
        }
        else if (this.tickCounter == 3)
        {
            tickText += "...";
        }

        this.labelTick.text = tickText;

        this.tickCounter++;
    }
}
