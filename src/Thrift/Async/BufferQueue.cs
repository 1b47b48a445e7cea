/*
 * Keeps received byte buffers and exceptions together in one first-in, first-out queue, so a
 * consumer pops them in arrival order. Each push and pop locks on the queue itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;

namespace Thrift.Async
{
    public class BufferQueue
    {
        protected Queue<object> queue;

        public BufferQueue()
        {
            queue = new Queue<object>();
        }

        public void push(Exception e)
        {
            lock (queue)
            {
                queue.Enqueue(e);
            }
        }

        public void push(byte[] buffer)
        {
            lock (queue)
            {
                queue.Enqueue(buffer);
            }
        }

        public object pop()
        {
            lock (queue)
            {
                // An empty queue returns null instead of throwing, so callers must test for null
                // before casting to byte[] or Exception.
                if (queue.Count == 0) return null;

                return queue.Dequeue();
            }
        }

        public int Count
        {
            get { return queue.Count; }
        }

    }



}
