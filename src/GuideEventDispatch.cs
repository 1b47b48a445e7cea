/*
 * A MonoBehaviour that feeds the guide system with per-frame updates and click events. Start
 * places the guide UI prefab under the NGUI root when one exists. FixedUpdate passes the current
 * guide's ID to OnGuideUpdate while that guide is running. The public click methods route clicks
 * to protected overloads for the running guide. The base overloads do nothing, so a subclass such
 * as GuideEvent supplies the real handling.
 */
using UnityEngine;
using Guide;

public class GuideEventDispatch : MonoBehaviour {

    void Start()
    {
        // Without a UI root, no guide UI is added, and nothing retries later.
        if (null != NGUITools.GetUIRoot())
        {
            GameObject view = Resources.Load(PathConst.ResUIRoot + "NewbieGuide/Guide") as GameObject;
            NGUITools.AddChild(NGUITools.GetUIRoot().gameObject, view);
        }
    }

	/// <summary>
	/// Updates are driven by the fixed physics timestep, not by the frame rate.
	/// </summary>
	void FixedUpdate () {
        // This checks whether the manager instance is null and skips the tick if it is.
        if (null == Singleton<GuideManager>.Instance)
        {
            return;
        }

        var guide = Singleton<GuideManager>.Instance.GetCurGuide();        
        // A guide that exists but is not running receives no updates.
        if (guide != null && guide.IsRunning())
        {
            OnGuideUpdate(guide.ID);
        }
	}

    protected Guide.Guide GetCurRunningGuide()
    {
        var guide = Singleton<GuideManager>.Instance.GetCurGuide();
        if (guide != null && guide.IsRunning())
        {
            return guide;
        }

        return null;
    }

    public bool OnGuideClick(GameObject go)
    {
        var guide = GetCurRunningGuide();
        if (guide != null)
        {
            // Clicks count only while a guide is running. Otherwise the result is false.
            return OnGuideClick(go, guide.ID);
        }
        return false;
    }

    public void OnGameObjectClick(GameObject go)
    {
        var guide = GetCurRunningGuide();
        if (guide != null)
        {
            OnGameObjectClick(go, guide.ID);
        }
    }

    protected virtual bool OnGuideClick(GameObject go, uint guideID)
    {
        // By default a guide click is reported as not handled.
        return false;
    }
    protected virtual void OnGameObjectClick(GameObject go, uint guideID)
    { }

    protected virtual void OnGuideUpdate(uint guideID) { 
    }
}
