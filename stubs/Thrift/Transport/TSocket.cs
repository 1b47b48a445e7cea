// Stand-in for the Thrift runtime's TSocket: a TCP client transport (with the game's patches: public
// TcpClient, Host, Port, protected streams, virtual Open).
using System.IO;
using System.Net.Sockets;

namespace Thrift.Transport
{
	public class TSocket : TTransport
	{
		private TcpClient client;
		private readonly string host;
		private readonly int port;
		protected Stream inputStream;
		protected Stream outputStream;

		public TSocket(string host, int port)
			: this(host, port, 0)
		{
		}

		public TSocket(string host, int port, int timeout)
		{
			this.host = host;
			this.port = port;
			client = new TcpClient();
			client.ReceiveTimeout = client.SendTimeout = timeout;
			client.NoDelay = true;
		}

		public TcpClient TcpClient
		{
			get { return client; }
		}

		public string Host
		{
			get { return host; }
		}

		public int Port
		{
			get { return port; }
		}

		public override bool IsOpen
		{
			get { return client != null && client.Connected; }
		}

		public override void Open()
		{
			if (IsOpen)
				throw new TTransportException(TTransportException.ExceptionType.AlreadyOpen, "Socket already connected");
			if (string.IsNullOrEmpty(host))
				throw new TTransportException(TTransportException.ExceptionType.NotOpen, "Cannot open null host");
			if (port <= 0)
				throw new TTransportException(TTransportException.ExceptionType.NotOpen, "Cannot open without port");
			// After Close has set client to null, this call fails, while the library's TSocket
			// makes a new TcpClient first; the connect here also ignores the timeout, which the
			// library applies to connecting too.
			client.Connect(host, port);
			inputStream = client.GetStream();
			outputStream = client.GetStream();
		}

		public override void Close()
		{
			if (client != null)
			{
				client.Close();
				client = null;
			}
			inputStream = null;
			outputStream = null;
		}

		public override int Read(byte[] buf, int off, int len)
		{
			if (inputStream == null)
				throw new TTransportException(TTransportException.ExceptionType.NotOpen, "Cannot read from null inputstream");
			return inputStream.Read(buf, off, len);
		}

		public override void Write(byte[] buf, int off, int len)
		{
			if (outputStream == null)
				throw new TTransportException(TTransportException.ExceptionType.NotOpen, "Cannot write to null outputstream");
			outputStream.Write(buf, off, len);
		}

		public override void Flush()
		{
			if (outputStream == null)
				throw new TTransportException(TTransportException.ExceptionType.NotOpen, "Cannot flush null outputstream");
			outputStream.Flush();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Close();
		}
	}
}
