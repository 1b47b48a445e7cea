/*
 * Defines the base command executor, the argument bag it reports with, and a wrapper for its
 * finish callback.
 */
using System.Collections;

public class ExecuteArgs {
	public string name = string.Empty;
	/// <summary>
	/// Starts as an empty table. The name-and-table constructor keeps it when given null, but the
	/// table-only constructor stores whatever it gets.
	/// </summary>
	public Hashtable hsArgs = new Hashtable();

	public ExecuteArgs(string name, Hashtable args) {
		this.name = name;
		if(args != null) {
			this.hsArgs = args;
		}
	}

	public ExecuteArgs(Hashtable hs) {
		this.hsArgs = hs;
	}
}

public class ExecutorDelegate {
	protected Executor.OnExecuteFinishCallback mFunc;

	public ExecutorDelegate(Executor.OnExecuteFinishCallback func) {
		this.mFunc = func;
	}

	public void Do(ExecuteArgs args) {
		if(this.mFunc != null) {
			this.mFunc(args);
		}
	}
}

//指令执行器
public class Executor  {
	
	public delegate void OnExecuteFinishCallback(ExecuteArgs args);
	
	protected float delaytime;   //指令执行延时
	protected ExecuteArgs args;
	protected ExecutorDelegate mDelegate;

	//通过构造函数传入的信息，用于记录这个指令执行时的信息（比如谁发的指令，途经哪些点）
	protected Executor(float delaytime = 0f) {
		this.delaytime = delaytime;
		// Calls the table-only constructor, so hsArgs is null until SetFinsihCallbackArgs supplies
		// a table.
		this.args = new ExecuteArgs(null);
	}

	//执行指令入口
	public virtual bool Execute() {
		return true;
	}
	
	public void SetFinishCallback(OnExecuteFinishCallback func) {
		this.mDelegate = new ExecutorDelegate(func);
	}
	
	public void SetFinsihCallbackArgs(Hashtable hs) {
		this.args.hsArgs = hs;
	}
	
	//执行指令结束要调用的回调
	public virtual void ExecuteFinishCallback() {
		if(this.mDelegate != null) {
			// The delegate is cleared after firing, so each SetFinishCallback yields at most one
			// callback.
			this.mDelegate.Do(this.args);
			this.mDelegate = null;
		}
	}
	
}
