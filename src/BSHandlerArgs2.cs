/*
 * Holds the options for one battle step: a target cell to run away to, whether team members can be
 * passed through, and a map of enemy extension values keyed by 2D cell.
 */
using System.Collections.Generic;
using HoneyComb;

public class BSHandlerArgs2
{
	private Vector3i					_runAwaryTargetIdx		= Vector3i.up;
	private bool						_isTeamPassThrough		= true;
	private Dictionary<Vector2i, int>	_dictEnemyExt			= new Dictionary<Vector2i, int>();

	public BSHandlerArgs2(Vector3i pos, bool teamPassThrough = true, Dictionary<Vector2i, int> dict = null)
	{
		// A position with x and y both at -10000 is treated as "no target" and becomes
		// Vector3i.up; z is not checked.
		_runAwaryTargetIdx	= (pos.x == -10000 && pos.y == -10000 ? Vector3i.up : pos);
		_isTeamPassThrough	= teamPassThrough;

		// A null map keeps the empty default, so dictEnemyExtension never returns null; a passed
		// map is stored as is, not copied.
		if (null != dict)
			_dictEnemyExt	= dict;
	}

	public Vector3i runAwaryTargetIdx
	{
		get {return _runAwaryTargetIdx;}
	}
	public bool teamPassThrough
	{
		get {return _isTeamPassThrough;}
	}
	public Dictionary<Vector2i, int> dictEnemyExtension
	{
		get {return _dictEnemyExt;}
	}
}
