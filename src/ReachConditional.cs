/*
 * Behavior-tree condition that fails on every update; its wake and start hooks only call the base
 * versions.
 */
using UnityEngine;


using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class ReachConditional : Conditional {


	public override void OnAwake ()
	{
		base.OnAwake ();
	}

	public override void OnStart ()
	{
		base.OnStart ();
	}

	public override TaskStatus OnUpdate ()
	{
        return TaskStatus.Failure;
    }
}
