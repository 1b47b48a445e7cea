/*
 * Maps a trap trigger's subtype to the object that plays its effect on a unit. Powder kegs get
 * BureBuff, chests get ChestBuff, and both run through the ITriPlayer base Play.
 */
using System;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;

public class ChestBuff : ITriPlayer {
	protected BaseBehavior mBehavior;

	public ChestBuff(BaseBehavior behavior, TriData buff) : base(buff) {
		mBehavior = behavior;
	}

	public override void Play(OnVoidHandler handler) {
		base.Play(handler);
		// Fetches the Jijiubao event object keyed by the trigger's mID and moves it to the unit.
		// The reference is taken before Remove is called on its registration.
		UnityEngine.GameObject jjbObject = BattleController.Instance().battleEventment.Object(_data.mID, EvtObjectType.EvtObj_Type_Jijiubao).obj;
		jjbObject.transform.position = mBehavior.transform.position;
		BattleController.Instance().battleEventment.Remove(_data.mID, EvtObjectType.EvtObj_Type_Jijiubao, false);
		BattleViewController.ForcusTo(mBehavior, 0.2f);
		// The finish handler is passed on to the Jijiubao component together with the unit, the
		// data and 0.65.
		jjbObject.GetComponentInChildren<Jijiubao>().Play(mBehavior, _data, handler, 0.65f);
	}

	public override BuffType GType() {
		return BuffType.Perf;
	}
}

public class BuffCreator {
	
	public BuffCreator() {}
	
	public static ITriPlayer Create(BaseBehavior behavior, TriData buff) {
		ITriPlayer buffer = null;
		
		// Any other subtype leaves buffer null, so callers must check the result.
		switch ((TrapType)buff.mStype) {
			case TrapType.PowderKeg:
			case TrapType.HugePowderKey:
				buffer = new BureBuff(behavior, buff);
				break;
				
			case TrapType.Chest:
				buffer = new ChestBuff(behavior, buff);
				break;
				
			default:
				break;
		}
		
		return buffer;
	}
}
