using System;
using System.Net.Sockets;
using System.IO;
using System.Threading;
using Thrift.Async;


namespace Thrift.Transport
{
    /// <summary>
    /// Thrift.Transport 传输协议
    /// header 4字节： int类型， 标识消息体的大小
    /// body   消息体
    /// </summary>
    public class TATransport : TFramedTransport
    {
        /// <summary>
        /// header 是指message体的内容长度
        /// </summary>
        private const int header_size = 4;

        protected TcpClient client = null;
        protected NetworkStream stream = null;

        protected BufferQueue queue;

        public TATransport(TSocket transport, BufferQueue queue)
            : base(transport)
        {
            this.client = transport.TcpClient;
            this.queue = queue;
        }


        /// <summary>
        /// 开启一个读取线程
        /// </summary>
        public void StartReadProtocol()
        {
            Thread thread = new Thread(ReadProtocol);
            thread.Start();
        }

        private void ReadProtocol()
        {
            ///
            /// 基于Thrift.Transport 协议的传输格式
            /// header 4字节  int类型， 标识message体的大小
            /// body   message体
            /// 
            while (true)
            {
                if (this.stream == null)
                {
                    try
                    {
                        this.stream = this.client.GetStream();
                    }
                    catch (Exception e) when (e is ObjectDisposedException || e is InvalidOperationException)
                    {
                        // closed on this side (Network.Release) before the reader began
                        break;
                    }
                }

                int bodySize = ReadBodySize();
                if (bodySize <= 0)
                {

                    break;
                }


                byte[] bodyBuf = ReadBodyContent(bodySize);
                if (bodyBuf == null)
                {

                    break;
                }


                this.queue.push(bodyBuf);
            }
        }




        private int ReadBodySize()
        {

            byte[] buffer = ReadBuffer(header_size);
            if (buffer == null)
            {

                return -1;
            }

            return GetSize(buffer);
        }


        private byte[] ReadBodyContent(int size)
        {

            return ReadBuffer(size);
        }



        private byte[] ReadBuffer(int size)
        {

            byte[] buffer = new byte[size];

            Int32 index = 0;
            int reads = 0;
            while (index < size)
            {

                try
                {

                    reads = this.stream.Read(buffer, index, size - index);
                    if (reads <= 0)
                    {

                        this.queue.push(new IOException("server socket close"));
                        return null;
                    }
                    index += reads;
                }
                catch (IOException e)
                {

                    this.queue.push(e);
                    return null;
                }
                catch (Exception e) when (e is ObjectDisposedException || e is InvalidOperationException)
                {
                    // closed on this side (Network.Release): the reader ends quietly
                    return null;
                }
            }

            return buffer;
        }


        public override Int32 Read(byte[] buf, Int32 off, Int32 len)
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
