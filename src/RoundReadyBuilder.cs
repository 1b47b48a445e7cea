/*
 * Prepares a new round: Set supplies a nuqi gain and a city damage fraction, and Build records
 * per-unit results for non-AI and AI units in a RoundReadyCommand. A live unit standing on an
 * opposing building gains nuqi, the building is destroyed and removed from the map, and the
 * opposing city loses a share of its life. Nuqi growth and skill runs happen only when
 * isMyOperation is true. Both dictionaries are filled before RoundRecoverDatas runs, and Clear
 * zeroes the two set values afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using PlaneHexMap;
public class RoundReadyBuilder : IBuildHandler, ICmdBuilder
{
	protected float _increasenuqi;
	protected float _cityhurtval;

	public void Set(float ival, float cval)
	{
		_increasenuqi = ival;
		_cityhurtval = cval;
	}

	public ICommand Build ()
	{
		RoundReadyCommand readyCmd = new RoundReadyCommand(_increasenuqi, _cityhurtval);

		//初始化回合阶段为准备阶段：清除所有单位的回合动作数值和攻击次数
		bool bMe = BattleController.Instance().isMyOperation;

		readyCmd.dictNoAIAtoms = UpdateRoundReadyStatus(bMe, false);
		readyCmd.dictAIAtoms = UpdateRoundReadyStatus(bMe, true);

		readyCmd.CaculateDependID();

		HubDataUtil.RoundRecoverDatas(true, true);

		OnBuildSuccess(readyCmd, CProducter.Attacker);

		Clear();

		return readyCmd;
	}

	public void Clear()
	{
		_increasenuqi = 0f;
		_cityhurtval = 0f;
	}

	Dictionary<int, RoundAtomic> UpdateRoundReadyStatus(bool bRunBuff, bool isAI)
	{
		// Every live unit gets an entry keyed by clientID, even when nothing happened to it; a
		// repeated clientID overwrites the earlier entry.
		Dictionary<int, RoundAtomic> dictAtoms = new Dictionary<int, RoundAtomic>();
		Dictionary<int, ArmyUnit> unitLst = HubDataUtil.Get_DictArmyUnits(isAI);
		Dictionary<int, ArmyUnit>.Enumerator itr = unitLst.GetEnumerator();

		while(itr.MoveNext())
		{
            if (!itr.Current.Value.IsDestroied())
            {
                RoundAtomic atomic = new RoundAtomic();
                int curPosIdx = itr.Current.Value.GetAttribute<ComAttribute>().curPosIdx;

                if (WorldBuildingUtil.HasBuilding(WorldUtil.GetHexNode(curPosIdx)))
                {
                    ArmyUnit bu = HubDataUtil.Get_BuildingUnit(curPosIdx, !itr.Current.Value.GetAttribute<ComAttribute>().isAI);
                    if (bu != null && bu.GetAttribute<ComAttribute>().isAI != isAI)
                    {
                        itr.Current.Value.UpdateNuqiVal(_increasenuqi);
                        // Subtracting the building's full current life brings it to zero.
                        bu.UpdateLifeValue(-bu.GetAttribute<ComAttribute>().lifeValue);

                        WorldBuildingUtil.RemoveBuilding(WorldUtil.GetHexNode(curPosIdx));

                        //only one CITY 
                        float decCityHP = 0f;
                        ArmyUnit cu = HubDataUtil.Get_CityArmyUnit();
                        if (cu != null && cu.GetAttribute<ComAttribute>().isAI != isAI)
                        {
                            // The loss is a fraction of current life; for example, 1000 life with
                            // a fraction of 0.1 removes 100 and records -100.
                            decCityHP = cu.GetAttribute<ComAttribute>().lifeValue * _cityhurtval;
                            cu.UpdateLifeValue(-decCityHP);
                        }

                        atomic.buildingID = bu.GetAttribute<ComAttribute>().clientID;
                        atomic.nuqiVal = _increasenuqi;
                        atomic.decCityHP = -Mathf.RoundToInt(decCityHP);
                    }
                }

                if(bRunBuff)
                {
                    FightAttribute fightCom = itr.Current.Value.GetAttribute<FightAttribute>();
                    // A unit without a FightAttribute gains 0 here.
                    atomic.nuqiVal2 = fightCom != null? fightCom.nuQiInceFactor : 0f;
                    itr.Current.Value.UpdateNuqiVal(atomic.nuqiVal2);

                    itr.Current.Value.nuQiSkill.Run();
                    atomic.lstBuff = itr.Current.Value.nuQiSkill.GetBuffs();
                }

                dictAtoms[itr.Current.Value.GetAttribute<ComAttribute>().clientID] = atomic;
            }
		}

		return dictAtoms;
	}
}
