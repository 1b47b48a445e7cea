/*
 * Gives a 3D unit its soldiers, overhead mounter and pooled effects. DoAdapter builds these in
 * order: a building child or a soldier formation sized from current life, then the mounter
 * (skipped in investigation and visited modes), selection and visibility, then the outline. Merges
 * and reallocation rebuild the whole formation through AllocSoldiers. Visibility, selection, blink
 * and positioning walk the director's soldier lists. Effects come from BattleEffectManager, are
 * parented to the unit and go back to the pool through Despawn.
 */
using System.Collections.Generic;
using UnityEngine;
using PlaneHexMap;

//3D行为模型的适配器
public class FightUnit3DAdapter:FightUnitAdapter
{
	/// <summary>
	/// Created only outside investigation and visited modes; otherwise it stays null, which the
	/// methods below check before use.
	/// </summary>
	protected Army3DMounter army3DMounter;
	
	public FightUnit3DAdapter(BaseBehavior behavior) : base(behavior)
	{
		
	}
	//3D模式下挂架操作接口
	public override ArmyMounder GetArmyMounter()
	{
		return army3DMounter;
	}
	
	//获取当前的模型模式
	public override BViewMode GetAdapterMode()
	{
		return BViewMode.View_3D;
	}
	
	//获取高度
	public override float GetHeight()
	{
		return ZentafenUnitTemUtil.GetArmyHeight(mBehavior.GetAttribute<FightAttribute>().armyType);
	}
	//获取宽度
	public override float GetWidth()
	{
		return ZentafenUnitTemUtil.GetArmyRadiusWidth(mBehavior.GetAttribute<FightAttribute>().armyType);
	}
	/// <summary>
	/// 每个行为类型使用的适配器绑定对应的API
	/// </summary>
	public override void DoAdapter()
	{
		// Soldiers are allocated before selection and visibility, which both walk the soldier
		// list, and the mounter exists before visibility toggles it.
		base.DoAdapter();
		DoInitAdapterAvatarLoader();
		DoInitAdapterArmyMounter();
		DoInitAdapterSelect();
		DoInitAdapterVisible();
		//显示描边
		mBehavior.ShowOutline();
	}
	
	public override void UnLoadAdapter()
	{
		// Unloading destroys at once, soldiers included.
		DoDestroy(0f,true);
	}
	
	public override void SetVisible(bool isVisible)
	{
		base.SetVisible(isVisible);

		// Besides the base effects, this toggles the building child, every renderer and projector
		// under each soldier (inactive children too, through the true argument), and the mounter.
		var childobj = mBehavior.director.GetChildObj();
		if (childobj != null) 
			childobj.SetActive(isVisible);
        //因bug 15842 之前的批量组兵会在极端情况如反复关闭界面，造成组兵临时被不明原因干扰，而显示异常，所以调整此区域 
        List<Soldier> soldiers = mBehavior.director3D.lstAllSoldiers;
        for (int i = 0; i < soldiers.Count; i++)
		{
			int j=0;
			
			Soldier soldier = soldiers[i];
			if(soldier == null)
			    continue;

			var smrs = soldier.trans.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
			for(j=0; j<smrs.Length; j++)
				smrs[j].enabled = isVisible;

			var mrs = soldier.trans.gameObject.GetComponentsInChildren<MeshRenderer>(true);
			for(j=0; j<mrs.Length; j++)
				mrs[j].enabled = isVisible;

			var projectors = soldier.trans.gameObject.GetComponentsInChildren<Projector>(true);
			for(j=0; j<projectors.Length; j++)
				projectors[j].enabled = isVisible;
		}
		
		if(army3DMounter != null)
			army3DMounter.SetActive(isVisible);
	}

