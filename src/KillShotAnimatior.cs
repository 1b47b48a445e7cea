/*
 * Shows a kill-shot portrait banner over the UI and resumes the game when it ends. Instance loads
 * the banner prefab under the UI root on first use. Do may wait an army-specific delay, then
 * DoAnim shows the portrait, starts the sprite animation and slides the banner in. Update waits
 * for the animation to stop, then hides the banner, resumes the suspended game and shakes the
 * camera.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PlaneHexMap;
using Elements.Battle;

public class KillShotAnimatior : MonoBehaviour
{
    public UIWidget widget;
    public UITexture spriteTexture;
    public UISpriteAnimation spriteAnimation;

    /// <summary>
    /// bActive is true while the banner is visible; bDelay is true while a delayed DoAnim is
    /// pending.
    /// </summary>
    private bool bActive = false;
    private bool bDelay = false;

    protected static KillShotAnimatior instance;
    public static KillShotAnimatior Instance()
    {
        if (instance == null)
        {
            System.Object original = Resources.Load(PathConst.ResUIRoot + "Battle/KillshotAnimation");
            // The banner is parented under the root of the UI-layer camera's hierarchy.
            Camera c = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
            GameObject root = NGUITools.GetRoot(c.gameObject);
            instance = NGUITools.AddChild(root, original as GameObject).GetComponent<KillShotAnimatior>();
        }
        return instance;
    }

    public void Do(CArmyType army_type, int templateID, CampBelongType cType)
    {
        // While a banner is showing, new requests are dropped rather than queued.
        if (!bActive)
        {
            float delayTime = ArmyUnitBehaviorUtil.GetSkillShotTriggerTime(army_type);
            if (delayTime > 0)
            {
                bDelay = true;
                StartCoroutine(DoAnimEnumerator(templateID, delayTime, cType));
            }
            else
            {
                DoAnim(templateID, cType);
            }
        }
    }

    System.Collections.IEnumerator DoAnimEnumerator(int templateID, float delaytime, CampBelongType cType)
    {
        yield return new WaitForSeconds(delaytime);
        DoAnim(templateID, cType);
    }

    private void DoAnim(int templateID, CampBelongType cType)
    {
        bDelay = false;
        // Checked again because another request may have shown a banner during the wait.
        if (!bActive)
        {
            SetEnableActive(true);
            SetSpriteIcon(templateID, cType);
            DoMoving();
        }
    }

    void OnDestroy()
    {
        // Clearing the static reference lets the next Instance call rebuild the banner.
        instance = null;
    }

    void Update()
    {
        // The sprite animation stopping is what ends the banner, so its length sets when the
        // resume and camera shake happen.
        if (bActive && !bDelay && !this.spriteAnimation.isPlaying)
        {
            HideActive();
            SuspendController.Instance().DoResume();
            CameraShake.Shake(0.2f, 0.05f, false);
        }
    }

    [ContextMenu("TestDo")]
    public void TestDo()
    {
        DoAnim(301, CampBelongType.Camp_Mine);
    }

    private void HideActive()
    {
        SetEnableActive(false);
    }

    private void SetSpriteIcon(int templateID, CampBelongType cType)
    {
        string protratiName = ArmyUtil.GetProtrait(templateID, cType);
        this.spriteTexture.material = Resources.Load(PathConst.ResArmyPortraitTexRoot + "Materials/" + protratiName) as Material;
    }

    private void DoMoving()
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(this.gameObject);
        // Corners 0 and 1 are the panel's bottom-left and top-left in NGUI, so the y difference is
        // the panel height and centerY is half of it.
        Vector2 off2 = panel.localCorners[1] - panel.localCorners[0];
        float h2 = off2.y;
        float centerY = h2 * 0.5f;
        // Starts one widget width left of the origin and slides right by 15 percent of that width
        // in 0.1s. For example, width 400 moves from x -400 to -340. Ignoring time scale keeps the
        // slide moving while game time is stopped.
        this.transform.localPosition = new Vector3(-widget.width, centerY, 0);
        TweenPosition t = this.GetComponent<TweenPosition>();
        t.ResetToBeginning();

        t.from = new Vector3(-widget.width, centerY, 0);
        t.to = new Vector3(-widget.width * 0.85f, centerY, 0);
        t.duration = 0.1f;
        t.ignoreTimeScale = true;
        t.PlayForward();
    }

    private void SetEnableActive(bool bActive)
    {
        this.bActive = bActive;
        this.spriteTexture.gameObject.SetActive(bActive);
        this.spriteAnimation.gameObject.SetActive(bActive);
        this.spriteAnimation.ResetToBeginning();
        this.spriteAnimation.Play();
    }
}
