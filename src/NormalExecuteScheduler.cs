/*
 * Runs commands through executors built by an ExecutorFactory, an Executor3DFactory by default.
 * Each executor is cached by command Id, so repeated Execute calls for one command reuse it.
 * OnExecuteFinish drops that entry, and Quit clears the whole cache.
 */
using System.Collections.Generic;
using UnityEngine;

public class NormalExecuteScheduler : IExecuteScheduler
{
    protected ExecutorFactory factory = new Executor3DFactory();         //创建执行者类厂            
    protected Dictionary<long, Executor> dictCache = new Dictionary<long, Executor>();        //执行缓存        
    
    public void SetExecutorFactory(ExecutorFactory factory)
    {
        // Executors already in the cache stay in place; only new commands use the new factory.
        this.factory = factory;
    }
    
    public override bool Execute(ICommand command)
    {		
        Executor executor = CreateExecutor(command);
        if(executor!=null)
        {	
            // The executor's own result is returned; a null executor gives false.
            return executor.Execute();
        }
        return false;
    }
    
    private Executor CreateExecutor(ICommand command)
    {
        Executor executor = GetCacheExecutor(command);
        if(executor == null)
        {
            executor = factory.Create(command);	
            AddExecutor(command,executor);
        }
               
        return executor;	  
    }
    
    public  Executor GetCacheExecutor(ICommand command)
    {
        if(command!=null && dictCache.ContainsKey(command.Id))
        {
            return dictCache[command.Id];
        }
        return null;
    }
    
    public virtual void RemoveExecutor(long commandID)
    {
        if(dictCache.ContainsKey(commandID))
        {
            dictCache.Remove(commandID);	
        }
    }
    
    public void AddExecutor(ICommand command,Executor executor)
    {
        // An Id already present is left unchanged, so the first executor stored for a command is
        // kept.
        if(command!=null && !dictCache.ContainsKey(command.Id))
        {
            dictCache.Add(command.Id,executor);
        }
    }

    public override void OnExecuteFinish(long commandID)
    {
        base.OnExecuteFinish(commandID);
        // Removing the entry lets a command with the same Id build a fresh executor next time.
        RemoveExecutor(commandID);
    }

    public override void Quit()
    {
        base.Quit();
        dictCache.Clear();
    }
}
