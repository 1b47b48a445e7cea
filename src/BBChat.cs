/*
 * Keeps the world chat list in a queue and saves it per player as JSON in a Log folder under
 * persistent data. Register routes pushed messages into the queue. UpdateChatList loads the saved
 * file once, finds the highest message id and requests history from the server. SendWorldChatMsg
 * and ShareBattle each allow one request in flight and append the message once the server returns
 * its id. Enqueue raises onNewWorldMsgEvent and evicts the oldest entry past limitChat, raising
 * onWorldMsgDequeueEvent. newMsgNum counts unread messages while isShow is false. Save writes the
 * newest limitChat entries, and Delete removes the file.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using LitJson;
using System.IO;
using Thrift.Protocol;
using Thrift.Transport;
using Thrift.Async;
using I2.Loc;

public class BBChat
{
    /// <summary>
    /// Holds messages oldest first. Enqueue trims it, but the file load and history in
    /// UpdateChatList add entries directly with no trimming and no events.
    /// </summary>
    public static Queue<WorldChatMsg> msgChatQueue = new Queue<WorldChatMsg>();

    public static int limitChat = 30;

    /// <summary>
    /// Unread count. RefreshMsgID recomputes it; pushes while hidden, history entries and
    /// successful shares add to it.
    /// </summary>
    public static int newMsgNum = 0;

    public static chat_config chatConfig;

    /// <summary>
    /// Computed lazily as Log/&lt;player id&gt;.txt by UpdateChatList or Save. Until then Delete
    /// does nothing.
    /// </summary>
    public static string mSavePath = string.Empty;

    public static string directory = string.Empty;

    /// <summary>
    /// A value of -1 means the list was never loaded. Afterwards it holds the highest server id
    /// seen. Locally built messages carry -1 and never raise it.
    /// </summary>
    public static long lastMsgId = -1;

    /// <summary>
    /// While true, incoming messages are marked read and are not counted in newMsgNum.
    /// </summary>
    public static bool isShow = false;

    /// <summary>
    /// RealTime.time of the last successful send, or -1 if none. lastSendShareTime throttles
    /// ShareBattle.
    /// </summary>
    public static float lastSendMsgTime = -1f;
    public static float lastSendShareTime = -1f;

    /// <summary>
    /// Message awaiting the server reply. While it is set, further sends are ignored.
    /// </summary>
    static WorldChatMsg sendingChat = null;

    static WorldChatMsg sendingReport = null;

    /// <summary>
    /// Result callback for the pending share. A new ShareBattle call overwrites it.
    /// </summary>
    static OnVoidHandler<bool> onVoidCallback = null;

    public static event OnVoidHandler<WorldChatMsg> onNewWorldMsgEvent;

    public static event OnVoidHandler<WorldChatMsg> onWorldMsgDequeueEvent;

    public static void Register()
    {
        
        // The as-cast drops any payload that is not a new_chat_message.
        Network.NotifyMgr.Register<new_chat_message>(obj =>
        {
            new_chat_message data = obj as new_chat_message;
            if (null != data)
            {
                OnNewWorldMsgHandler(data);
            }
        });
    }

    public static void GetConfig()
    {
        // The config is stored only when the result is non-null. ShareBattle reads
        // chatConfig.Share_interval, so the config must have arrived before a share.
        Network.Client.get_chat_config(delegate(System.Reflection.MethodInfo mi, object obj)
        {
            chat_config config = RpcResult.getResult<chat_config>(mi, obj);
            if (config != null)
            {
                BBChat.chatConfig = config;
            }
        });
    }

    public static void UpdateChatList()
    {
        // This runs once per session, because the first run leaves lastMsgId at 0 or higher.
        if (lastMsgId != -1)
        {
            return;
        }

        if (string.IsNullOrEmpty(mSavePath))
        {
            directory = PathConst.OSPersistDataPath() + "Log";
            mSavePath = directory + "/" + DataManager.Instance().Player.Player_id + ".txt";
            Debug.Log(mSavePath);
        }

        if (File.Exists(mSavePath))
        {
            // The saved list replaces the queue without trimming to limitChat and without raising
            // onNewWorldMsgEvent.
            msgChatQueue.Clear();
            string json = FileHelper.ReadStream(mSavePath);
            List<WorldChatMsg> msgs = JsonMapper.ToObject<List<WorldChatMsg>>(json);
            for (int i = 0; i < msgs.Count; i++)
            {
                msgChatQueue.Enqueue(msgs[i]);
            }
        }
        else if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }

        // If nothing was saved, or every saved id is -1, lastMsgId stays -1 here and becomes 0 for
        // the request.
        RefreshMsgID();
        if (lastMsgId == -1)
        {
            lastMsgId = 0;
        }
        Network.Client.get_chat_history(lastMsgId, delegate(System.Reflection.MethodInfo mi, object obj)
        {
            chat_message_list msgs = RpcResult.getResult<chat_message_list>(mi, obj);
            if (msgs.Message_list.Count == 0)
            {
                return;
            }
            
            // The server list is walked from its last element to its first. Every entry counts as
            // unread regardless of isShow.
            for (int i = msgs.Message_list.Count - 1; i >= 0; i--)
            {
                WorldChatMsg msg = new WorldChatMsg(msgs.Message_list[i]);
                msgChatQueue.Enqueue(msg);
                newMsgNum++;
            }
        });
    }

    public static void OnNewWorldMsgHandler(new_chat_message chat)
    {
        // A message counts as read on arrival only if the chat is showing.
        Enqueue(new WorldChatMsg(chat) { isRead = isShow });
        if (!isShow)
        {
            newMsgNum += 1;
        }
    }

    public static void RefreshMsgID()
    {
        // An empty queue leaves both newMsgNum and lastMsgId unchanged.
        if (null != msgChatQueue && msgChatQueue.Count > 0)
        {
            // The count is rebuilt from scratch. While hidden, unread entries are counted. While
            // shown, every entry is marked read and the count ends at 0.
            newMsgNum = 0;
            foreach (WorldChatMsg chat in msgChatQueue)
            {
                if (!isShow && !chat.isRead)
                {
                    newMsgNum++;
                }

                if (isShow)
                {
                    chat.isRead = true;
                }

                // Entries with id -1 are skipped. For example, ids 5, -1, 9 with lastMsgId 0 give
                // 9.
                if (chat.msgId == -1)
                {
                    continue;
                }

                lastMsgId = chat.msgId > lastMsgId ? chat.msgId : lastMsgId;
            }
        }
    }

    public static void SendWorldChatMsg(WorldChatMsg chat)
    {
        // Null or empty text is ignored, and so is any request made while another send is pending.
        if (null == chat || string.IsNullOrEmpty(chat.msg) || null != sendingChat)
        {
            return;
        }

        sendingChat = chat;
        Network.Client.world_chat(chat.msg, 0, delegate(System.Reflection.MethodInfo mi, object obj)
        {
            // -10000 is the failure marker. The catch has already cleared sendingChat, so the next
            // send can proceed.
            long msgId = -10000;
            try
            {
                msgId = RpcResult.getResult<Int64>(mi, obj);
            }
            catch (chat_exception ex)
            {
                msgId = -10000;
                sendingChat = null;
                chat_errcode code = ex.Error_code;
                if (code == chat_errcode.SEND_CHAT_MESSAGE_QUICKLY)
                {
                    TipShow.MsgTipError(ScriptLocalization.Get("Chat_Tip_1"));
                }
                else
                {
                    TipShow.MsgTipError(ScriptLocalization.Get("Chat_Msg_Send_Failed"));
                }
            }

            if (msgId == -10000)
            {
                return;
            }
            lastMsgId = msgId > lastMsgId ? msgId : lastMsgId;
            lastSendMsgTime = RealTime.time;
            if (null != sendingChat)
            {
                sendingChat.isRead = true;
                sendingChat.msgId = msgId;
                // The sent message is appended with its server id and marked read, and it does not
                // add to newMsgNum.
                Enqueue(sendingChat);
            }
            sendingChat = null;
        });
    }

    public static void ShareBattle(string whatToSay, long reportId, bool isAttack = true, OnVoidHandler<bool> callback = null)
    {
        if (null != sendingReport)
        {
            return;
        }

        // A share is blocked within Share_interval seconds of the last one. For example, with an
        // interval of 60, a last share at 100 and now at 150, the gap of 50 is at most 60, so it
        // is blocked. The first share passes because lastSendShareTime is -1.
        if (RealTime.time - lastSendShareTime <= chatConfig.Share_interval && lastSendShareTime != -1)
        {
            TipShow.MsgTipInfo(ScriptLocalization.Get("Chat_Tip_2"));
            return;
        }

        if (reportId <= 0)
        {
            return;
        }

        string chatShareTitle = string.Empty;
        if (isAttack)
        {
            chatShareTitle = "Chat_Share_Attack";
        }
        else
        {
            chatShareTitle = "Chat_Share_Defend";
        }

        // The server receives the JSON of the localization key plus the player's text. The local
        // copy below holds already-localized text, while receivers localize the key in
        // WorldChatMsg's constructor.
        ShareBattleInfo shareInfo = new ShareBattleInfo();
        shareInfo.key = chatShareTitle;
        shareInfo.whatToSay = whatToSay;
        string msg = string.Empty;
        if (string.IsNullOrEmpty(whatToSay))
        {
            msg = string.Format("{0}", ScriptLocalization.Get(chatShareTitle));
        }
        else
        {
            msg = string.Format("{0}\n{1}", ScriptLocalization.Get(chatShareTitle), whatToSay);
        }
        
        // The time is in whole seconds after TimeUtil.BaseTime, with mCSTimeDiff subtracted,
        // matching what UIChatItem.SetText converts back.
        WorldChatMsg chat = new WorldChatMsg(DataManager.Instance().Player.Player_id, DataManager.Instance().Player.Name,
            (int)(System.DateTime.UtcNow - TimeUtil.BaseTime - TimeUtil.mCSTimeDiff).TotalSeconds, msg, reportId);

        sendingReport = chat;
        onVoidCallback = callback;
        Network.Client.world_chat(JsonMapper.ToJson(shareInfo), reportId, delegate(System.Reflection.MethodInfo mi, object obj)
        {
            long msgId = -10000;
            try
            {
                msgId = RpcResult.getResult<Int64>(mi, obj);
            }
            catch (chat_exception ex)
            {
                msgId = -10000;
                sendingReport = null;
                chat_errcode code = ex.Error_code;
                if (null != onVoidCallback)
                {
                    onVoidCallback(false);
                }
                if (ex.Error_code == chat_errcode.BATTLE_REPORT_EXP)
                {
                    TipShow.MsgTipError(ScriptLocalization.Get("Battle/FailedToReceiveReport"));
                }
                else
                {
                    TipShow.MsgTipError(ScriptLocalization.Get("Share_Battle_Info_Fail"));
                }
            }

            if (msgId == -10000)
            {
                return;
            }
            lastMsgId = msgId > lastMsgId ? msgId : lastMsgId;
            // Unlike SendWorldChatMsg, a share stays unread (isRead false) and increments
            // newMsgNum.
            sendingReport.msgId = msgId;
            lastSendShareTime = RealTime.time;
            Enqueue(sendingReport);
            newMsgNum++;
            
            if (null != onVoidCallback)
            {
                onVoidCallback(true);
                onVoidCallback = null;
            }
            sendingReport = null;
        });
    }

    /// <summary>
    /// Every pushed or sent message enters through here, so listeners see only these, not loaded or
    /// history entries.
    /// </summary>
    private static void Enqueue(WorldChatMsg chat)
    {
        if (null == chat)
        {
            return;
        }
        msgChatQueue.Enqueue(chat);
        
        if (null != onNewWorldMsgEvent)
        {
            onNewWorldMsgEvent(chat);
        }
        
        // Only one entry is evicted. A queue already past the cap from UpdateChatList stays at its
        // size rather than shrinking to limitChat.
        if (msgChatQueue.Count > limitChat)
        {
            Dequeue();
        }
    }

    public static void Save()
    {
        // player doesn't exist
        if (null == DataManager.Instance().Player)
        {
            return;
        }

        // The oldest entries beyond the cap are skipped. With 35 queued and a limit of 30, i=1..5
        // give 34..30, all at least 30, so those are skipped and the newest 30 are kept.
        int i = 0;
        List<WorldChatMsg> lastMsgs = new List<WorldChatMsg>();
        foreach (var msg in msgChatQueue)
        {
            i++;
            if (msgChatQueue.Count - i >= limitChat)
            {
                continue;
            }
            lastMsgs.Add(msg);
        }
        
        string json = JsonMapper.ToJson(lastMsgs);
        if (string.IsNullOrEmpty(mSavePath))
        {
            directory = PathConst.OSPersistDataPath() + "Log";
            mSavePath = directory + "/" + DataManager.Instance().Player.Player_id + ".txt";
        }
        Debug.Log(mSavePath);

        // An existing file is deleted and then rewritten. Otherwise the directory is created if
        // needed.
        if (File.Exists(mSavePath))
        {
            File.Delete(mSavePath);
        }
        else if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }
        FileHelper.WriteStream(mSavePath, json);
    }

    public static void Delete()
    {
        if (string.IsNullOrEmpty(mSavePath))
        {
            return;
        }

        if (File.Exists(mSavePath))
        {
            File.Delete(mSavePath);
        }
    }

    static void Dequeue()
    {
        // This is only called when Count exceeds limitChat, so the queue is never empty here.
        WorldChatMsg msg = msgChatQueue.Dequeue();
        if (null != onWorldMsgDequeueEvent)
        {
            onWorldMsgDequeueEvent(msg);
        }
    }
}

/// <summary>
/// JSON payload of a shared battle message: a localization key and optional player text.
/// </summary>
public class ShareBattleInfo
{
    public string key;
    public string whatToSay;
}

/// <summary>
/// One chat entry, also serialized by LitJson for the save file. A msgId of -1 marks a locally
/// built message without a server id.
/// </summary>
public class WorldChatMsg
{
    public long playerId;

    public string playerName;

    public int time;

    public string msg;

    public long msgId;

    public long reportId;

    public bool isRead;

    public WorldChatMsg(new_chat_message chat)
    {
        playerId = chat.Player_id;
        playerName = chat.Player_name;
        time = chat.Send_time;
        msg = chat.Message;
        msgId = chat.Message_id;
        reportId = chat.Report_id;
        // For a shared report the text is the JSON payload. It becomes the localized title in
        // [00ff00]…[-] colour markup, followed by the player's text on a new line when present.
        if (reportId > 0)
        {
            try
            {
                ShareBattleInfo shareInfo = JsonMapper.ToObject<ShareBattleInfo>(msg);
                if (string.IsNullOrEmpty(shareInfo.whatToSay))
                {
                    msg = string.Format("[00ff00]{0}[-]", ScriptLocalization.Get(shareInfo.key));
                }
                else
                {
                    msg = string.Format("[00ff00]{0}[-]\n{1}", ScriptLocalization.Get(shareInfo.key), shareInfo.whatToSay);
                }
            }
            catch (Exception)
            {
                //兼容以前的聊天数据
                if (msg == "Chat_Share_Attack" || msg == "Chat_Share_Defend")
                {
                    // Such entries carry a bare key instead of JSON. Only these two keys are
                    // localized, and any other text is shown as is.
                    msg = string.Format("[00ff00]{0}[-]", ScriptLocalization.Get(msg));
                }
                LogDebug.Log("old chat version");
            }
        }
    }

    public WorldChatMsg(long playerId, string playerName, int time, string msg, long reportId = 0)
    {
        this.playerId = playerId;
        this.playerName = playerName;
        this.time = time;
        this.msg = msg;
        // The id stays -1 until the send callback in BBChat assigns the server id.
        this.msgId = -1;
        this.reportId = reportId;
    }

    /// <summary>
    /// LitJson's ToObject uses this parameterless constructor when loading the saved list.
    /// </summary>
    public WorldChatMsg()
    {
    }
}
