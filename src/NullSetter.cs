/*
 * Fallback setter that keeps ISetter's base checks and does no line-of-sight work.
 */
using UnityEngine;

public class NullSetter : ISetter {
	
	public NullSetter() {}
}
