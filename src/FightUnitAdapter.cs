/*
 * Base for combat-unit adapters that tracks pooled effect transforms for anger, defence positions
 * and buffs. It applies visibility, selection and destruction to them alongside the base adapter
 * state. UpdateBuff feeds the mounter first and then the overridable UpdateBuffs.
 */
using System.Collections.Generic;
using UnityEngine;

public class FightUnitAdapter : BaseUnitAdapter
{
	// 愤怒特效
	protected 	Transform 	_transAnger;

	// 屯兵防御适配
	protected 	Transform 	_transDefAddi;
	
	// buff效果
	protected 	Dictionary<NuQiBuffType,Transform> _dictTransBuff = new Dictionary<NuQiBuffType, Transform>();

	protected FightUnitAdapter(BaseBehavior behavior) : base(behavior)
	{
		
	}
	
	// 更新BUFF
	public void  UpdateBuff(List<AtomicBuff> lstBuffs)
	{
		if(GetArmyMounter()!=null){
			GetArmyMounter().UpdateBuff(lstBuffs);
		}
		UpdateBuffs(lstBuffs);
	}
	
	public virtual void UpdateBuffs(List<AtomicBuff> lstBuffs){}
	
	public override void SetVisible(bool isVisible)
	{
		base.SetVisible(isVisible);
		SetTransActive(_transDefAddi,isVisible);
		SetTransActive(_transSel,isVisible);
		SetTransActive(_transAnger,isVisible);
		var enumertor = _dictTransBuff.GetEnumerator();
		while(enumertor.MoveNext()){
			SetTransActive(enumertor.Current.Value,isVisible);
		}
	}
	
	public override void HideDefendAdditionalEff()
	{
		base.HideDefendAdditionalEff();
		if (_transDefAddi!=null)
		{
			Scene.GetPool().Despawn(this._transDefAddi.transform, Scene.GetPool().transform);
			this._transDefAddi = null;
		}
	}

	/// <summary>
	/// 选中
	/// </summary>
	public override void DoSelect(bool selected)
	{
		base.DoSelect(selected);
		// Selecting turns blink on and raises the life bar to full alpha; deselecting clears blink
		// and dims the bar to 0.25.
		int i = (selected) ? 1 : 0;
		BlinkModle(i);			
		
		if(GetArmyMounter() != null){
			float alpha = selected ? 1f : 0.25f;
			GetArmyMounter().DoSetLifebarAlpha(alpha);
		}
		
	}

	public override void DoDestroy(float delaytime = 0f, bool bDestroySub = true)
	{
		base.DoDestroy(delaytime, bDestroySub);
		Despawn(ref _transSel,delaytime);
		Despawn(ref _transDefAddi,delaytime);
		Despawn(ref _transAnger,delaytime);
		// Each buff effect is despawned through a local copy and the map is then cleared, so a
		// later UpdateBuffs loads fresh effects.
		var enumertor = _dictTransBuff.GetEnumerator();
		while(enumertor.MoveNext()){
			Transform trans = enumertor.Current.Value;
			Despawn(ref trans,delaytime);
		}
		_dictTransBuff.Clear();
	}
	
	//特殊兵种(建筑单元不接收愤怒值)
	public override bool UpdateNuqiBar()
	{
		// Facility units get false, which subclasses use to skip their bar updates.
		if(!mBehavior.GetAttribute<FightAttribute>().isFacityUnit){
			return true;
		}
		return false;
	}
}
