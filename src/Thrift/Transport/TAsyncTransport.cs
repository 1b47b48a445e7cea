using System;
using System.Net.Sockets;
using System.IO;
using Thrift.Async;
using Thrift;
using Thrift.Transport;


namespace Thrift.Transport
{
    /// <summary>
    /// Thrift.Transport 传输协议
    /// header 4字节： int类型， 标识消息体的大小
    /// body   消息体
    /// </summary>
    public class TAsyncTransport : TFramedTransport
    {
        protected TcpClient client = null;
        protected NetworkStream stream = null;

        protected BufferQueue queue;

        public TAsyncTransport(TSocket transport, BufferQueue queue)
            : base(transport)
        {
            this.client = transport.TcpClient;
            this.queue = queue;
        }


        /// <summary>
        /// 开始异步读取
        /// </summary>
        public void StartReadProtocol()
        {
            ReadProtocol();
        }


        private void ReadProtocol()
        {
            if (this.stream == null)
            {
                this.stream = this.client.GetStream();
            }


            int size = 4;
            byte[] buffer = new byte[size];
            readData(buffer, size, () =>
            {
                int bodySize = GetSize(buffer);
                if (bodySize <= 0)
                {
                    return;
                }
                LogDebug.Log("*******read protocol, bodySize:" + bodySize);

                byte[] bodyBuf = new byte[bodySize];
                readData(bodyBuf, bodySize, () =>
                {
                    LogDebug.Log("*******read protocol, bodyBuf:" + bodyBuf);
                    this.queue.push(bodyBuf);

                    ReadProtocol();
                });

            });
        }

        protected void readData(byte[] buffer, int size, ReadDataCallback callback)
        {
            LogDebug.Log("*******start read data");

            CallbackData cd = new CallbackData();
            cd.buffer = buffer;
            cd.callback = callback;
            try
            {
                this.stream.BeginRead(buffer, cd.bufferIndex, size, onReadDataCallback, cd);
            }
            catch (System.Exception e)
            {
                this.queue.push(e);
            }
        }

        private void onReadDataCallback(IAsyncResult ar)
        {
            LogDebug.Log("*******onReadDataCallback");

            CallbackData cd = (CallbackData)ar.AsyncState;
            byte[] buffer = cd.buffer;

            int reads;
            try
            {
                reads = this.stream.EndRead(ar);
            }
            catch (System.Exception e)
            {
                this.queue.push(e);
                return;
            }
            if (reads <= 0)
            {
                this.queue.push(new TTransportException(TTransportException.ExceptionType.EndOfFile, "Cannot read data, Remote side has closed"));
                return;
            }


            cd.bufferIndex += reads;
            int remainSize = buffer.Length - cd.bufferIndex;
            if (remainSize > 0)
            {
                this.stream.BeginRead(buffer, cd.bufferIndex, remainSize, onReadDataCallback, cd);
            }
            else if (remainSize == 0)
            {
                cd.callback();
            }
        }



        public override int Read(byte[] buf, int off, int len)
        {
            ///
            /// 不开放这个接口
            /// 
            return 0;
        }

        
        protected int GetSize(byte[] buffer)
        {

            if (buffer.Length < 4)
            {
                throw new ArgumentOutOfRangeException("buffer", buffer, "buffer length less 4 byte");
            }

            Int32 size = ((buffer[0] & 0xff) << 24) | ((buffer[1] & 0xff) << 16) |
                            ((buffer[2] & 0xff) << 8) | ((buffer[3] & 0xff));
            return size;
        }



        /// <summary>
        /// Flushes the frame; IO errors are pushed to the queue.
        /// </summary>
        public override void Flush()
        {
            try
            {
                base.Flush();
            }
            catch (IOException e)
            {
                this.queue.push(e);
            }
        }
    }

}
