/*
 * Chooses and hosts the view-specific presentation layer for a battle unit. Create reads the
 * unit's object ID and the battle's view mode and returns a 2D or 3D building or fight-unit
 * adapter, or null for any other mode. The base class holds the behavior it decorates, plus
 * selection and sub-building transforms that subclasses fill in. It gives every hook an empty or
 * neutral default, so callers can invoke any of them without checking the concrete type. Real base
 * logic is limited to position snapping, the UpdateNuqiBar refresh on merge and the investigation
 * check on the target marker, while the protected helpers set camp markers, toggle transforms
 * without failing on null and release pooled objects.
 */
using UnityEngine;

public class BaseUnitAdapter
{
    protected BaseBehavior mBehavior;
    protected Transform _transSel = null;
	protected Transform _transBuilingSub = null;   // 子建筑
	/// <summary>
	/// Starts at -1 and nothing here changes it, so GetInitChildPerformCount returns -1 unless a
	/// subclass assigns it.
	/// </summary>
	protected int _initChildPerformCount = -1;
	/// <summary>
	/// The sub-building's scale when it was first found, kept as the rest scale for pinch tweens.
	/// </summary>
	protected Vector3 _transBuildingSubInitScale = Vector3.zero;
    
    public static BaseUnitAdapter Create(BaseBehavior behavior)
    {
        BaseUnitAdapter behaviorAdapter = null;
        int objectID = behavior.GetAttribute<ComAttribute>().objID;
        // A unit counts as a static building only if its ID maps to BUILDING and it has no fight
        // attributes; in 2D a building that can fight gets a fight-unit adapter.
        bool isStaticBuilding = ObjectUtil.ObejctId2Type(objectID) == editor_object_type.BUILDING && !ZentafenUnitTemUtil.IsHasFightAttributeArmyUnit(objectID);

        switch (BattleController.Instance().battleViewMode)
        {
            case BViewMode.View_2D:
                if(isStaticBuilding)
                    behaviorAdapter = new Building2DAdapter(behavior);
                else 
                    behaviorAdapter = new FightUnit2DAdapter(behavior);
                break;
            case BViewMode.View_3D:
		            // In 3D, visit mode sends every BUILDING-type object to the building adapter,
		            // even one with fight attributes.
		            if(isStaticBuilding || (IBtInitializer.IsVisited() && ObjectUtil.ObejctId2Type(objectID) == editor_object_type.BUILDING))
		                behaviorAdapter = new Building3DAdapter(behavior); 
		            else
		                behaviorAdapter = new FightUnit3DAdapter(behavior);
                    break;
            default:
                break;
        }
        // Stays null for any view mode other than 2D or 3D, so callers must handle a null adapter.
        return behaviorAdapter;
    }

    protected BaseUnitAdapter(BaseBehavior behavior)
    {
        mBehavior = behavior;
    }

    public virtual BViewMode GetAdapterMode()
    {
        return BViewMode.View_3D;
    }

	public virtual int GetInitChildPerformCount()
	{
		return _initChildPerformCount;
	}

    public virtual float GetHeight()
    {
        return 0;
    }

    public virtual float GetWidth()
    {
        return 0;
    }

    public virtual ArmyMounder GetArmyMounter()
    {
        return null;
    }

    public virtual void DoAdapter()
    {
    }

    public virtual void DoAttachParent(bool attach)
    {
    }

    public virtual void SetVisible(bool isVisible)
    {
    }

    public virtual void BlinkModle(int iOpen)
    {
        
    }

    public virtual void DoMerge(int iMergedCount, int addLifeValue)
    {
        // The base merge only refreshes this bar; overrides call base first and then update their
        // own widgets.
        UpdateNuqiBar();
    }

    public virtual void ShowSiegeAttackTip(bool bShow)
    {
    }

    public virtual void ShowMySiegeAttackTip(bool bShow)
    {
    }

    public virtual void ShowDefendAdditionalEff(int terrainID)
    {

    }
    public virtual void HideDefendAdditionalEff()
    {

    }


    public virtual void UpdateLifeBar(float val, bool flush)
    {
    }

    public virtual bool UpdateNuqiBar()
    {
        return false;
    }
    public virtual void LoadNuqiStatus()
    { 
    }

    public virtual void ReAdapterSoldiers(bool bDeployRelloc = false)
    {
    }

    public virtual void UpdatePosition()
    {
        // Keeps the current height and moves only x and z: the hex node's 2D world position
        // supplies x from its x and z from its y.
        PlaneHexMap.HexNode hexNode = WorldUtil.GetHexNode(this.mBehavior.GetAttribute<ComAttribute>().curPosIdx);
        Vector3 position = new Vector3(hexNode.GetWorldPos().x, this.mBehavior.transform.position.y, hexNode.GetWorldPos().y);
        this.mBehavior.transform.position = position;
    }

    public virtual void DoPinchScale()
    {
    }

    public virtual void UnLoadAdapter()
    {
    }

    public virtual void DoSelect(bool selected)
    {
    }

    public virtual bool ShowTargetAttackIdentifier(bool bShow)
    {
        // No target marker is shown during investigation; overrides use the false result to skip
        // their own marker handling.
        if(IBtInitializer.IsInvesigation())
        {
            return false;
        }

        return true;
    }

    public virtual void ShowMergeTip(bool bShow)
    {
    }

    public virtual void DoDestroy(float delaytime = 0, bool bDestroySub = true)
    {
    }

    // 阵营标识
    protected void DoSetArmyCampIdentifier(GameObject obj, bool isAI, BelongType bType)
    {
        // AI units are always ENEMY; otherwise Succor maps to FRIEND and every other belong type
        // maps to SELF.
        CampBelongType camp = (isAI? CampBelongType.ENEMY : bType == BelongType.Succor ? CampBelongType.FRIEND : CampBelongType.SELF);
        ArmyUnitBehaviorUtil.SetArmyCampIdentifier(obj, camp);
    }

    protected void SetTransActive(Transform trans, bool active)
    {
        if(null != trans)
        {
		    trans.gameObject.SetActive(active);
        }
    }

    protected void Despawn(ref Transform trans, float delaytime = 0)
    {
        if (trans != null)
        {
            Scene.GetPool().Despawn(trans.transform, delaytime, Scene.GetPool().transform);
            // Clearing the caller's field through ref keeps a second call from despawning the same
            // pooled object, and lets the next select load a fresh one.
            trans = null;
        }
    }
}
