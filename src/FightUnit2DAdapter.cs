/*
 * Builds and drives the 2D presentation of fighting units. DoAdapter registers the unit in its hex
 * node, attaches a child model chosen by army type and textures it with a flag icon chosen by
 * side. It creates the Army2DMounter unless investigating, restores selection, and hides AI units
 * outside investigation and report. The child model and mounter made there are what the size,
 * position, visibility, destroy, merge and tip overrides later act on. The merge and tip methods
 * call the mounter without a null check, so they expect DoAdapter to have run outside
 * investigation.
 */
using UnityEngine;

public class FightUnit2DAdapter : FightUnitAdapter
{
    /// <summary>
    /// Null until DoAdapter attaches a model; Toushiche units never get one.
    /// </summary>
    protected GameObject childObject;
    /// <summary>
    /// Created only outside investigation, so it stays null during it.
    /// </summary>
    protected Army2DMounter army2DMounter = null;

    public FightUnit2DAdapter(BaseBehavior behavior) : base(behavior)
    {
    }

    public override BViewMode GetAdapterMode()
    {
        return BViewMode.View_2D;
    }

    public override void DoAdapter()
    {
        base.DoAdapter();
        // Records the unit's client ID at its current hex index before any model is built.
        HubDataUtil.SetArmyUnitInHexNode(mBehavior.GetAttribute<ComAttribute>().clientID, mBehavior.GetAttribute<ComAttribute>().curPosIdx);

        Ballista ballista = mBehavior.transform.GetComponent<Ballista>();
        // A Nuche gets the ballista model with a direction marker and four range markers named "1"
        // to "4". A Toushiche gets no child model, so childObject stays null and the texture and
        // position lines below are skipped for it.
        if (mBehavior.GetAttribute<FightAttribute>().armyType == CArmyType.Nuche)
        {
			string path = PathConst.ResModelRoot + "nuche2d";
            childObject = GameObject.Instantiate(Resources.Load(path)) as GameObject;
            // Parenting to the unit makes the model follow the unit's transform.
            childObject.transform.parent = mBehavior.transform;
            ballista.ballista = childObject;
            ballista.direction = childObject.transform.FindChild("Indirector").gameObject;
            ballista.rangeInds = new GameObject[4];
            // Indices 1 to 4 name the child objects and fill array slots 0 to 3.
            for (int i = 1; i <= 4; i++)
            {
                ballista.rangeInds[i - 1] = childObject.transform.FindChild(i.ToString()).gameObject;
            }
            ballista.enabled = true;

            // Only a BallisaBehavior has events bound, and only after the ballista parts are
            // assigned.
            if (mBehavior is BallisaBehavior)
            {
                BallisaBehavior bb = (BallisaBehavior)mBehavior;
                bb.BindingEvent();
            }                                                                
        }
        else if (mBehavior.GetAttribute<FightAttribute>().armyType != CArmyType.Toushiche)
        {
            // Every other army type except Toushiche turns the ballista component off and gets the
            // generic avatar model.
            ballista.enabled = false;
			string path = PathConst.ResModelRoot + "avatar2d";
            childObject = GameObject.Instantiate(Resources.Load(path)) as GameObject;
            childObject.transform.parent = mBehavior.transform;
        }

        // Example: an own unit gives ObjectIcons/<icon>_flag and an AI unit _eflag; Succor is
        // checked first, so a Succor unit gets _yflag even if it is AI.
        string iconPath = "ObjectIcons/" + ArmyUtil.Get2DIconName(mBehavior.GetAttribute<ComAttribute>().tempID);

        if (mBehavior.GetAttribute<FightAttribute>().belongType == BelongType.Succor)
        {
            iconPath += "_yflag";
        }
        else if(mBehavior.GetAttribute<ComAttribute>().isAI == true)
        {
            iconPath += "_eflag";
        }
        else
        {
            iconPath += "_flag";
        }

        if (childObject != null)
            childObject.transform.renderer.material.mainTexture = Resources.Load(iconPath) as Texture;
       
        if (childObject != null)
            childObject.transform.position = new Vector3(mBehavior.transform.position.x, 0.3f, mBehavior.transform.position.z);

        if (!IBtInitializer.IsInvesigation())
        {
            army2DMounter = Army2DMounter.Create(mBehavior, new Vector3(0, 0, 0));
        }

        // Restores the selection effect and operation panel when the unit was already selected
        // before this adapter was built.
        if (mBehavior.IsSelected())
        {
            DoSelect(true);
            ArmyOperatePanel.ShowPanel(mBehavior, true);
        }
        if (mBehavior.GetAttribute<ComAttribute>().isAI)
        {
            // AI units are shown only in investigation or report, and their fog-of-war renderers
            // are rebuilt right after the visibility change.
            bool bVisible = IBtInitializer.IsInvesigation()||IBtInitializer.IsReport()? true : false;
            mBehavior.SetVisible(bVisible);
            mBehavior.transform.GetComponent<PlaneHexMap.PlaneFowRenderers>().Rebuild();
        }
    }

