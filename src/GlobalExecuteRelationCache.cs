/*
 * Tracks, per command id, the destination tiles that in-flight commands have claimed, so a new
 * command heading to a claimed tile can be told to wait. IsNeedWaittingfor checks a command's
 * final tile against every claimed list, Execute records it, and Remove releases it. Lists are
 * pooled between commands. Both public entry points run InitCache first, and Clear resets
 * everything so the next call rebuilds the pool.
 */
using System;
using System.Collections.Generic;

public class GlobalExecuteRelationCache {
	/// <summary>
	/// Maps a command id to its claimed tiles; repeated Execute calls for one id append to the same
	/// list.
	/// </summary>
	private static Dictionary<long, List<int>> dict = null;
	//当前正在使用的可用的容器队列
	private static List<List<int>> lstCacheUseful;
	//当前正在使用的但没有放出去的容器
	private static List<List<int>> lstCacheUsed;
	//初始化状态
	private static bool init = false;
	
	public static void Clear() {
		init = false;
		dict = null;
		lstCacheUsed = null;
		lstCacheUseful = null;
	}
	
	/// <summary>
	/// Clears the list and moves it from the used set back to the reusable pool; unknown ids are
	/// ignored.
	/// </summary>
	public static void Remove(long commandID) {
		if(dict != null && dict.ContainsKey(commandID)) {
			List<int> lst = dict[commandID];
			lst.Clear();
			lstCacheUsed.Remove(lst);
			lstCacheUseful.Add(lst);
			dict.Remove(commandID);
		}
	}

	public static bool IsNeedWaittingfor(ICommand command) {
		InitCache();
		bool ret = true;
		// A command waits when any of the three checks finds its destination already claimed;
		// other command types never wait.
		if(!_NeedforMoveCommand(command) && !_NeedforAttackCommand(command) && !_NeedforBackTrapCommand(command)) {
			ret = false;
		}
		return ret;
	}

	public static void Execute(ICommand command) {
		InitCache();
		// Checks run in order, and the first that matches the command type records it. Move and
		// Attack commands with empty paths record nothing.
		if(!_ExecuteforMoveCommand(command) && !_ExecuteforAttackCommand(command) && !_ExecuteforBackTrapCommand(command)) {
		}
	}
	
	private static bool _NeedforMoveCommand(ICommand command) {
		if(command is MoveCommand) {
			MoveCommand mc = command as MoveCommand;
			return _NeedforPath(mc.lstPathNode);
		}
		return false;
	}
	
	private static bool _NeedforAttackCommand(ICommand command) {
		if(command is AttackCommand) {
			AttackCommand mc = command as AttackCommand;
			return _NeedforPath(mc.pathList);
		}
		return false;
	}
	
	private static bool _NeedforBackTrapCommand(ICommand command) {
		if(command is BackTrapCommand) {
			BackTrapCommand mc = command as BackTrapCommand;
			if(mc.subType == CommandType.Move_Command) {
				MoveBackStepData mdata = mc.data as MoveBackStepData;
				// A newPos of -1 means no new position, so nothing is compared.
				if(mdata.newPos != -1) {
					Dictionary<long, List<int>>.Enumerator iter = dict.GetEnumerator();
					while(iter.MoveNext()) {
						if(iter.Current.Value.Contains(mdata.newPos)) {
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Only the last node, the destination, is compared. Example: path [4, 7, 12] waits if any
	/// claimed list contains 12.
	/// </summary>
	private static bool _NeedforPath(List<int> lstPath) {
	    int lastPosIndex = -1;
		if(lstPath != null && lstPath.Count > 0) {
			lastPosIndex = lstPath[lstPath.Count - 1];
		}
		if(lastPosIndex != -1) {
			Dictionary<long, List<int>>.Enumerator iter = dict.GetEnumerator();
			while(iter.MoveNext()) {
				if(iter.Current.Value.Contains(lastPosIndex)) {
					return true;
				}
			}
		}
		return false;
	}

	private static bool _ExecuteforMoveCommand(ICommand command) {
		if(command is MoveCommand) {
			MoveCommand mc = command as MoveCommand;
			if(mc.lstPathNode != null && mc.lstPathNode.Count > 0) {
				if(!dict.ContainsKey(command.Id)) {
					dict.Add(command.Id, GetUsefulCache());
				}
				dict[command.Id].Add(mc.lstPathNode[mc.lstPathNode.Count-1]);
			}
			return true;
		}
		return false;
	}
	
	private static bool _ExecuteforAttackCommand(ICommand command) {
		if(command is AttackCommand) {
			AttackCommand mc = command as AttackCommand;
			if(mc.pathList != null && mc.pathList.Count > 0) {
				if(!dict.ContainsKey(command.Id)) {
					dict.Add(command.Id, GetUsefulCache());
				}
				dict[command.Id].Add(mc.pathList[mc.pathList.Count-1]);
			}
			return true;
		}
		return false;
	}
	
	private static bool _ExecuteforBackTrapCommand(ICommand command) {
		if(command is BackTrapCommand) {
			BackTrapCommand mc = command as BackTrapCommand;
			if(mc.subType == CommandType.Move_Command) {
				MoveBackStepData mdata = mc.data as MoveBackStepData;
				if(mdata.newPos != -1) {
					if(!dict.ContainsKey(command.Id)) {
						dict.Add(command.Id, GetUsefulCache());
					}
					dict[command.Id].Add(mdata.newPos);
				}
				// BackTrap commands of other subtypes are not recorded.
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Reuses the oldest pooled list when one is available, otherwise allocates. Either way the
	/// list counts as used until Remove returns it.
	/// </summary>
	private static List<int> GetUsefulCache() {
		List<int> ret = null;
		if(lstCacheUseful.Count > 0) {
			ret = lstCacheUseful[0];
			lstCacheUseful.RemoveAt(0);
		}
		else {
			ret = new List<int>();
		}
		lstCacheUsed.Add(ret);
		return ret;
	}
	
	private static void InitCache() {
		if(!init) {
			init = true;
			lstCacheUsed = new List<List<int>>();
			lstCacheUseful = new List<List<int>>();
			dict = new Dictionary<long, List<int>>();
			// Pre-fills the reusable pool with ten empty lists.
			for(int i = 0;i < 10;i++) {
				lstCacheUseful.Add(new List<int>());
			}
		}
	}
}
