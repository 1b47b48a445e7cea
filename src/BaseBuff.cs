/*
 * Wraps a Buff record together with the FightAttribute it affects, and runs the buff's per-round
 * upkeep. Each public IBuff entry point forwards to a protected hook that subclasses can override.
 * One round step zeroes the buff's value once the record is invalid, then counts one round down,
 * then reapplies the attribute effects.
 */
using UnityEngine;

public class BaseBuff : IBuff
{
	protected FightAttribute _fightAttribute;
	protected Buff _buff;

	/// <summary>
	/// UpdateAttributeValue is virtual, so a subclass override runs here before that subclass's own
	/// constructor body has run.
	/// </summary>
	public BaseBuff(FightAttribute fa, Buff buff)
	{
		_fightAttribute = fa;
		_buff = buff;
		UpdateAttributeValue();
	}

	public void Run()
	{
		_Run();
	}
	
	public void RunOnce()
	{
		_RunOnce();
	}

	public void RunDestory()
	{
		_RundDestroy();
	}

	public bool IsValid()
	{
		return _IsValid();
	}

	public int GetBuffID()
	{
		return _GetBuffID();
	}

	public int GetRoundCounter()
	{
		return _GetRoundCounter();
	}

	protected virtual void _RundDestroy()
	{
	}

	public Buff data
	{
		get
		{ return _buff; }
	}
	
	protected void UpdateCounter()
	{
		_buff.roundCounter--;
	}

	protected virtual void UpdateBuffValue()
	{
		if(!_buff.IsValid())
		{
			_buff.val = 0;
		}
	}

	protected virtual void UpdateAttributeValue()
	{
	}

	/// <summary>
	/// Run acts only when IsRunRound is true, and RunOnce acts only when it is false, so any single
	/// call takes at most one of the two update paths.
	/// </summary>
	protected virtual void _Run()
	{
        if (_buff != null)
        {
            if (_buff.IsRunRound())
            {
                UpdateBuffValue();
                UpdateCounter();
                UpdateAttributeValue();
            }
        }
	}

	protected virtual void _RunOnce()
	{
		if (_buff != null)
		{
			if (!_buff.IsRunRound())
			{
				UpdateBuffValue();
				UpdateCounter();
				UpdateAttributeValue();
			}
		}
	}

	protected virtual bool _IsValid()
	{
		return _buff != null && _buff.IsValid();
	}

	protected int _GetBuffID()
	{
		if(_buff != null)
		{
			return _buff.id;
		}
		
		return 0;
	}

	protected int _GetRoundCounter()
	{
		if(_buff != null)
		{
			return _buff.roundCounter;
		}
		
		return 0;
	}

    /// <summary>
    /// Looks up eff_type in the Buff config table by the buff's ID and parses it as an int. With no
    /// buff record it returns 0.
    /// </summary>
    public int GetBuffType()
    {
        if (_buff != null)
        {
			return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Buff][_buff.id.ToString()][Buff_Conf.eff_type]);
        }
		
        return 0;
    }
}
