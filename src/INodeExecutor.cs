/// <summary>
/// Base for executors that run once. Execute returns true only on the first call, and OnFinished
/// marks the node finished and invokes the handler, which SetFinishHandler may replace beforehand.
/// </summary>
public class INodeExecutor {
	protected bool _started;
	protected bool _finished;
	protected OnVoidHandler _handler;
	
	protected INodeExecutor(OnVoidHandler handler) {
		this._handler = handler;
	}
	
	public virtual bool Execute() {
		if(_started) {
			return false;
		}
		_started = true;
		return true;
	}
	
	public bool IsStarted() {
		return _started;
	}
	
	public bool IsFinished() {
		return _finished;
	}
	
	public void SetFinishHandler(OnVoidHandler handler) {
		this._handler = handler;
	}
	
	protected void OnFinished() {
		_finished = true;
		if(_handler != null) {
			_handler();
		}
	}
}
