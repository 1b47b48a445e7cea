/*
 * Director3D keeps one unit's soldiers in a list and offers filtered views of it. IDirector owns a
 * single building model made through the building factory, and HPCountMatcher turns a life value
 * into a member count. On Destroy the base removes its model only when no action plays. Director3D
 * then either puts each live soldier into death state or removes its model, and empties every
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Director3D : IDirector
{
    /// <summary>
    /// Master list; lookups match soldiers by insID, and list order decides which soldier
    /// GetChildAtIndex returns.
    /// </summary>
    private List<Soldier> _lstSoldiers = new List<Soldier>();
    /// <summary>
    /// Reused buffers for the two filtered getters: each read clears and refills the same list
    /// object that earlier callers may still hold.
    /// </summary>
    private List<Soldier> _lssN = new List<Soldier>();
    private List<Soldier> _lssL = new List<Soldier>();

	public override GameObject GetChildAtIndex(int index = 0 )
	{
        for (int i = 0; i < _lstSoldiers.Count; i++)
        {
            Soldier sd = _lstSoldiers[i];
            // Index -1 means the first soldier not marked ready for death; any other index is a
            // plain position, and one past the end gives null.
            if (index == -1)
            {
                if (sd.bReadyforDeath) continue;
                return sd.trans.gameObject;
            }
            if (index == i)
                return sd.trans.gameObject;
        }

        return null;
	}

    public void AddSoldier(Soldier soldier)
    {
        _lstSoldiers.Add(soldier);
    }

    public void RemoveSolider(Soldier soldier)
    {
        for (int i = 0; i < _lstSoldiers.Count; i++ )
        {
            Soldier sd = _lstSoldiers[i];
            // Only the first soldier with a matching insID is removed, and the loop breaks right
            // after Remove so it never keeps iterating a changed list.
            if (sd.insID == soldier.insID)
            {
                _lstSoldiers.Remove(sd);
                break;
            }
        }
    }

    /// <summary>
    /// Excludes soldiers flagged bReadyforDeath and rebuilds the list on every read.
    /// </summary>
    public List<Soldier> lstNoReadyforDeathSoldiers
    {
        get
        {
            _lssN.Clear();
            for (int i = 0; i < _lstSoldiers.Count; i++)
            {
                Soldier sd = _lstSoldiers[i];
                if (sd.bReadyforDeath) continue;
                _lssN.Add(sd);
            }
            return _lssN;
        }
    }

    /// <summary>
    /// Excludes only soldiers flagged bRealforDeath, so soldiers merely ready for death still count
    /// as live here.
    /// </summary>
    public List<Soldier> lstLiveSoldiers
    {
        get
        {
            _lssL.Clear();
            for (int i = 0; i < _lstSoldiers.Count; i++)
            {
                Soldier sd = _lstSoldiers[i];
                if (sd.bRealforDeath) continue;
                _lssL.Add(sd);
            }
            return _lssL;
        }
    }

    public List<Soldier> lstAllSoldiers
    {
        get
        {
            return _lstSoldiers;
        }
    }

    public Soldier GetSoldier(uint soldierID)
    {
        for (int i = 0; i < _lstSoldiers.Count; i++)
        {
            Soldier soldier = _lstSoldiers[i];
            if (soldier.insID == soldierID)
                return soldier;
        }
        return null;
    }

	public override void RecoverStatus()
	{
		base.RecoverStatus();
		List<Soldier> soldiers = lstLiveSoldiers;
		for(int i = 0; i < soldiers.Count; i++)
		{
			Soldier soldier = soldiers[i];
			soldier.RecoverStatus();
		}
	}

    public override void Destroy(bool actionPlay, float delaytime)
    {
        base.Destroy(actionPlay, delaytime);
        List<Soldier> soldiers = lstLiveSoldiers;
        for (int i = 0; i < soldiers.Count; i++)
        {
            Soldier soldier = soldiers[i];
            // With actionPlay each live soldier enters death state at once and keeps its model;
            // otherwise the model is removed.
            if (actionPlay)
            {
                SDeathState deathState = new SDeathState(0f);
                soldier.stateMachine.SetCurrentState(deathState);
            }
            else
            {
                if (soldier.trans != null)
                {
                    // Outside an active battle the model is destroyed, after delaytime when it is
                    // positive; during battle it goes back to the scene pool instead.
                    if (!BattleController.Instance().isActive)
                    {
                        if (delaytime > 0f)
                            GameObject.Destroy(soldier.trans.gameObject, delaytime);
                        else
                            GameObject.DestroyImmediate(soldier.trans.gameObject);
                    }
                    else
                    {
                        Scene.GetPool().Despawn(soldier.trans, delaytime, Scene.GetPool().transform);
                    }
                }
            }
        }
        // Clearing the master list first makes both filtered getters rebuild empty lists, so the
        // last two calls also empty the shared buffers.
        lstAllSoldiers.Clear();
        lstLiveSoldiers.Clear();
        lstNoReadyforDeathSoldiers.Clear();
    }
}

public class HPCountMatcher
{
    /// <summary>
    /// A behaviour that reports -1 gets a count fixed by army type; otherwise the count is
    /// proportional to the life limit and rounded up. Example: maxCount 10, val 35, limitLifeValue
    /// 100 gives ceil(3.5) = 4, while val 150 gives 15, capped to 10.
    /// </summary>
    public static int MatchMemberCount(BaseBehavior behavior, int val)
    {
        int matchCount = 0;
        int maxCount = behavior.GetInitChildPerformCount();
        if (maxCount == -1)
        {
            FightAttribute fightAttribute = behavior.GetAttribute<FightAttribute>();
            matchCount = Army_Type.GetInitCount((int)fightAttribute.armyType);
        }
        else
        {
            ComAttribute comAttribute = behavior.GetAttribute<ComAttribute>();
            matchCount = Mathf.CeilToInt((float)maxCount * Mathf.Abs((int)val) / (float)comAttribute.limitLifeValue);
            matchCount = matchCount > maxCount ? maxCount : matchCount;
        }
        return matchCount;
    }
}
public class IDirector
{

    /// <summary>
    /// SetChildNull forgets this model without destroying it, so a later Destroy leaves it alone.
    /// </summary>
    protected GameObject mSubChildObj = null;

    public virtual GameObject GetChildObj()
    {
        return mSubChildObj;
    }

	public virtual GameObject GetChildAtIndex(int index = -1)
	{
		return null;
	}

	/// <summary>
	/// Builds the model through the building factory, marked damaged when state is not SES_Normal.
	/// The normal area is used when there is no FightAttribute. The model is parented to the
	/// behaviour with a zero local offset.
	/// </summary>
	public virtual GameObject SetChildObj(BaseBehavior behavior)
    {
        ComAttribute comAttribute = behavior.GetAttribute<ComAttribute>();
        FightAttribute fightAttribute = behavior.GetAttribute<FightAttribute>();
        Construction.BuildingArea.Area area = fightAttribute != null ? (Construction.BuildingArea.Area)fightAttribute.areaSwap : Construction.BuildingArea.Area.Normal;
        mSubChildObj = Construction.BuildingFactory.Instance.Create(comAttribute.tempID, comAttribute.szName, comAttribute.direction, (comAttribute.state != SEState.SES_Normal), area);
        mSubChildObj.transform.parent = behavior.transform;
        mSubChildObj.transform.position = behavior.transform.position;
        mSubChildObj.transform.localPosition = Vector3.zero;
        return mSubChildObj;
    }

    public void SetChildNull()
    {
        mSubChildObj = null;
    }

    public virtual void RecoverStatus()
    {
    }

    public virtual void Destroy(bool actionPlay, float delaytime = 0f)
    {
        // With actionPlay true the model is kept; otherwise a positive delay schedules destruction
        // and zero or less destroys it at once.
        if (!actionPlay && mSubChildObj != null)
        {
            if (delaytime > 0f)
                GameObject.Destroy(mSubChildObj, delaytime);
            else
                GameObject.DestroyImmediate(mSubChildObj);
        }
    }
}
