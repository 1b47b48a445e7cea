/*
 * A base premise whose IsOK returns false unless a subclass overrides it.
 */
using UnityEngine;

namespace Guide
{
	public class GuideTaskPremise
	{
		public virtual bool IsOK()
		{
			return false;
		}
	}

}