    public override bool ShowTargetAttackIdentifier(bool bShow)
    {
        if (base.ShowTargetAttackIdentifier(bShow))
        {
            // Re-anchors the marker onto the unit only while the unit is visible and the marker is
            // requested.
            if (mBehavior.IsVisible() && bShow && _transSel != null)
            {
                _transSel.transform.position = mBehavior.transform.position;
                _transSel.transform.parent = mBehavior.transform;
            }

            if (null != _transSel)
            {
                // The marker is hidden, not released, when the unit is invisible or bShow is
                // false.
                bool bActive = mBehavior.IsVisible() && bShow;
                SetTransActive(_transSel, bActive);
            }
            // Returns true whenever the base check passes, even if no marker exists.
            return true;
        }
        return false;
    }

    public override float GetWidth()
    {
        if (childObject != null)
        {
            // Width and height are the collider's x and z extents, matching the x-z plane the map
            // positions use; both are 0 without a model.
            return childObject.collider.bounds.size.x;
        }
        return 0;
    }

    public override float GetHeight()
    {
        if (childObject != null)
        {
            return childObject.collider.bounds.size.z;
        }
        return 0;
    }

	public override void UnLoadAdapter()
	{
		base.UnLoadAdapter();
	}

    public override void UpdatePosition()
    {
        base.UpdatePosition();
        if (childObject != null)
        {
            childObject.transform.position = mBehavior.transform.position;
        }
    }

    public override void SetVisible(bool isVisible)
    {
        base.SetVisible(isVisible);
        if (childObject != null)
        {
            // Passing true includes inactive children, so their renderers are switched as well.
            MeshRenderer[] renderers = childObject.transform.GetComponentsInChildren<MeshRenderer>(true);
            foreach (MeshRenderer renderer in renderers)
            {
                renderer.enabled = isVisible;
            }
        }
        if (army2DMounter != null)
        {
            army2DMounter.SetActive(isVisible);
        }
    }

    public override void DoDestroy(float delaytime, bool destroySub)
    {
        // The base destroy gets only the delay; destroySub decides here whether the child model
        // goes too.
        base.DoDestroy(delaytime);
        if (destroySub)
        {
            GameObject.Destroy(childObject, delaytime);
        }
        if (army2DMounter != null)
        {
            // The mounter goes after half the delay, for example 1.0 s gives 0.5 s.
            army2DMounter.Destroy(delaytime/2.0f);
        }
    }


    public override void DoSelect(bool selected)
    {
        base.DoSelect(selected);

        if (selected)
        {
            // Expects _transSel to be set already; it is moved onto the unit before the move range
            // is shown.
            _transSel.transform.parent = mBehavior.transform;
            _transSel.transform.position = mBehavior.transform.position;
            mBehavior.ShowMoveRange();
        }
    }

    public override ArmyMounder GetArmyMounter()
    {
        return army2DMounter;
    }
    
    public override void DoMerge(int iMergedCount, int addLifeValue)
    {
        base.DoMerge(iMergedCount, addLifeValue);
		ComAttribute comAttr = mBehavior.GetAttribute<ComAttribute>();
        // Copies limit, max and current life from ComAttribute into the mounter, then shows the
        // merge icon.
        army2DMounter.SetBloodValue(comAttr.limitLifeValue, comAttr.maxLifeValue);
        army2DMounter.SetCurLife(comAttr.lifeValue);
        army2DMounter.SetMergIconVisible(true);
    }

    public override void ShowSiegeAttackTip(bool bShow)
    {
        base.ShowSiegeAttackTip(bShow);
        army2DMounter.SetAssistSiegeAttackTip(bShow);
    }

    public override void ShowMySiegeAttackTip(bool bShow)
    {
        // Unlike ShowSiegeAttackTip, calls no base method first.
        army2DMounter.SetMySiegeAttackTip(bShow);
    }

    public override void ShowMergeTip(bool bShow)
    {
        army2DMounter.SetMergeTipActive (bShow);
    }
}
