/*
 * Tracks pending asynchronous calls by function name plus sequence id, so a reply can be matched
 * back to its callback. Register stores a wrapped callback with a start time and fires the
 * optional call hook. ReturnCall later looks the entry up and reports elapsed milliseconds through
 * the return hook. It then finds the client's recv_ method by reflection, invokes the callback
 * with it and removes the entry. Exceptions thrown by a callback go to the supplied handler, which
 * rethrows by default.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Thrift;
using Thrift.Async;
using Thrift.Transport;
using Thrift.Protocol;

namespace Thrift.Async
{
    public class CallbackManager
    {
        private Dictionary<string, CallbackInfo> _callbacks;
        private Action<string> funcCall;
        private Action<string, long> funcReturn;
        /// <summary>
        /// Because the default handler rethrows, a callback exception escapes from ReturnCall
        /// unless a handler is supplied.
        /// </summary>
        private Action<Exception> _exceptionHandler = (e) => { throw e; };

        public CallbackManager(Action<string> funcCall = null, Action<string, long> funcReturn = null, Action<Exception> exceptionHandler = null)
        {
            this.funcCall = funcCall;
            this.funcReturn = funcReturn;
            if (exceptionHandler != null)
            {
                this._exceptionHandler = exceptionHandler;
            }
            _callbacks = new Dictionary<string, CallbackInfo>();
        }

        public void Register(string funName, int seqId, AsyncMethodCallback callback, string typeName)
        {
            lock (_callbacks)
            {
                CallbackInfo info = new CallbackInfo();
            
                info.callback = (m, o) =>
                {
                    try
                    {
                        callback(m, o);
                    }
                    catch (Exception e)
                    {
                        _exceptionHandler(e);
                    }
                };
                info.typeName = typeName;
                info.funName = funName;
                info.startTime = GetMilliseconds();
                // The key is the function name with the sequence id appended, so "login" and 7
                // give "login7". Add throws if that key is already pending.
                String key = funName + seqId;
                _callbacks.Add(key, info);

                if (funcCall != null) funcCall(funName);
            }
        }

        public void ReturnCall(string msgName,int msgSeqID,object client)
        {
            CallbackInfo info = GetCallback(msgName, msgSeqID);
            Type funType = client.GetType();

            // If the client's type has no public method with this name, method is null and is
            // still passed to the callback.
            MethodInfo method = funType.GetMethod("recv_" + msgName);//反射获取执行方法
            
            long millicSeconds = GetMilliseconds();

            if (funcReturn != null) funcReturn(info.funName, millicSeconds - info.startTime);

            info.callback(method, client);
            DelCallback(msgName, msgSeqID);
        }

        private long GetMilliseconds()
        {
            // Converting DateTime.Now ticks gives milliseconds since year one; only the difference
            // between two readings is used.
            return (long)TimeSpan.FromTicks(DateTime.Now.Ticks).TotalMilliseconds;
        }


        /// <summary>
        /// Reads under the same lock that Register and DelCallback use.
        /// </summary>
        public CallbackInfo GetCallback(string funName, int seqId)
        {
            String key = funName + seqId;
            lock (_callbacks)
            {
                if (!_callbacks.ContainsKey(key))
                {
                    throw new Exception("找不到对应的callback, fun:" + funName + ",seqId:" + seqId);
                }
                                 
                return _callbacks[key];
            }
        }

        public bool DelCallback(string funName, int seqId)
        {
            bool isRemove;
            lock (_callbacks)
            {
                String key = funName + seqId;
                isRemove = _callbacks.Remove(key);
            }
            return isRemove;
        }
    }


}