	public override void UpdateLifeBar(float val,bool flush)
	{
		base.UpdateLifeBar(val,flush);

		if(army3DMounter==null)
			return ;

		// flush snaps the bar to the stored life and clears pending hurt numbers; otherwise val
		// goes to SetCurSlowlife.
		int fval = mBehavior.GetAttribute<ComAttribute>().lifeValue;
		if(flush){
			army3DMounter.SetCurLife(fval);
	
			var uc = mBehavior.gameObject.GetComponent<UnitController>();
			if(uc != null)
				uc.ClearHurtValues();
		}
		else{
			army3DMounter.SetCurSlowlife(val);
		}
	}

	public override bool UpdateNuqiBar()
	{
		// The base returns false for facility units, so their bar and anger effect are never
		// touched here. True is returned even when there is no mounter.
		if(base.UpdateNuqiBar()){
			if(army3DMounter!=null){
				army3DMounter.SetAngerVal(mBehavior.GetAttribute<FightAttribute>().nuqiVal);
				LoadNuqiStatus();
			}
			return true;
		}
		return false;
	}
	
	public override void LoadNuqiStatus()
	{
		//显示愤怒
		base.LoadNuqiStatus ();
		// Nothing changes while the unit is hidden. When visible, the anger effect is loaded once
		// at full nuqi on a living unit and despawned otherwise.
		if(mBehavior.IsVisible()){
			if((mBehavior.GetAttribute<FightAttribute>().nuqiVal>=1f) && (!mBehavior.IsDestroied())){
				if(_transAnger==null){
					string nameeff = BattleUtil.GetAngerEffSkill(mBehavior.GetAttribute<FightAttribute>().armyType);
					// Parented to the unit so the effect follows it.
					_transAnger = BattleEffectManager.Instance().LoadEff(nameeff,mBehavior.transform.position,1).transform;
					_transAnger.transform.parent = mBehavior.transform;
				}
			}
			else{
				Despawn(ref _transAnger);
			}
		}
	}

	public override void UpdateBuffs (List<AtomicBuff> lstBuffs)
	{
		// Each buff id maps through the Buff config to an effect type, and the army type picks the
		// effect name; types without an effect are skipped. A new type loads and caches its effect
		// once, even if listed twice. A cached effect shows only if its type is in this call and
		// the unit is visible, so effects of ended buffs are hidden but kept.
		bool hastriggerBuff = false;
		List<NuQiBuffType> lstTriggerBuffs = new List<NuQiBuffType>();
		
		// A null or empty list hides every cached effect.
		if(lstBuffs==null || lstBuffs.Count==0){
			hastriggerBuff = false;
		}
		else{
			hastriggerBuff = true;
			FightAttribute attr = mBehavior.GetAttribute<FightAttribute>();
			for(int i=0;i<lstBuffs.Count;i++){
				NuQiBuffType curbufftype =  (NuQiBuffType)int.Parse(GameConfig.GeneralConfig[ConfigTableName.Buff][lstBuffs[i].id.ToString()][Buff_Conf.eff_type]);
				string eff = BattleUtil.GetBuff(attr.armyType,(int)curbufftype);
				if(string.IsNullOrEmpty(eff))
					continue;

				lstTriggerBuffs.Add(curbufftype);
				if(!_dictTransBuff.ContainsKey(curbufftype)){
					Transform trans = BattleEffectManager.Instance().LoadEff(eff,mBehavior.transform.position).transform;
					trans.parent = mBehavior.transform;
					_dictTransBuff.Add(curbufftype,trans);
				}
			}
		}
		
		//更新buff列表
		var enumer = _dictTransBuff.GetEnumerator();
		while(enumer.MoveNext()){
			var current = enumer.Current;

			bool active = false;
			if(lstTriggerBuffs.Contains(current.Key))
				active = mBehavior.IsVisible();
			SetTransActive(current.Value,active && hastriggerBuff);
		}
	}

