/*
 * Maps notification names to callbacks so incoming notifications can be dispatched by name. One
 * Register overload takes an explicit name. The other keys the entry by the type argument's name,
 * which both overloads also store as typeName. GetCallback logs an error and returns null for an
 * unknown name. DelCallback removes one entry and Release clears them all.
 */
using System;
using System.Collections.Generic;

namespace Thrift.Async
{
    public class NotificationManager
    {
        protected Dictionary<string, NotifycationCallback> _callbacks;

        public NotificationManager()
        {
            _callbacks = new Dictionary<string, NotifycationCallback>();
        }

        public void Register<T>(string notificationName, NotifycationMethodCallback callback)
        {
            lock (_callbacks)
            {
                NotifycationCallback info = new NotifycationCallback();
                info.callback = callback;
                info.typeName = typeof(T).ToString();
                // Dictionary.Add throws on a duplicate name, so a name must be unregistered before
                // it is registered again.
                _callbacks.Add(notificationName, info);
                LogDebug.Log("******register:" + info.typeName);
            }

        }

        public void Register<T>( NotifycationMethodCallback callback)
        {
            lock (_callbacks)
            {
                NotifycationCallback info = new NotifycationCallback();
                info.callback = callback;
                info.typeName = typeof(T).ToString();
                // typeof(T).ToString() gives the namespace-qualified name, so a type Foo in
                // namespace Game is keyed as "Game.Foo".
                _callbacks.Add(info.typeName, info);
                LogDebug.Log("******register:" + info.typeName);
            }

        }

        public NotifycationCallback GetCallback(String notificationName)
        {
            LogDebug.Log("******notify:" + notificationName);
            if (!_callbacks.ContainsKey(notificationName))
            {
                LogDebug.LogError(string.Format("找不到{0}的回调", notificationName.ToString()));
                return null;
            }

            return _callbacks[notificationName];
        }

        public bool DelCallback(string notificationName)
        {
            bool isRemove;
            lock (_callbacks)
            {
                isRemove = _callbacks.Remove(notificationName);
                LogDebug.Log("UnRegister:"+notificationName);
            }
            return isRemove;
        }


        public void Release()
        {
            if (_callbacks != null)
            {
                _callbacks.Clear();
                LogDebug.Log("Clear callbacks");
            }
        }
    }
}
