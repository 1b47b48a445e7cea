/*
 * Static helpers that apply per-soldier visuals and read battle tuning values. The visual helpers
 * find SoldierModelUIControl components under a soldier object to set camp, outline or
 * knocked-down state. The timing and factor getters read one Battle_Deploy config row, keyed by
 * army type, and parse a cell as a float.
 */
using UnityEngine;

public class ArmyUnitBehaviorUtil
{
	//兵团软敏
	public static void SetArmyCampIdentifier(GameObject soldier,CampBelongType cType)
	{
		//敌我识别
		if(soldier != null){

			SoldierModelUIControl[] comps = soldier.GetComponentsInChildren<SoldierModelUIControl>();
			if(comps != null){
				for(int i=0; i<comps.Length; i++){
					
					// When exRoleTextureCamp is set, Mine and Enemy are swapped before being
					// applied, so an enemy soldier gets the Mine setting. Other camps pass through
					// unchanged.
					CampBelongType ttype = cType;
					
					if(IBtInitializer.exRoleTextureCamp)
					{
						//WU-800940 【必现】【战场】国采战斗士兵贴图是蓝色的
						if(cType == CampBelongType.Camp_Enemy)
						{
							ttype = CampBelongType.Camp_Mine;
						}
						else if(cType == CampBelongType.Camp_Mine )
						{
							ttype = CampBelongType.Camp_Enemy;
						}
					}
					comps[i].SetOppose(ttype);
				 }						
			}
		}
	}
	
	//选中时描边
	public static void DoSelect(GameObject soldier, bool bSelected)
	{
		if(soldier != null){
			// Only the first control found is outlined, whereas SetArmyCampIdentifier sets all of
			// them.
			SoldierModelUIControl soldierModelUIControl = soldier.GetComponentInChildren<SoldierModelUIControl>(); 
			soldierModelUIControl.Select(bSelected);
		}
	}
	
	//倒地效果
	public static void DoDeplete(GameObject soldier,CArmyType army_type, bool deplete, bool forward)
	{
		if(soldier != null){
			// The frozen height is the soldier's current y plus a per-army-type offset, and both
			// heights are handed to Deplete.
			float frozenHeight = soldier.transform.position.y + ZentafenUnitTemUtil.GetArmyForzenHeight(army_type);//冰冻模型高度
			float corporeal = soldier.transform.position.y;//实体模块
			SoldierModelUIControl soldierModelUIControl = soldier.GetComponentInChildren<SoldierModelUIControl>(); 
			soldierModelUIControl.Deplete(deplete,corporeal,frozenHeight,forward);
		}
	}
	
	//色值1
	private static Color GetCampColor(CampBelongType cType)
	{
		// Mine and Succor each get their own colour, and any other camp falls through to red.
		if(cType == CampBelongType.Camp_Mine){
			return new Color(15f/255f,85f/255f,200f/255f);
		}

		if(cType == CampBelongType.Camp_Succor){
			return new Color(35f/255f,125f/255f,15f/255f);
		}
		
		return new Color(180f/255f,0f,0f);
	}
	
	//色值2
	private static float GetCampIntensity(CampBelongType cType)
	{
		if(cType == CampBelongType.Camp_Mine){
			return 3f;
		}
		
		if(cType == CampBelongType.Camp_Succor){
			return 3f;
		}
		
		return 2f;
	}
	
	//触发时间 - 一击屠杀
	public static float GetSkillShotTriggerTime(CArmyType army_type)
	{
		int iarmy_type = (int)army_type;
		// Rows are keyed by the numeric army type as a string. float.Parse throws if the cell is
		// not a number; the getters below work the same way with other columns.
		float fTime = float.Parse(GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][iarmy_type.ToString()][Battle_Deploy.killshot_triggertime]);
		return fTime;
	}
	
	//触发时间 - 减速
	public static float GetSlowdownTriggertime(CArmyType army_type)
	{
		int iarmy_type = (int)army_type;
		float fTime = float.Parse(GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][iarmy_type.ToString()][Battle_Deploy.slown_triggertime]);
		return fTime;
	}

	//触发时间 - 减速
	public static float GetStrikeSlowdownTriggertime(CArmyType army_type)
	{
		int iarmy_type = (int)army_type;
		float fTime = float.Parse(GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][iarmy_type.ToString()][Battle_Deploy.strike_slow_triggertime]);
		return fTime;
	}
	
	//减速因子
	public static float GetSlowdownFactor(CArmyType army_type)
	{
		int iarmy_type = (int)army_type;
		float fTime = float.Parse(GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][iarmy_type.ToString()][Battle_Deploy.slow_factor]);
		return fTime;
	}
}