	public override void ShowDefendAdditionalEff(int terrainID)
	{
		//显示防御阵地效果
		base.ShowDefendAdditionalEff (terrainID);
		// A new effect loads when none exists or the terrain names a different one. An empty name
		// for the terrain hides the current effect, and a matching existing effect is left as it
		// is.
		string beff = BattleDeployTrapUtil.GetEff3D(terrainID);

        if (_transDefAddi == null || (beff.Length>0 && _transDefAddi.name != beff)) 
		{
            if (beff.Length > 0 && mBehavior.adapter.GetArmyMounter() != null)
            {
                // The old effect goes back to the pool before its replacement loads.
                HideDefendAdditionalEff();
				Vector3 offset = BattleDeployTrapUtil.Get3DOffset(terrainID);
                // Positioned from the mounter, so no effect is shown while the mounter does not
                // exist.
                Vector3 pos = ((Component)mBehavior.adapter.GetArmyMounter()).transform.position + offset; 
				_transDefAddi = BattleEffectManager.Instance().LoadEff(beff,pos,1,mBehavior.transform).transform;
                SetTransActive(_transDefAddi, mBehavior.IsVisible());

				// The entry sound plays only when the unit can be seen.
				if (mBehavior.IsVisible()) 
				{
					string defsoundname = BattleDeployTrapUtil.GetInSound(terrainID);
					AudioManager.Play(defsoundname);
				}
            }
        }
		else if (beff.Length == 0)
			HideDefendAdditionalEff();
	}
	
	public override void UpdatePosition()
	{
		//根据单位位置翻新兵位置
		base.UpdatePosition();
		// Only live soldiers move, each keeping its stored offset from the unit centre.
		List<Soldier> soldiers = mBehavior.director3D.lstLiveSoldiers;
		for(int i = 0; i<soldiers.Count; i++){
			Soldier soldier = soldiers[i];
			Vector3 pos = mBehavior.transform.position + soldier.offset;
			soldier.trans.position = pos;
		}
	}
	
	/// <summary>
	/// 更新血条和血量
	/// </summary>
	public override void DoMerge(int iMergedCount,int addLifeValue)
	{
		base.DoMerge(iMergedCount,addLifeValue);
		ComAttribute com = mBehavior.GetAttribute<ComAttribute>();
		// The soldier count is rebuilt from current life. The mounter's bar is then rescaled from
		// limit to merged max and shows the merge icon.
		int num = HPCountMatcher.MatchMemberCount(mBehavior,com.lifeValue);
		// Passing bRellocDeploy true lets player soldiers with no action left start knocked down.
		AllocSoldiers(num,Quaternion.identity,true,false,true);
		if(army3DMounter){
			army3DMounter.SetBloodValue(com.limitLifeValue,com.maxLifeValue);
			army3DMounter.SetCurLife(com.lifeValue);
			army3DMounter.SetMergIconVisible(true);
		}
	}

	/// <summary>
	/// 选中
	/// </summary>
	public override void DoSelect(bool selected)
	{
		base.DoSelect(selected);
		if(selected)
		{
			Vector3 pos = mBehavior.transform.position + new Vector3(0f, 0.01f, 0f);
			string effname = (mBehavior.GetAttribute<ComAttribute>().isAI)? "xuanzhong3D_red": 
							 (mBehavior.GetAttribute<FightAttribute>().isSuccorUnit) ? "xuanzhong3D_green" : "xuanzhong3D_blue";
			// Deselecting despawns this ring; its colour is red for AI, green for succor units and
			// blue otherwise.
			_transSel = BattleEffectManager.Instance().LoadEff(effname,pos,1,mBehavior.transform).transform;
			SetTransActive(_transSel,true);
		}
		else
			Despawn(ref _transSel);
		
		List<Soldier> soldiers = mBehavior.director3D.lstLiveSoldiers;
		for(int i=0; i<soldiers.Count; i++){
			Soldier soldier = soldiers[i];
			ArmyUnitBehaviorUtil.DoSelect(soldier.trans.gameObject,selected);
		}
	}
	
