/*
 * Pairs a notification callback with the type name recorded at registration.
 */
using System;

namespace Thrift.Async
{
    public class NotifycationCallback
    {

        public NotifycationMethodCallback callback { get; set; }

        public String typeName { get; set; }
    }
}
