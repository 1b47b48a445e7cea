/*
 * Relays between a network object and game code: Connect builds a SecureNetwork and gives it
 * handlers that forward RPC call and return notices to subscribed listeners. Results can be posted
 * from any thread through addCallback. They are queued under a lock and taken one per FixedUpdate
 * on the Unity thread, where a bool starts the heartbeat and runs the connect callback, and an
 * Exception goes to the exception callback. FixedUpdate then calls Process on the network each
 * step, until Release or OnDestroy destroys the network and sets it to null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Timers;
using static ZentafenRpc;
using Thrift.Async;
using UnityEngine;

public class Network : MonoBehaviour // 네트워크 쓰래드와 클라이언트 사이의 호출과 회신값을 콜백으로 처리하는 중계역할을 한다.
{
    /// <summary>
    /// Null before Connect and after Release or OnDestroy; FixedUpdate does nothing while it is
    /// null.
    /// </summary>
    public static INetwork network;

    protected static System.Action<Exception> exceptionCallback;
    protected static System.Action connectCallback;

    private static Timer heartbeatTimer;

    /// <summary>
    /// Written through addCallback and read by takeCallback, each under a lock on this queue;
    /// FixedUpdate acts only on bool and Exception entries and drops any other type.
    /// </summary>
    protected static Queue<object> callbackList = new Queue<object>();
    private static float lastTime = -1;
    protected static event Action<string> rpcCall;
    protected static event Action<string, long> rpcReturn;

    /// <summary>
    /// Given to the network at Connect; it reads the event at call time, so listeners added after
    /// Connect still receive calls.
    /// </summary>
    private static System.Action<string> rpcCallHandler = new System.Action<string>((funName) =>
    {
        if (Network.rpcCall != null)
        {
            Network.rpcCall(funName);
        }
    });

    private static System.Action<string, long> rpcReturnHandler = (funName, timeElapse) =>
    {
        if (Network.rpcReturn != null)
        {
            Network.rpcReturn(funName, timeElapse);
        }
    };

    /// <summary>
    /// Passed with each heartbeat request; it ignores the reply.
    /// </summary>
    private static Thrift.Async.AsyncMethodCallback disconnectCallback = new AsyncMethodCallback(delegate (System.Reflection.MethodInfo mi, object obj)
    {
    });

    public static void Connect(string host, int port, System.Action<Exception> ecb, System.Action _connectCallback)
    {
        exceptionCallback = ecb;
        connectCallback = _connectCallback;
        // A result still queued belongs to an earlier, released connection, not to this one.
        lock (callbackList)
        {
            callbackList.Clear();
        }
        network = new SecureNetwork();
        // The host is trimmed so surrounding whitespace does not reach the connection call.
        network.Connect(host.Trim(), port, ecb, rpcCallHandler, rpcReturnHandler);
    }

    public static NetworkAdapter Client
    {
        get { return NetworkAdapter.Instance; }
    }

    public static AsyncClient RpcClient
    {
        // Reads network without a null check; IsReady tests network before reaching this.
        get { return network.GetClient(); }
    }

    public static bool IsReady
    {
        get
        {
            // The checks run in order so each earlier one guards the access in the next.
            if (network == null)
            {
                LogDebug.Log("network is null.");
                return false;
            }

            if (!network.IsOpen)
            {
                LogDebug.Log("IsOpen is false.");
                return false;
            }

            if (RpcClient == null)
            {
                LogDebug.Log("RpcClient is null.");
                return false;
            }

            return true;
        }
    }

    public static NotificationManager NotifyMgr
    {
        get
        {
            if (network != null)
            {
                return network.GetNotifyMgr();
            }

            return null;
        }
    }

    public static void Release()
    {
        // The notification manager is released first, because NotifyMgr returns null once network
        // is cleared below.
        if (NotifyMgr != null)
        {
            NotifyMgr.Release();
        }

        if (network != null)
        {
            network.Destroy();
            network = null;
        }
    }

    public static void addRpcCallListener(System.Action<string> callback)
    {
        rpcCall += callback;
    }

    public static void remomveRpcCallListener(System.Action<string> callback)
    {
        rpcCall -= callback;
    }

    public static void addRpcReturnListener(System.Action<string, long> callback)
    {
        rpcReturn += callback;
    }

    public static void remomveRpcReturnListener(System.Action<string, long> callback)
    {
        rpcReturn -= callback;
    }

    public static void EnableHearbeat()
    {
        LogDebug.Log("enable heartbeat.");

        // Stops the previous timer so a second call, such as after reconnecting, does not leave
        // two timers firing.
        if (heartbeatTimer != null)
        {
            heartbeatTimer.Stop();
        }

        // 60 * 1000 ms gives one heartbeat per minute; System.Timers.Timer raises Elapsed on a
        // thread-pool thread.
        heartbeatTimer = new Timer(60 * 1000);
        heartbeatTimer.Elapsed += new ElapsedEventHandler(heartbeatTimer_Elapsed);
        heartbeatTimer.Start();
    }

    public static void DisableHearbeat()
    {
        LogDebug.Log("disable heartbeat.");

        if (heartbeatTimer != null)
        {
            heartbeatTimer.Stop();
        }
    }

    private static void heartbeatTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
        // 서버로 heartbeat 요청보냄
        Client.heartbeat(disconnectCallback);
    }


    // Use this for initialization
    void Start()
    {
    }

    void FixedUpdate()
    {
        if (network == null)
            return;

        // Only one result is handled per fixed step, so three queued results take three steps.
        object result = takeCallback();
        if (result != null)
        {
            if (result is bool)
            {
                EnableHearbeat();
                connectCallback();
            }
            else if (result is Exception)
            {
                exceptionCallback((Exception)result);
            }
        }

        // Checked again because a callback above may have called Release and cleared network.
        if (network != null) network.Process();
    }

    private void OnDestroy()
    {
        if (network != null)
        {
            network.Destroy();
            network = null;
        }
    }

    /// <summary>
    /// Lets any thread hand a connect result or exception to the Unity thread.
    /// </summary>
    public static void addCallback(object param)
    {
        lock (callbackList)
        {
            callbackList.Enqueue(param);
        }
    }

    /// <summary>
    /// Returns null for an empty queue, which FixedUpdate treats as nothing to handle.
    /// </summary>
    public object takeCallback()
    {
        lock (callbackList)
        {
            if (callbackList.Count == 0)
            {
                return null;
            }
            else
            {
                return callbackList.Dequeue();
            }
        }
    }
}
