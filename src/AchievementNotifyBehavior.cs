/*
 * Animates one achievement popup: it slides in at the left edge of the panel, punches in the
 * newest star, waits, slides back out and destroys itself. Play starts the chain, and each later
 * step is started from the previous tween's finish callback or a coroutine delay. traStar, set by
 * InitSet, is the star the chain scales.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementNotifyBehavior : MonoBehaviour
{
    public UIWidget widget;
    public UILabel labelTitle;
    public Transform traStar0;
    public Transform traStar1;
    public Transform traStar2;

    public Transform traStar;

    #region public method
    public void Play(int level, string title)
    {
        AudioManager.Play("achievement");
        InitSet(level);
        labelTitle.text = title;

        TweenPosition tw = gameObject.GetComponent<TweenPosition>();
        tw.ResetToBeginning();

        UIPanel RootPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        float panelLocalWidth = RootPanel.localCorners[3].x - RootPanel.localCorners[0].x;
        float panelLocalHeight = RootPanel.localCorners[1].y - RootPanel.localCorners[0].y;
        // With panel width 1280 and widget width 400, x goes from -840 to -440, so the widget
        // moves by its own width; y is (panel height - widget height)/2 at both ends.
        transform.position = new Vector3((-panelLocalWidth - widget.width)/2f , (panelLocalHeight - widget.height)/2f, 0);
        tw.SetOnFinished(new EventDelegate(this, "DoScale"));
        tw.from = new Vector3((-panelLocalWidth - widget.width)/2f, (panelLocalHeight - widget.height)/2f, 0);
        tw.to = new Vector3((-panelLocalWidth + widget.width)/2f, (panelLocalHeight - widget.height)/2f, 0);
        tw.duration = 0.3f;
        tw.Play(true);
    }


    /// <summary>
    /// Levels 1 to 3 show level - 1 earned stars with their depth lowered by 2 and pick the next
    /// star to animate; any other level leaves the stars and traStar as they are.
    /// </summary>
    public void InitSet(int level)
    {
        if (level == 1)
        {
            traStar0.gameObject.SetActive(false);
            traStar1.gameObject.SetActive(false);
            traStar2.gameObject.SetActive(false);
            traStar = traStar0;
        }

        if (level == 2)
        {
            traStar0.gameObject.SetActive(true);
            traStar1.gameObject.SetActive(false);
            traStar2.gameObject.SetActive(false);
            NGUITools.AdjustDepth(traStar0.gameObject, -2);
            traStar = traStar1;
        }

        if (level == 3)
        {
            traStar0.gameObject.SetActive(true);
            traStar1.gameObject.SetActive(true);
            traStar2.gameObject.SetActive(false);
            NGUITools.AdjustDepth(traStar0.gameObject, -2);
            NGUITools.AdjustDepth(traStar1.gameObject, -2);
            traStar = traStar2;
        }
    }
    #endregion

    #region private method
    void DoScale()
    {
        StartCoroutine(DoPunchScale(0.3f));
    }

    IEnumerator DoPunchScale(float delaytime)
    {
        // Together with the 0.3 s slide, the star appears 0.6 s after Play.
        yield return new WaitForSeconds(delaytime);

        TweenScale tws = traStar.gameObject.GetComponent<TweenScale>();
        traStar.gameObject.SetActive(true);
        traStar.localScale = new Vector3(1f, 1f, 1f);
        tws.SetOnFinished(new EventDelegate(OnScaleFinished));
        // The star shrinks from seven times its size to normal over 0.4 s.
        tws.from = new Vector3(7f, 7f, 1f);
        tws.to = traStar.localScale;
        tws.duration = 0.4f;
        tws.Play(true);
    }

    void OnScaleFinished()
    {
        SetDeapth();
        StartCoroutine(DoBack(0.6f));
    }

    IEnumerator DoBack(float delaytime)
    {
        // The star stays visible for 0.6 s before the popup slides back out along the reverse
        // path.
        yield return new WaitForSeconds(delaytime);

        TweenPosition twp = gameObject.GetComponent<TweenPosition>();
        twp.ResetToBeginning();
        UIPanel RootPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        float panelLocalWidth = RootPanel.localCorners[3].x - RootPanel.localCorners[0].x;
        float panelLocalHeight = RootPanel.localCorners[1].y - RootPanel.localCorners[0].y;
        twp.SetOnFinished(new EventDelegate(ActionFinished));
        twp.from = new Vector3((-panelLocalWidth + widget.width)/2f , (panelLocalHeight - widget.height)/2f, 0);
        twp.to = new Vector3((-panelLocalWidth - widget.width)/2f , (panelLocalHeight - widget.height)/2f, 0);
        twp.duration = 0.3f;
        twp.Play(true);
    }

    void ActionFinished()
    {
        // Hides all stars before destroying the popup, which ends the chain.
        traStar0.gameObject.SetActive(false);
        traStar1.gameObject.SetActive(false);
        traStar2.gameObject.SetActive(false);
        GameObject.Destroy(gameObject);
    }

    void SetDeapth()
    {
        NGUITools.AdjustDepth(traStar.gameObject, -2);
    }
    #endregion
}
