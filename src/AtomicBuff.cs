/*
 * Holds a buff's ID and its remaining round count. The default ID is -1, and the setter clamps the
 * round count so it never goes below zero.
 */
using UnityEngine;

public class AtomicBuff
{
	protected int _buffID;
	protected int _roundCounter;

	public AtomicBuff()
	{
		_buffID = -1;
		_roundCounter = 0;
	}

	public AtomicBuff(int buffID, int roundCounter)
	{
		_buffID = buffID;
		_roundCounter = roundCounter;
	}

	public int id
	{
		get 
		{ return _buffID; }
	}

	public int roundCounter
	{
		get 
		{ return _roundCounter; }

		set 
		{ 
			_roundCounter = value;
			if(_roundCounter < 0)
			{
				_roundCounter = 0;
			}
		}
	}
}
