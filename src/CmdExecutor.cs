/*
 * Provides an executor for a battle command. Execute passes only when the base check succeeds and
 * the command's actor exists, is not destroyed and is not already active; at that point the
 * actor's related units are marked active in ActivityAssistScheduler. Callbacks can be registered
 * per event type and fired by type. The finishing path posts a command-scheduler update carrying
 * the unit, command id, type and next-step flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExecutorEventListener {
	public ExecuteArgs args;
	public Executor.OnExecuteFinishCallback funcCallback;
	
	public ExecutorEventListener(ExecuteArgs args, Executor.OnExecuteFinishCallback func) {
		this.args = args;
		this.funcCallback = func;
	}
}


public class CmdExecutor : Executor {
	protected ZentafenCommand command;
	/// <summary>
	/// Holds one listener per event type; registering the same type again replaces the earlier one.
	/// </summary>
	protected Dictionary<Executor_Evt, ExecutorEventListener> dictEventsCalblack = new Dictionary<Executor_Evt, ExecutorEventListener>();
	
	protected CmdExecutor(ZentafenCommand command, float delaytime = 0f) : base(delaytime) {
		this.command = command;
	}
	
	public override bool Execute() {
		// IsCanExecute, which can activate relations, runs only after base.Execute returns true.
		return base.Execute() ? IsCanExecute() : false;
	}
	
	public void SetEventCallback(Executor_Evt type, OnExecuteFinishCallback callback, ExecuteArgs args) {
		this.dictEventsCalblack[type] = new ExecutorEventListener(args, callback);
	}
	
	public void DoCallbackOnEventTrigger(Executor_Evt type) {
		if(dictEventsCalblack.ContainsKey(type)) {
			ExecutorEventListener eel = dictEventsCalblack[type];
			if(eel!=null&&eel.funcCallback!=null) {	
				eel.funcCallback(eel.args);
			}
		}
	}
	//激活检测,true则为命令的实际执行入口
	protected virtual bool IsCanExecute() {
		// With no command there is nothing to gate, so execution is allowed.
		if(this.command == null) return true;
		ArmyUnit unit = HubDataUtil.Get_ArmyUnit(this.command.actorID);
		// A missing actor means the command can never run, so it is dropped from the scheduler and
		// fails.
		if(unit == null) {
			BattleController.Instance().commandScheduler.RemoveCommand(this.command.Id);
			return false;
		}
		if(!unit.behavior.IsDestroied() && !ActivityAssistScheduler.Instance().IsActive(this.command.actorID)) {
			ActiveExecutor();
			return true;
		}
		return false;
	}
	
	protected virtual void ActiveExecutor() {
		if(this.command == null) return;
		ActivityAssistScheduler.Instance().Active(this.command.GetRelations());
	}
	
	protected virtual void InActiveExecutor() {
		if(this.command == null) return;
		ActivityAssistScheduler.Instance().InActive(this.command.GetRelations());
    }
	
	protected void ExecuteFinishNotifyCommandScheduler(int actorID) {
		if(this.command == null) return;
		Hashtable hs = new Hashtable();
		hs.Add("unitID", actorID);
		hs.Add("commandID", this.command.Id);
		hs.Add("commandType", this.command.type);
		hs.Add("toInNext", this.command.IsToInNext());
		EventDispatcher.OnEvent(BattleController.Instance().eventSys, 
			new ZentafenEventArgs((int)Event_Type.ET_CommandScheduler_Update, hs)
		);
	}
}
