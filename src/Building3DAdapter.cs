/*
 * Presents static buildings in the 3D view. DoAdapter asks the director to build the child object,
 * tags it with a camp marker and caches the real building transform and its starting scale.
 * DoSelect then spawns or releases a selection effect under the unit, and DoPinchScale uses the
 * cached transform to play a short bounce.
 */
using UnityEngine;

public class Building3DAdapter : BaseUnitAdapter
{
    public Building3DAdapter(BaseBehavior behavior) : base(behavior)
    {
    }

    public override BViewMode GetAdapterMode()
    {
        return BViewMode.View_3D;
    }

    public override void DoAdapter()
    {
        base.DoAdapter();

		// 子建筑sub-> 设置建筑的阵营标识
		GameObject building = mBehavior.director.SetChildObj(mBehavior);
        // Buildings always pass StaticFacility, so only the AI flag decides between ENEMY and
        // SELF.
        DoSetArmyCampIdentifier(building, mBehavior.GetAttribute<ComAttribute>().isAI, BelongType.StaticFacility);

		// 选取实体建筑
		_transBuilingSub = building.transform.FindChild(Construction.BuildingFactory.building_gameobject_name);
		// Recorded once here so every pinch starts from the original scale, not from a scale left
		// mid-tween.
		_transBuildingSubInitScale = _transBuilingSub.localScale;
    }

    public override void DoSelect(bool selected)
    {
        base.DoSelect(selected);
        if (selected)
        {
            Vector3 position = mBehavior.transform.position + new Vector3(0, 0.01f, 0);
            string effName = "xuanzhongjianzhu";

            // Visit mode keeps the single building effect; otherwise the red, green or blue effect
            // is picked by AI, succor or own side, in that order.
            if (!IBtInitializer.IsVisited())
            {
                effName = mBehavior.GetAttribute<ComAttribute>().isAI ? "xuanzhong3D_red" : (mBehavior.GetAttribute<FightAttribute>().isSuccorUnit ? "xuanzhong3D_green" : "xuanzhong3D_blue");
            }

            _transSel = BattleEffectManager.Instance().LoadEff(effName, position, 1f, mBehavior.transform).transform;
            SetTransActive(_transSel, true);
        }
        else
        {
            Despawn(ref _transSel);
        }
    }

    public override void DoPinchScale()
    {
        base.DoPinchScale();
		if(null==_transBuilingSub)
			return;

        TweenScale tw = _transBuilingSub.GetComponent<TweenScale>();
        if (tw == null)
        {
            tw = _transBuilingSub.gameObject.AddComponent<TweenScale>();
        }

        Vector3 moreScale = Vector3.zero;
        // Rewinding first lets a pinch that arrives during a running tween restart it from the
        // beginning.
        tw.ResetToBeginning();
        moreScale.Set(1.0f, 1.0f, 1.0f);
        
        tw.from = _transBuildingSubInitScale;
        // All three axes take the rest x scale plus 0.05; for example a rest x of 1.0 gives a
        // target of 1.05, and PingPongOnce goes there and back within the 0.15 s.
        moreScale.Set(_transBuildingSubInitScale.x + 0.05f, _transBuildingSubInitScale.x + 0.05f, _transBuildingSubInitScale.x + 0.05f);
        tw.to = moreScale;
        tw.duration = 0.15f;
        tw.style = UITweener.Style.PingPongOnce;
        tw.PlayForward();//  可以执行onFinished中的回调函数
    }
}
