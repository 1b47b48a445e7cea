/*
 * Holds the mock battle plans and data for the client in one lazily created shared instance.
 * GetMockBattleData replaces both lists from a server reply, and the handler set up by
 * RegisterNotify swaps in pushed plans one battle type at a time. IsDataReady reports that a
 * request or push has finished, while IsValid tells whether any plan is present. GetMockDelayTime
 * turns a plan's start time into seconds to wait, and RemoveMock and Clear drop entries.
 */
using System.Collections.Generic;
using System;
using static Network;
using UnityEngine;

public class AbBattleMocker
{
    /// <summary>
    /// False from the start of a fetch, or after Clear, until a reply, a failure or a pushed plan
    /// arrives; it means finished, not succeeded.
    /// </summary>
    private bool _isDataReady = false;
    protected List<mock_battle_plan> _plan_list = new List<mock_battle_plan>();
    protected List<mock_battle_data> _data_list = new List<mock_battle_data>();

    public AbBattleMocker()
    {

    }
    protected static AbBattleMocker _ins = null;

    public static AbBattleMocker Instance()
    {
        if (_ins == null)
        {
            _ins = new AbBattleMocker();
        }
        return _ins;
    }

    public List<mock_battle_data> data_list
    {
        get { return _data_list; }
        set { _data_list = value; }
    }
    public List<mock_battle_plan> plan_list
    {
        get { return _plan_list; }
        set { _plan_list = value; }
    }

    /// <summary>
    /// Each pushed plan replaces the first plan of the same battle type, or is appended if none
    /// matches; a null list is recreated before adding. Errors while registering are swallowed.
    /// </summary>
    public void RegisterNotify()
    {
        try
        {
            NotifyMgr.Register<new_mock_battle_plan_notify>("new_mock_battle_plan_notify", (o) =>
            {
                new_mock_battle_plan_notify _new_mock_battle_plan_notify = o as new_mock_battle_plan_notify;
                mock_battle_plan plan = _new_mock_battle_plan_notify.Data;
                this.RemoveMockPlane(plan.Battle_type);
                if (_plan_list != null)
                {
                    _plan_list.Add(plan);
                }
                else
                {
                    _plan_list = new List<mock_battle_plan>();
                    _plan_list.Add(plan);
                }
                _isDataReady = true;
                LogDebug.Log("RegisterNotify Received...");
            });
        }
        catch (Exception)
        {
        }
    }

    public void GetMockBattleData()
    {
        // Reset before the call so callers polling IsDataReady wait for this reply rather than an
        // earlier one.
        _isDataReady = false;
        try
        {
            Client.get_mock_battle(delegate(System.Reflection.MethodInfo mi, object result)
            {
                mock_battle data = null;
                try
                {
                    // Both lists are taken from the reply; a reply that fails to parse still marks
                    // ready and leaves the previous lists in place.
                    data = RpcResult.getResult<mock_battle>(mi, result);
                    _data_list = data.Data_list;
                    _plan_list = data.Plan_list;
                    _isDataReady = true;
                }
                catch (Exception)
                {
                    _isDataReady = true;
                }
            });
        }
        catch (Exception)
        {
            // Covers the call itself throwing, so pollers are not left waiting.
            _isDataReady = true;
        }
    }

    public bool IsDataReady()
    {
        return _isDataReady;
    }

    public bool IsValid()
    {
        return _plan_list != null && _plan_list.Count > 0;
    }

    /// <summary>
    /// Returns -1 when no plan has this battle id. Otherwise it returns the plan's start time minus
    /// TimeUtil.Local2GMT() in seconds, rounded up: 30.4 s ahead gives 31, and 2.5 s past gives -2.
    /// </summary>
    public long GetMockDelayTime(long battleID)
    {
        long delayTime = -1;
        if (plan_list == null)
        {
            return delayTime;
        }
        for (int i = 0; i < plan_list.Count; i++)
        {
            mock_battle_plan plan = plan_list[i];
            if (plan.Battle_id == battleID)
            {
                delayTime = Mathf.CeilToInt(Convert.ToSingle((TimeUtil.GetDateTime(plan.Start_time) - TimeUtil.Local2GMT()).TotalSeconds));
                break;
            }
        }
        return delayTime;
    }

    public void RemoveMock(mock_battle_type mt)
    {
        RemovMockData(mt);
        RemoveMockPlane(mt);
    }
    /// <summary>
    /// Removes only the first entry of the given type, as RemoveMockPlane does for plans.
    /// </summary>
    private void RemovMockData(mock_battle_type mt)
    {
        if (_data_list == null)
        {
            return;
        }
        for (int i = 0; i < _data_list.Count; i++)
        {
            mock_battle_data plan = _data_list[i];
            if (plan.Battle_type == mt)
            {
                _data_list.RemoveAt(i);
                break;
            }
        }
    }

    private void RemoveMockPlane(mock_battle_type mt)
    {
        if (_plan_list == null)
        {
            return;
        }
        for (int i = 0; i < _plan_list.Count; i++)
        {
            mock_battle_plan plan = _plan_list[i];
            if (plan.Battle_type == mt)
            {
                _plan_list.RemoveAt(i);
                break;
            }
        }
    }
    
    /// <summary>
    /// Empties the lists in place rather than replacing them, so any list a caller got from
    /// data_list or plan_list is emptied too.
    /// </summary>
    public void Clear()
    {
        _isDataReady = false;
        if (_data_list != null)
        {
            _data_list.Clear();
        }
        if (plan_list != null)
        {
            _plan_list.Clear();
        }
    }

    public static string GetMessage(mock_battle_type mt)
    {
        string desc = string.Empty;
        switch (mt) 
	    {
		case mock_battle_type.FIRST_LOGIN:
            desc = I2.Loc.ScriptLocalization.Get("CastleIsAttackedNow");    
            break;
		default:
            desc = I2.Loc.ScriptLocalization.Get("CastleIsAttackedNow");    
            break;
	    }
        return desc;
    }
}
