/*
 * Static helpers that forward registration, removal and broadcasts to a given EventManager, doing
 * nothing when that manager is null.
 */
using UnityEngine;
public class EventDispatcher
{
	/// <summary>
	/// Returns false for a null manager; otherwise returns the manager's own result, which is false
	/// for a null callback or a duplicate instance ID.
	/// </summary>
	public static bool RegisterEvent(EventManager evtManager, int eventID, int instanceID, EventListener.EventNotifyFunc func,ListenerPriority priority = ListenerPriority.Priority_Normal)
	{
		if(evtManager != null)
		{
			return evtManager.RegisterEvent(eventID,instanceID, func,priority);
		}
		return false;
	}
 
	public static bool RemoveListenerOnEvent(EventManager evtManager, int eventID,int instanceID)
	{
		if(evtManager != null)
		{
			evtManager.RemoveListenerOnEvent(eventID,instanceID);
		}
		return false;
	}
 
	public static void RemoveAllListenersOnEvent(EventManager evtManager, int eventID)
	{
		if(evtManager != null)
		{
			evtManager.RemoveAllListenersOnEvent (eventID);
		}
	}
 
	public static void RemoveAllEventsOnListener(EventManager evtManager,int instanceID)
	{
		if(evtManager != null)
		{
			evtManager.RemoveAllEventsOnListener (instanceID);
		}
	}
 
	public static void OnEvent(EventManager evtManager,ZentafenEventArgs args)
	{
		if(evtManager != null){
			evtManager.OnEvent (args);
		}
	}
 
}
