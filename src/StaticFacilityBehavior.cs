/*
 * Shared behavior for static facilities. Init copies the unit's attributes, UpdateLife keeps life
 * within its limits, and Destroy removes the game object after a delay. If a facility's template
 * needs a base type, Init marks its hex node with BaseType and Destroy clears it with UnBaseType,
 * so the two calls stay paired. Selection drives the adapter highlight, a scale tween, splash
 * effects in visited or investigation modes, and a sound.
 */
using UnityEngine;
using System.Collections.Generic;
using PlaneHexMap;

/******************************************/
//
//      静态设施的基类 通用行为类 
// 擅于处理的行为: 初始化,死亡,选中()
//
/******************************************/

public class StaticFacilityBehavior : BaseBehavior
{

    protected bool _bSelected = false;

    #region 生命周期
    public override void Init(Dictionary<System.Type, ObjAttribute> dictAttr, Director2D director2D, Director3D director3D)
    {

        foreach (var kvp in dictAttr)
        {
            // Each attribute is stored as its Clone() result rather than the passed instance, and
            // it replaces any entry of the same type.
            this.dictAttributes[kvp.Key] = kvp.Value.Clone();
        }
        mDirector2D = director2D;
        mDirector3D = director3D;
        this.mDirector = BattleController.Instance().battleViewMode == BViewMode.View_3D ? 
                        (IDirector)this.mDirector3D : this.mDirector2D;

        ComAttribute comAttr = this.GetAttribute<ComAttribute>();

        if (!IBtInitializer.IsAmbormal() && Construction.BuildingFactory.NeedBaseType(comAttr.tempID) > 0)
        {
            HexNode node = WorldUtil.GetHexNode(comAttr.curPosIdx);
            node.BaseType();
        }
    }

    public override void UpdateLife(float val)
    {
        base.UpdateLife(val);
        // The change is rounded, added and clamped to 0..limitLifeValue. For example, life 95,
        // limit 100 and val 7.6 rounds to 8, which gives 103, stored as 100.
        int updateVal = Mathf.RoundToInt(val);
        ComAttribute comAttr = this.GetAttribute<ComAttribute>();
        int limitLife = comAttr.limitLifeValue;
        comAttr.lifeValue += updateVal;
        if (comAttr.lifeValue <= 0)
        {
            comAttr.lifeValue = 0;
        }
        else if (comAttr.lifeValue >= limitLife)
        {
            comAttr.lifeValue = limitLife;
        }
    }

    /// <summary>
    /// 摧毁的总的方法 死亡动作+销毁对象+通知其他类
    /// </summary>
    public override void Destroy(bool actionPlay, float delaytime, bool notifyEvt)
    {
        base.Destroy(actionPlay, delaytime, notifyEvt);
        ComAttribute comAttr = this.GetAttribute<ComAttribute>();
        //只有当该建筑才存在前置条件建筑时才需要
        if (!IBtInitializer.IsAmbormal() && Construction.BuildingFactory.NeedBaseType(comAttr.tempID) > 0)
        {
            HexNode node = WorldUtil.GetHexNode(comAttr.curPosIdx);
            node.UnBaseType();
        }
        // The arguments here do not match the three-parameter override, so this calls Unity's
        // Object.Destroy, which removes the GameObject after delaytime seconds.
        Destroy(gameObject, delaytime);
    }
    #endregion

    #region 交互
    public override void DoSelect(bool bSelected, bool bPlayMusic, bool forceSound = false)
    {
        base.DoSelect(bSelected, bPlayMusic, forceSound);
        // The adapter is told only when the selection actually changes, while the tween and sound
        // run on every call with bSelected true.
        if (_bSelected != bSelected)
        {
            mAdapter.DoSelect(bSelected);
        }
        _bSelected = bSelected;
        if (_bSelected)
        {
            this.DoTwnScale(0.3f, 1.2f);
            if (IBtInitializer.IsVisited() || IBtInitializer.IsInvesigation())
                this.Splash(true, 6.0f, 0.0f);
            //音效
            this.PlayPitchSound("choose_building", 0f);
        }
        else
        {
            if (IBtInitializer.IsVisited() || IBtInitializer.IsInvesigation())
                this.Splash(false, 50.0f, 0.0f);
            //音效
            this.StopPitchSound();
        }
    }

    #endregion
}