	/// <summary>
	/// 受击闪烁 iOpen = 0/1
	/// </summary>
	public override void BlinkModle(int iOpen)
	{
		// iOpen goes straight into the _OpenBlink shader int on each skinned mesh of live
		// soldiers. Reading .material gives each renderer its own material instance.
		base.BlinkModle(iOpen);
		if(mBehavior != null){
			List<Soldier> soldiers = mBehavior.director3D.lstLiveSoldiers;
			for(int i=0; i<soldiers.Count; i++){
				Soldier soldier = soldiers[i];
				SkinnedMeshRenderer[] smrs = soldier.trans.GetComponentsInChildren<SkinnedMeshRenderer>();
				for(int j=0; j<smrs.Length; j++)
					smrs[j].material.SetInt("_OpenBlink",iOpen);
			}
		}
	}
	
	/// <summary>
	/// 攻击目标选中显示隔离
	/// </summary>
	public override bool ShowTargetAttackIdentifier(bool bShow)
	{
		// The base decides whether the tip applies; the mounter's attackable, mobilise and
		// restrain icons follow only then.
		if(base.ShowTargetAttackIdentifier(bShow)){
			if(army3DMounter){
				army3DMounter.SetAttackableTip(bShow);
				
				ShowSingSig(bShow);
				ShowRestrainRelation(bShow);
			}
			return true;
		}
		return false;
	}
	
	//动员图标
	private void ShowSingSig(bool bShow)
	{
		// The mobilise icon shows only when the current army unit is a scout and IsAroundSingle
		// holds for this unit.
		bool bLocalSignSigErect = false;
		ArmyUnit curArmyUnit = HubDataUtil.Get_CurArmyUnit();
		if(curArmyUnit!=null&&bShow&&
		   curArmyUnit.GetAttribute<FightAttribute>().isScoutUnit)
		{
			ArmyUnit curSelArmyUnit = HubDataUtil.Get_ArmyUnit(mBehavior.GetAttribute<ComAttribute>().clientID);//当前被选中的部队
			bLocalSignSigErect = StrategyHelper.IsAroundSingle(curSelArmyUnit);//必要条件：动员范围内！
		}
		
		army3DMounter.SetSingSigTip(bLocalSignSigErect);
	}
	//克制图标
	private void ShowRestrainRelation(bool bShow)
	{
		// The restrain icon compares the current army unit's FightAttribute against this unit's
		// through StrategyHelper.IsRestrain.
		bool bShowRestrain = false;
		ArmyUnit curArmyUnit = HubDataUtil.Get_CurArmyUnit();
		if(curArmyUnit!=null&&bShow)
		{
			FightAttribute ownerFighAttri = curArmyUnit.behavior.GetAttribute<FightAttribute>();
			FightAttribute enemyFighAttri = mBehavior.GetAttribute<FightAttribute>();
			bShowRestrain = StrategyHelper.IsRestrain(ownerFighAttri,enemyFighAttri);
		}
		army3DMounter.SetRestrainRelationTip(bShowRestrain);
	}

	/// <summary>
	/// 重新分配计算单元的兵
	/// </summary>
	public override void ReAdapterSoldiers(bool bDeployRelloc)
	{
		bool fRetainRotFlag = false;
		Quaternion quaterRotationValue = Quaternion.identity;
		// The loop keeps the rotation of the last soldier not marked for death. If all are marked,
		// the new soldiers take the default facing.
		for(int i=0; i<mBehavior.director3D.lstAllSoldiers.Count; i++){
			Soldier soldier = mBehavior.director3D.lstAllSoldiers[i];
			if(!soldier.bReadyforDeath){
				quaterRotationValue = soldier.trans.localRotation;
				fRetainRotFlag = true;
			}
		}

		ComAttribute com = mBehavior.GetAttribute<ComAttribute>();
		int num = HPCountMatcher.MatchMemberCount(mBehavior,com.lifeValue);
		// bRellocDeploy is false here, so reallocated soldiers always start idle.
		AllocSoldiers(num,quaterRotationValue,true,fRetainRotFlag,false);
	}

