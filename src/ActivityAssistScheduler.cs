using System.Collections.Generic;

/// <summary>
/// The units whose commands are being played right now. An executor marks its units active when
/// it starts and inactive when it ends, so no unit plays two commands at once.
/// </summary>
public class ActivityAssistScheduler
{
    static ActivityAssistScheduler _instance;

    List<int> _lstActives = new List<int>();

    public static ActivityAssistScheduler Instance()
    {
        if (_instance == null)
        {
            _instance = new ActivityAssistScheduler();
        }
        return _instance;
    }

    public void Active(int unitID)
    {
        if (!_lstActives.Contains(unitID))
        {
            _lstActives.Add(unitID);
        }
    }

    public void Active(List<int> lstUnitIDs)
    {
        if (lstUnitIDs == null)
            return;
        for (int i = 0; i < lstUnitIDs.Count; i++)
        {
            Active(lstUnitIDs[i]);
        }
    }

    public void InActive(int unitID)
    {
        _lstActives.Remove(unitID);
    }

    public void InActive(List<int> lstUnitIDs)
    {
        if (lstUnitIDs == null)
            return;
        for (int i = 0; i < lstUnitIDs.Count; i++)
        {
            InActive(lstUnitIDs[i]);
        }
    }

    public bool IsActive(int unitID)
    {
        return _lstActives.Contains(unitID);
    }

    /// <summary>
    /// True when any of the units is active.
    /// </summary>
    public bool IsActive(List<int> lstUnitIDs)
    {
        if (lstUnitIDs == null)
            return false;
        for (int i = 0; i < lstUnitIDs.Count; i++)
        {
            if (IsActive(lstUnitIDs[i]))
                return true;
        }
        return false;
    }

    public bool IsActive(ArmyUnit unit)
    {
        return unit != null && IsActive(unit.GetAttribute<ComAttribute>().clientID);
    }

    public List<int> GetActivityListArmys()
    {
        return _lstActives;
    }

    public void Clear()
    {
        _lstActives.Clear();
    }
}
