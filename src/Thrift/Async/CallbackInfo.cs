/*
 * Holds a pending call's callback, its names and its start time in milliseconds for timing the
 * return.
 */
using System;

namespace Thrift.Async
{
    public class CallbackInfo
    {
        public AsyncMethodCallback callback { get; set; }

        public String typeName { get; set; }

        public String funName { get; set; }

        public long startTime { get; set; }
    }
}
