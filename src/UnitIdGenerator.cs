/*
 * Hands out process-wide ids: GenerateID starts at 1, while both counters return 0 first, then 1,
 * 2 and so on. Reset restarts all three.
 */
using UnityEngine;

public class UnitIdGenerator
{
	private static int _unitID = 0;
	
	public static int GenerateID()
	{
		return ++_unitID;
	}
	
	public static void Reset()
	{
		_unitID = 0;
		_aiCounter = 0;
		_notAiCounter = 0;
	}
	
	private static int _aiCounter = 0;
	
	public static int aiCounter
	{
		get
		{
			int ret = _aiCounter;
			++_aiCounter;
			return ret;
		}
	}
	
	private static int _notAiCounter = 0;
	
	public static int notAiCounter
	{
		get
		{
			int ret = _notAiCounter;
			++_notAiCounter;
			return ret;
		}
	}
}
