/*
 * Implements an event bus keyed by integer IDs. ZentafenEventArgs carries an event ID and a
 * Hashtable of arguments. EventListener wraps one instance ID with its callbacks and priority.
 * EventManager keeps one listener list per event ID and calls the listeners in list order on
 * broadcast. Each instance ID holds at most one listener per event, and a list is sorted highest
 * priority first when priority is enabled for the manager or for that event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public class ZentafenEventArgs
{
	private int mEventID;
	private Hashtable mArguments = new Hashtable();
	public ZentafenEventArgs(int eventID,Hashtable argument = null)
	{
		mEventID = eventID;
		// A null argument keeps the empty table from the field initializer, so the constructor
		// never leaves argumets null.
		if(argument != null)
		{
			mArguments = argument;
		}
	}
 
	public int eventID
	{
		get{return mEventID;}
	}
 
	public Hashtable argumets
	{
		get{ return mArguments;}
		set{ mArguments = value;}
	}
}
 
public class EventListener : IComparable{
	public delegate void EventNotifyFunc(ZentafenEventArgs args);
 
 
	private int mIntstanceID;
	private ListenerPriority mPriority;
 
	public EventListener(int instanceID, EventNotifyFunc func,ListenerPriority priority=ListenerPriority.Priority_Normal)
	{
		mIntstanceID = instanceID;
		mPriority = priority;
 
		AddNotify(func);
	}
 
	public event EventNotifyFunc EventNotify;
 
	public void AddNotify(EventNotifyFunc func)
	{
		EventNotify += func;
	}
 
	public void RemoveNotify(EventNotifyFunc func)
	{
		EventNotify -= func;
	}
 
	public int instanceID
	{
		get {return mIntstanceID;}
	}
 
	public ListenerPriority priority
	{
		get { return mPriority;}
	}
 
	public void ReceiveNotify(ZentafenEventArgs args)
	{		
		if(EventNotify != null)
			EventNotify(args);
	}
 
	/// <summary>
	/// The order is reversed: a lower priority returns 1, so List.Sort puts higher priorities
	/// first. Equal priorities compare equal, and because List.Sort is not stable their relative
	/// order may change.
	/// </summary>
	public int CompareTo(object obj){
		EventListener target = obj as EventListener;
		if(this.priority < target.priority)
		{
			return 1;
		}else if(this.priority == target.priority)
		{
			return 0;
		}else
		{
			return -1;
		}
	}
}
 
public class EventManager
{		
	private bool considerPriority = true;
	private Dictionary<int,bool> dictPrioritys = new Dictionary<int, bool>();
	private Dictionary<int,List<EventListener>> dictEvents = new Dictionary<int, List<EventListener>>();
 
	/// <summary>
	/// The constructor default of false replaces the field initializer's true.
	/// </summary>
	public EventManager(bool considerPriority = false)
	{
		this.considerPriority = considerPriority;
	}
 
	/// <summary>
	/// This per-event switch is read only when a listener is added; it does not re-sort a list that
	/// already exists.
	/// </summary>
	public void SetEventPriorityOpen(int eventID,bool open)
	{
		if (!dictPrioritys.ContainsKey (eventID)) {
			dictPrioritys.Add (eventID, open);
		} else {
			dictPrioritys [eventID] = open;
		}
	}
 
	public bool RegisterEvent(int eventID,int instanceID,EventListener.EventNotifyFunc func,ListenerPriority priority=ListenerPriority.Priority_Normal)
	{
		if(func == null)
		{
			return false;
		}
		return internalAddListener (eventID, instanceID, func, priority);
	}
 
	public bool RemoveListenerOnEvent(int eventID,int instanceID)
	{
		if(!isEventExists (eventID)){
			return false;
		}
		List<EventListener> listener = dictEvents [eventID];
		for(int i = 0; i < listener.Count; i++)
		{
			EventListener temp = listener[i];
			// Removes only the first match; registration already keeps one listener per instance
			// ID per event.
			if(temp.instanceID == instanceID)
			{
				listener.Remove (temp);
				return true;
			}
		}
		return false;
	}
 
	/// <summary>
	/// 移除一个事件的所有事件监听
	/// </summary>
	/// <param name="eventID"></param>
	public void RemoveAllListenersOnEvent(int eventID)
	{		
		if(isEventExists (eventID))
		{
			dictEvents [eventID].Clear();
			dictEvents.Remove (eventID);
		}
	}
 
	/// <summary>
	/// 移除一个对象所监听的所有事件
	/// </summary>
	/// <param name="instanceID"></param>
	public void RemoveAllEventsOnListener(int instanceID)
	{
		// Walks backwards so RemoveAt does not skip the element that slides into the freed slot.
		// Lists left empty stay in the dictionary.
		Dictionary<int,List<EventListener>>.Enumerator itr = dictEvents.GetEnumerator ();
		while(itr.MoveNext())
		{
			for(int i = itr.Current.Value.Count - 1; i >= 0; i--)
			{
				if(itr.Current.Value[i].instanceID == instanceID)
				{
					itr.Current.Value.RemoveAt (i);
				}
			}
		}
	}
 
	/// <summary>
	/// 广播事件
	/// </summary>
	/// <param name="args">Arguments.</param>
	public void OnEvent(ZentafenEventArgs args)
	{
		int eventID = args.eventID;
		if(!isEventExists (eventID)){
			return;
		}
		List<EventListener> evts = dictEvents [eventID];
		for(int i = 0; i < evts.Count; i++)
		{
			EventListener listener = evts[i];
			if(listener != null){
				listener.ReceiveNotify (args);
				// Finding the listener again lets handlers change the list during a broadcast. If
				// a listener removed itself, i becomes i-1 and the loop's i++ lands on the
				// listener that shifted into its slot. If earlier entries were removed, iteration
				// resumes right after it.
				int idx = evts.IndexOf (listener);
				i = idx >= 0 ? idx : i - 1;
			}
		}
	}
 
	private bool isEventExists(int eventID)
	{
		return dictEvents.ContainsKey (eventID) ? true : false;
	}
 
	private bool AddEvent(int eventID)
	{
		if(!isEventExists(eventID))
		{
			dictEvents [eventID] = new List<EventListener>();
		}
		return true;
	}
 
	private bool isEventHasAlreayRegisteredByListener(int eventID,int instanceID)
	{
		if(!isEventExists (eventID))
		{
			return false;
		}
 
		List<EventListener> evts = dictEvents [eventID];
		for(int i = 0; i < evts.Count; i++){
			EventListener listener = evts[i];
			if(listener.instanceID == instanceID)
			{
				return true;
			}
		}
		return false;
	}
 
	private bool internalAddListener(int eventID,int instanceID, EventListener.EventNotifyFunc func, ListenerPriority priority)
	{	
		// A second registration by the same instance ID for the same event returns false and its
		// callback is dropped.
		if(!isEventHasAlreayRegisteredByListener(eventID,instanceID))
		{			
			AddEvent (eventID);
			EventListener listener = new EventListener (instanceID, func, priority);
			dictEvents [eventID].Add (listener);
			// && binds before ||, so the list is sorted when considerPriority is on, or when this
			// event has an entry set to true.
			if(considerPriority || dictPrioritys.ContainsKey(eventID) && dictPrioritys[eventID])
			{
				dictEvents[eventID].Sort ();
			}
			return true;
		}
		return false;
	}
}
