/*
 * Keeps a vertical list of world chat items inside a scroll view, fed by BBChat events. On load it
 * spawns pooled items for the queued messages, with the last queued one at startPosition and the
 * rest stacked below it. Each new message makes the existing items spring down by its height in a
 * coroutine Task; the new item then appears at startPosition. Selecting an item pops a Visit or
 * View Report button beside it, which starts a PvP visit or loads a report and then raises
 * onCloseEvent. Sending checks the player, the message length and the rate limit before handing
 * the message to BBChat.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;
using Thrift.Protocol;
using System.Reflection;
using Thrift.Transport;

public class UIChatList : MonoBehaviour {
    public UIButton btnChat;
    public UIInput uiInput;
    public GameObject btnVisit;
    public GameObject btnView;
    public GameObject btnClose;
    private GameObject functionButton;
    private Task t;
    private GameObject curObj;
    private UIChatItem lastItem;
    /// <summary>
    /// Destination positions for the move animation, index-aligned with list; AddNewChatItem
    /// rebuilds it and MoveDown drives list[i] toward targetList[i].
    /// </summary>
    private List<Vector3> targetList = new List<Vector3>();
    public List<UIChatItem> list = new List<UIChatItem>();
    /// <summary>
    /// Spring strength passed to NGUIMath.SpringLerp in MoveDown.
    /// </summary>
    private float strength = 10f;
    /// <summary>
    /// Compared with the squared distance, so an item snaps to its target once it is within about
    /// 1.41 units.
    /// </summary>
    private float threshold = 2f;
    public event OnVoidHandler onCloseEvent;
    //显示标记
    public bool hideInactive = true;
    public Vector3 startPosition = new Vector3(-164f,247f,0f);
    private void Awake() {
        BBChat.onNewWorldMsgEvent += OnNewWorldMsgHandler;
        BBChat.onWorldMsgDequeueEvent += OnWorldMsgDequeueHandler;
        UIChatItem.onSelectedEvent += OnChatItemSelectedEventHandler;
        uiInput.value = string.Empty;
        // The prefab loads asynchronously, and the initial list is built in its callback after the
        // prefab is added to the scene pool that the ChatItem spawns below use.
        Asset.Load("Prefab/UI/UIChat/ChatItem.prefab", (sender) => {
            Asset.AddPrefabTo(Scene.GetPool(),sender as GameObject, 15);
            Vector3 pos = startPosition;
            list.Clear();
            var arr = BBChat.msgChatQueue.ToArray();
            // Walks the queue snapshot backwards, so the last queued message sits at startPosition
            // and each earlier one is lowered by the height of the item above it. For example, a
            // first item with Height 30 puts the second at y 217.
            for(int i=arr.Length-1; i>=0; i--) {
                GameObject go = Scene.SpawnPoolItem("ChatItem");
                UIChatItem item = go.GetComponent<UIChatItem>();
                item.SetText(arr[i]);
                go.transform.parent = transform;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = pos;
                list.Add(item);
                pos.y -= item.Height;
            }
        });
        EventDelegate.Add(btnChat.onClick,SendMsg);
        EventDelegate.Add(uiInput.onSubmit,SendMsg);
        // Clicking the input or starting a drag closes the item submenu, so the button does not
        // float over moved content.
        UIEventListener.Get(uiInput.gameObject).onClick += (go) => { HideSelectedItem();};
        //monitor the event of dragging start.
        GetComponent<UIScrollView>().onDragStarted += () => {HideSelectedItem();};
        //visit  
        UIEventListener.Get(btnVisit).onClick += (go) => {
            HideSelectedItem();
            NetLoadingHandler.Instance().StartLoading(1f);
            // The callback builds a PVP island from the defender's level and pk and the chat's
            // player name, then starts the battle scene as a visit. onCloseEvent below fires right
            // away, without waiting for this response.
            Network.Client.get_pvp_battle_data(lastItem.chat.playerId,0,new Thrift.Async.AsyncMethodCallback((MethodInfo mi2, object obj2) => {
                NetLoadingHandler.Instance().EndLoading();
                Planet.WorldIslandData world_island_data = new Planet.WorldIslandData();
                pvp_battle_data battle_data = RpcResult.getResult<pvp_battle_data>(mi2, obj2);
                world_island_data.data = new island_data();
                world_island_data.type = Planet.BattleType.PVP;
                world_island_data.data.Enemy_type = enemy_type.Pvp;
                world_island_data.data.Level = battle_data.Defender_level;
                world_island_data.data.Name = lastItem.chat.playerName;                    
                world_island_data.data.Pk = battle_data.Defender_pk;
                
                BattleSceneHandler.SetArgs(new BSHandlerArgs(new PlaneHexMap.BattleData(0, world_island_data, null, battle_data), battle_data, InitType.Visited, false), null);
                BattleSceneHandler.Run();
                
            }));
            if(null != onCloseEvent) {
                onCloseEvent();
            }
        };
        //view report
        UIEventListener.Get(btnView).onClick += (go) => {
            HideSelectedItem();
            ReportParserUtil.ReadServer(lastItem.chat.reportId);
            if(null != onCloseEvent) {
                onCloseEvent();
            }
        };
        
    }
    
    /// <summary>
    /// 发送聊天信息
    /// </summary>
    private void SendMsg() {
        //if no player is created, you can't send chat records.
        if(DataManager.Instance() == null || DataManager.Instance().Player == null || string.IsNullOrEmpty(DataManager.Instance().Player.Name)) {
            TipShow.MsgTipError(ScriptLocalization.Get("Chat_Tip_3")); //"请创建角色后发言!"
            return;
        }
        if(null == uiInput)
            return;
        // Length is tested on the untrimmed text, so 140 characters including surrounding spaces
        // is the limit. Whitespace-only input passes here and is rejected after Trim.
        if(string.IsNullOrEmpty(uiInput.value) || uiInput.value.Length > 140) {
            return;
        }
        string msg = uiInput.value.Trim();
        if(string.IsNullOrEmpty(msg)) {
            return;
        }
        //time limit to send chat records
        if(BBChat.chatConfig !=null && RealTime.time - BBChat.lastSendMsgTime <= BBChat.chatConfig.Chat_interval && BBChat.lastSendMsgTime != -1f) {
            TipShow.MsgTipError(ScriptLocalization.Get("Chat_Tip_1"));//"说话太频繁!"
            return;
        }
        // The timestamp is whole seconds since TimeUtil.BaseTime, with mCSTimeDiff also
        // subtracted.
        WorldChatMsg chat = new WorldChatMsg(DataManager.Instance().Player.Player_id, DataManager.Instance().Player.Name, (int)(System.DateTime.UtcNow - TimeUtil.BaseTime - TimeUtil.mCSTimeDiff).TotalSeconds, msg, 0);
        //发送聊天信息给其他用户
        BBChat.SendWorldChatMsg(chat);        
        uiInput.value = string.Empty;
        HideSelectedItem();
    }
    
    /// <summary>
    /// The handlers are removed from the static events because those events otherwise keep this
    /// component referenced and calling into it after destruction.
    /// </summary>
    private void OnDestroy() {
        if(null != t && t.Running) {
            t.Stop();
            t = null;
        }
        BBChat.onNewWorldMsgEvent -= OnNewWorldMsgHandler;
        BBChat.onWorldMsgDequeueEvent -= OnWorldMsgDequeueHandler;
        UIChatItem.onSelectedEvent -= OnChatItemSelectedEventHandler;
    }
    //手动适配
    [ContextMenu ("Execute Fit")]
    public void Refresh() {
        list.Clear();
        Transform tran = transform;
        for(int i=0; i < tran.childCount; i++) {
            Transform child = tran.GetChild(i);
            if(!hideInactive || (child && NGUITools.GetActive(child.gameObject))) {
                list.Add(child.gameObject.GetComponent<UIChatItem>());
                child.localPosition = startPosition;
            }
        }
        Vector3 pos = startPosition;
        for(int i=0; i<list.Count; i++) {
            if(null == list[i]) {
              continue;
            }
            list[i].transform.localPosition = pos;
            pos.y -= list[i].Height;
        }
    }
    private void AddNewChatItem(WorldChatMsg chat, bool isLocal = true) {
        
        // An unfinished animation is completed at once: its pending item is parented and shown at
        // startPosition, and every item jumps to its target, so the new targets are computed from
        // settled positions.
        if(null != t && t.Running) {
            t.Stop();
            if(null != curObj) {
                curObj.transform.parent = transform;
                curObj.transform.localScale = Vector3.one;
                curObj.transform.localPosition = startPosition;
                curObj.SetActive(true);
                for(int i=0; i<list.Count; i++) {
                    list[i].transform.localPosition = targetList[i];
                }
                
            }
        }
        // Only local adds reset the scroll view's drag amount; OnNewWorldMsgHandler passes false,
        // so incoming messages leave the reader's scroll position alone.
        if (isLocal) {
            GetComponent<UIScrollView>().SetDragAmount(0.5f,0f,false);
        }

        GameObject go = Scene.SpawnPoolItem("ChatItem");
        UIChatItem item = go.GetComponent<UIChatItem>();
        item.SetText(chat);
        // The new item stays hidden and unparented while the others move; MoveDown reveals it at
        // the end.
        go.SetActive(false);
        float space = item.Height; 
        targetList.Clear();
        // Every existing item targets a spot one new-item height lower. For example, a Height of
        // 40 moves an item at y 247 to y 207.
        Vector3 beginPos = new Vector3(0f,space,0f);
        for(int i=0; i<list.Count; i++) {
            if(null == list[i])  {
                continue;
            }
            targetList.Add(list[i].transform.localPosition-beginPos);
        }
        list.Add(item);
        // The new item takes the top slot, matching its index in list.
        targetList.Add(startPosition);
        curObj = go;
        // Stored in t so that a later add or OnDestroy can stop the animation.
        t = new Task(MoveDown(go), false, true);
    }
    
    /// <summary>
    /// Each frame springs every item toward its target and snaps those within the threshold. The
    /// loop ends when the snapped count reaches list.Count; then the new item is parented, scaled
    /// and shown at startPosition.
    /// </summary>
    private System.Collections.IEnumerator MoveDown(GameObject go) {
        bool isArrvial = false;
        int okNum = 0;
        while(!isArrvial) {
            okNum = 0;
            for(int i=0; i< list.Count; i++) {
                if(null ==list[i] || list[i].transform == null)
                    continue;
                list[i].transform.localPosition = NGUIMath.SpringLerp(list[i].transform.localPosition,targetList[i],strength,RealTime.deltaTime);
                if(threshold >= (targetList[i]-list[i].transform.localPosition).sqrMagnitude) {
                    list[i].transform.localPosition = targetList[i];
                    okNum += 1;
                }
            }
            isArrvial = (okNum >= list.Count);
            yield return null;
        }
        if(null != go) {
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = startPosition;
            go.SetActive(true);
        }
    }
    public void OnNewWorldMsgHandler(WorldChatMsg msg) {
        AddNewChatItem(msg,false);
    }
    /// <summary>
    /// Matches the chat by reference, returns the first matching item to the pool, and removes its
    /// entry in list and targetList at the same index. The remaining items are not moved here.
    /// </summary>
    public void OnWorldMsgDequeueHandler(WorldChatMsg chat) {
        for(int i=0; i<list.Count; i++) {
            if(list[i].chat == chat) {
                Scene.DespawnPoolItem(list[i].tran);
                list.RemoveAt(i);
                if(i < targetList.Count) {
                    targetList.RemoveAt(i);
                }
                break;
            }
        }
    }
    private void OnChatItemSelectedEventHandler(UIChatItem item) {
        // Only one item is highlighted at a time; the previous selection loses its background
        // before the new one is shown.
        if (null != lastItem) {
            lastItem.SetUnSelectedBG();                 
        }
        lastItem = item;
        ShowSelectedItem();
    }
    /// <summary>
    /// 隐藏聊天记录的子菜单
    /// </summary>
    public void HideSelectedItem() {
        if (lastItem != null) {
            lastItem.SetUnSelectedBG();
            functionButton.SetActive (false);            
        }
    }
    /// <summary>
    /// 显示选定聊天记录的子菜单
    /// </summary>
    public void ShowSelectedItem () {
        if (lastItem != null) {
            if(null != functionButton) {
                functionButton.SetActive(false);
            }
            // Anchors the button 12 units left of the item and half its height down in the list's
            // local space, then converts that point to world space for the button. For example, an
            // item at (-164, 247) with Height 40 gives (-176, 227).
            Vector3 FunctionTranPos = lastItem.gameObject.transform.localPosition + new Vector3(-12,-lastItem.Height*0.5f,0);            
            Vector3 FunctionWorldPos = lastItem.gameObject.transform.parent.TransformPoint(FunctionTranPos);
            if(lastItem.chat !=null) {
                // A chat with a positive reportId offers the report view; any other chat offers a
                // visit to the player.
                if(lastItem.chat.reportId > 0) {
                    functionButton = btnView;
                }
                else {
                    functionButton = btnVisit;
                }
            }
            functionButton.transform.position = FunctionWorldPos;
            functionButton.SetActive(true);
            // The scale tween is rewound and replayed on every selection, so the button pops in
            // each time.
            TweenScale scale = functionButton.GetComponent<TweenScale>();
            scale.ResetToBeginning();
            scale.Play(true);
        }
	}
}