	// 显示攻击支援点效果
	public override void ShowSiegeAttackTip(bool bShow)
	{
		base.ShowMySiegeAttackTip(bShow);
		if(army3DMounter != null){
			army3DMounter.SetAssistSiegeAttackTip(bShow);
		}
	}

	// 显示可攻击支援点效果
	public override void ShowMySiegeAttackTip(bool bShow)
	{
		if(army3DMounter != null){
			army3DMounter.SetMySiegeAttackTip(bShow);
		}
	}

	public override void ShowMergeTip(bool bShow)
	{
		if(army3DMounter != null){
			army3DMounter.SetMergeTipActive(bShow);
		}
	}

	/// <summary>
	/// 分配士兵
	/// </summary>
	private void AllocSoldiers(int iCount, Quaternion q,bool bRelloc = false,bool bset = false,bool bRellocDeploy = false)
	{
		// Existing soldiers are destroyed first, so each call rebuilds the whole formation from
		// iCount lineup positions around the unit centre at y 0.
		mBehavior.director.Destroy(false);
		ComAttribute comAttr = mBehavior.GetAttribute<ComAttribute>();
		FightAttribute fightAttr = mBehavior.GetAttribute<FightAttribute>();
		ArmyUnit aUnit = HubDataUtil.Get_ArmyUnit(comAttr.clientID);
		Vector3 center = new Vector3(mBehavior.transform.position.x,0f,mBehavior.transform.position.z);
		List<Vector3> positions = MathCaUtil.getLineupPositions(center,iCount);
				
		// Facing depends on camera yaw. At 179 or more, AI uses -270 and the player 0; below that,
		// AI uses -90 and the player 180. PvP forces the player to -30.
		float angle = -90f;
		float angleforTemAI = -30f;
		if(PlaneHexMap.WorldBattle.GetInstance().cameraEuler.y>=179.0f){
			angle = -270f;
			angleforTemAI = 0f;
		}
		else{
			angleforTemAI = 180f;
		}
		if(PlaneHexMap.WorldBattle.GetInstance().IsBattlePvp())
			angleforTemAI = -30f;

		Vector3 cityArmyPos = (HubDataUtil.Get_CityArmyUnit()==null) ? Vector3.zero : HubDataUtil.Get_CityArmyUnit().behavior.transform.position;
		// A kept rotation wins, then the AI angle. Succor units use FromToRotation between the
		// city unit's position (zero if there is none) and this unit's, and every other unit uses
		// the player angle.
		Quaternion q2 = bset ? q : (mBehavior.GetAttribute<ComAttribute>().isAI) ? Quaternion.AngleAxis(angle,Vector3.up) : 
			(mBehavior.GetAttribute<FightAttribute>().isSuccorUnit) ? Quaternion.FromToRotation(cityArmyPos,mBehavior.transform.position) : Quaternion.AngleAxis(angleforTemAI,Vector3.up);
		for(int i=0; i<iCount; i++)
		{
			Vector3 pos = positions[i];
			Vector3 offset = pos - center;
			//生成兵
			Soldier solider = Soldier.Create(comAttr.clientID * 10000 + i,comAttr.tempID,q2,pos,offset,aUnit);
		    // Succor soldiers then turn to look at the city unit's position, overriding q2.
		    if(mBehavior.GetAttribute<FightAttribute>().isSuccorUnit){
				solider.trans.LookAt(cityArmyPos);
			}
			mBehavior.director3D.AddSoldier(solider);
			//设置兵状态
			if (bRelloc && bRellocDeploy && (!comAttr.isAI) && (fightAttr.curActionVal <= 0f))
			{
				solider.DoDefenceState(0);
				ArmyUnitBehaviorUtil.DoDeplete(solider.trans.gameObject,fightAttr.armyType,true,true);
			}
			else{
				solider.DoIdleState();
			}
			//阵营区分
			DoSetArmyCampIdentifier(solider.trans.gameObject,comAttr.isAI,fightAttr.belongType);
		}
	}

