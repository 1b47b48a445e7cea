using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Window before an attack: the battle slots (FightForces, positions 1..slotCount), the player's own
/// units, the mercenaries on offer and a reinforcement. The slot lists (OwnForces, Mercenaries,
/// Reinforcement, March) follow it through its events.
/// </summary>
public class PreWarWindow : MonoBehaviour
{
	public delegate void FillDataHandler();
	public delegate void ReflushHandler();
	public delegate void MercenaryFightHandler(int ownpos, int merpos, bool on);
	public delegate void OwnforceFightHandler(int pos, bool on);

	public event FillDataHandler FillDataEvent;
	public event ReflushHandler ReflushEvent;
	public event MercenaryFightHandler MercenaryEvent;
	public event OwnforceFightHandler OwnforceEvent;

	public int slotCount = 6;
	public List<FightForce> FightForces = new List<FightForce>();
	/// <summary> army ids of the player's own units </summary>
	public List<int> OwnForces = new List<int>();
	/// <summary> ids of the mercenary table </summary>
	public List<int> Mercenaries = new List<int>();
	/// <summary> id of the reinforcement table, 0 or less for none </summary>
	public int Reinforcement;
	public Planet.WorldIslandData landData;
	/// <summary> free mercenary refreshes left; with none, a refresh costs diamonds </summary>
	public int refreshCount;

	/// <summary>
	/// Fills the window for an attack on land with the forces the server offers.
	/// </summary>
	public void Fill(Planet.WorldIslandData land, attacker_forces forces)
	{
		landData = land;
		FightForces.Clear();
		for (int i = 0; i < slotCount; i++)
		{
			FightForces.Add(new FightForce(i + 1, false, -1, false));
		}
		OwnForces.Clear();
		foreach (force f in forces.Own_forces)
		{
			OwnForces.Add(f.Army_object_id);
		}
		SetMercenaries(forces.Mercenaries);
		Reinforcement = forces.Support.Count > 0 ? forces.Support[0].Ext_id : -1;
		Network.Client.get_mercenary_refresh_count(delegate(MethodInfo mi, object obj)
		{
			refreshCount = RpcResult.getResult<int>(mi, obj);
		});
		NGUITools.SetActive(gameObject, true);
		if (FillDataEvent != null)
		{
			FillDataEvent();
		}
	}

	void SetMercenaries(List<force> mercenaries)
	{
		Mercenaries.Clear();
		foreach (force f in mercenaries)
		{
			Mercenaries.Add(f.Ext_id);
		}
	}

	/// <summary>
	/// Asks the server for other mercenaries (free while refreshes are left); mercenaries already in a
	/// slot are withdrawn.
	/// </summary>
	public void RefreshMercenaries()
	{
		Network.Client.refresh_mercenaries(refreshCount <= 0, delegate(MethodInfo mi, object obj)
		{
			refresh_mercenaries_res res = RpcResult.getResult<refresh_mercenaries_res>(mi, obj);
			refreshCount = Mathf.Max(0, refreshCount - 1);
			DataManager.Instance().Player.Diamond -= res.Cost_diamond;
			foreach (FightForce f in FightForces)
			{
				if (f.isMercenary)
				{
					CancelMercenaryFight(f.ownForce_pos, f.mercenary_pos);
				}
			}
			SetMercenaries(res.Mercenaries);
			if (ReflushEvent != null)
			{
				ReflushEvent();
			}
		});
	}

	/// <summary>
	/// byPos: pos is a slot position (1-based), else a list index.
	/// </summary>
	public FightForce GetFightForce(int pos, bool byPos)
	{
		return FightForces[byPos ? pos - 1 : pos];
	}

	public void LetOwnForceFight(int pos)
	{
		GetFightForce(pos, true).isReady = true;
		if (OwnforceEvent != null)
		{
			OwnforceEvent(pos, true);
		}
	}

	public void CancelOwnForceFight(int pos)
	{
		GetFightForce(pos, true).isReady = false;
		if (OwnforceEvent != null)
		{
			OwnforceEvent(pos, false);
		}
	}

	/// <summary>
	/// Puts a mercenary in the first free slot, an empty one before one whose own unit stands back.
	/// False when every slot fights.
	/// </summary>
	public bool LetMercenaryFight(int merpos, int mercenaryID)
	{
		FightForce free = null;
		foreach (FightForce f in FightForces)
		{
			if (!f.isReady && (free == null || (f.ownForce_id <= 0 && free.ownForce_id > 0)))
			{
				free = f;
			}
		}
		if (free == null)
		{
			return false;
		}
		free.isReady = true;
		free.isMercenary = true;
		free.mercenary_pos = merpos;
		free.mercenary_id = mercenaryID;
		if (MercenaryEvent != null)
		{
			MercenaryEvent(free.ownForce_pos, merpos, true);
		}
		return true;
	}

	public void CancelMercenaryFight(int ownpos, int merpos)
	{
		FightForce f = GetFightForce(ownpos, true);
		f.isReady = false;
		f.isMercenary = false;
		f.mercenary_pos = -1;
		f.mercenary_id = -1;
		if (MercenaryEvent != null)
		{
			MercenaryEvent(ownpos, merpos, false);
		}
	}

	public void HideWindow()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
