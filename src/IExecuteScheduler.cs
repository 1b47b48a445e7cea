/// <summary>
/// Base scheduler whose hooks do nothing; Execute reports success for every command.
/// </summary>
public class IExecuteScheduler
{	        
	public virtual bool Execute(ICommand command)
    {
        return true;
    }

    public virtual void OnExecuteFinish(long commandID)
    {
        
    }

    public virtual void Quit()
    {
        
    }
	
	
}