	//resetsoldierParent
	public override void DoAttachParent(bool attach)
	{
	    List<Soldier> soldiers = mBehavior.director3D.lstLiveSoldiers;
		for(int i=0; i<soldiers.Count; i++){
			Soldier soldier = soldiers[i];
			// Detaching moves soldiers under the battle root so they stop following the unit
			// transform.
			soldier.trans.parent = attach? mBehavior.transform : BattleManager.GetTransform();
		}
	}
	
	/// <summary>
	/// 销毁
	/// </summary>
	public override void DoDestroy(float delaytime = 0f, bool destroySub = true)
	{
		// The base always receives true. destroySub here only controls the director's soldiers,
		// and the mounter is destroyed after half the delay.
		base.DoDestroy(delaytime, true);
		if(destroySub)
			mBehavior.director.Destroy(false, delaytime);
		if(army3DMounter!=null)
			army3DMounter.Destroy(delaytime * 0.5f);
	}
	
	//初始化-选中
	private void DoInitAdapterSelect()
	{
		// Skipped in investigation mode; a selected unit also opens its operate panel.
		if(!IBtInitializer.IsInvesigation() && mBehavior.IsSelected()){
			DoSelect(true);
			
			ArmyOperatePanel.ShowPanel(mBehavior, true);
		}
	}
	
	//初始化内容-可视
	private void DoInitAdapterVisible()
	{
		// Only AI units adjust visibility. Investigation and report modes show them first. With
		// fog renderers, initVisible decides, and standing on a building hex hides the unit and
		// disables the fog component.
		if(mBehavior.GetAttribute<ComAttribute>().isAI)
		{
			if(IBtInitializer.IsInvesigation() || IBtInitializer.IsReport())
				mBehavior.SetVisible(true);
			
			PlaneFowRenderers curTactics = mBehavior.transform.GetComponent<PlaneFowRenderers>();
			if(curTactics!=null)
			{
				curTactics.Rebuild();
				bool bVisible = mBehavior.GetAttribute<ComAttribute>().initVisible;
				HexNode curHexNode = WorldUtil.GetHexNode(mBehavior.GetAttribute<ComAttribute>().curPosIdx);
				if(WorldBuildingUtil.HasBuilding(curHexNode)) 
				{
					bVisible = false;
					curTactics.enabled = false;
				}
				//显示
				mBehavior.SetVisible(bVisible);
			}
		}
	}
	
	//初始化内容-Army3D兵块
	private void DoInitAdapterArmyMounter()
	{
		if(!IBtInitializer.IsInvesigation() && !IBtInitializer.IsVisited())
		{
			// The mounter sits 0.18 above the army-type height, and a unit that is already merged
			// shows its merge icon straight away.
			army3DMounter = Army3DMounter.Create(mBehavior,new Vector3(0f,GetHeight() + 0.18f,0f));
			if(mBehavior.GetAttribute<FightAttribute>().lstMergeDatas.Count>0 && army3DMounter != null){
				army3DMounter.SetMergIconVisible(true);
			}

			LoadNuqiStatus ();
		}
	}

	//初始化内容-AvatarLoader
	private void DoInitAdapterAvatarLoader()
	{
		ComAttribute com = mBehavior.GetAttribute<ComAttribute>();
		// Building objects get a single child model instead of soldiers.
		if(ObjectUtil.ObejctId2Type(com.objID) == editor_object_type.BUILDING){
			GameObject obj = mBehavior.director.SetChildObj(mBehavior);
			DoSetArmyCampIdentifier(obj,com.isAI,mBehavior.GetAttribute<FightAttribute>().belongType);
		}
		else{
			// In visited mode the count is not recomputed, so _initChildPerformCount keeps the
			// value it already holds.
			if(!IBtInitializer.IsVisited()){
				_initChildPerformCount = HPCountMatcher.MatchMemberCount(mBehavior,com.lifeValue);
			}
			AllocSoldiers(_initChildPerformCount,Quaternion.identity);
		}
	}

}
