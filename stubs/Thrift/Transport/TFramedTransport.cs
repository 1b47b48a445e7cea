// Stand-in for the Thrift runtime's TFramedTransport: each flush sends one frame (4-byte big-endian
// length + body); reads take whole frames. The game's patch makes writeBuffer and InitWriteBuffer protected.
using System.IO;

namespace Thrift.Transport
{
	public class TFramedTransport : TTransport
	{
		private const int HeaderSize = 4;
		private readonly TTransport transport;
		protected MemoryStream writeBuffer = new MemoryStream(1024);
		private readonly MemoryStream readBuffer = new MemoryStream(1024);

		public TFramedTransport(TTransport transport)
		{
			this.transport = transport;
			InitWriteBuffer();
		}

		public override bool IsOpen
		{
			get { return transport.IsOpen; }
		}

		public override void Open()
		{
			transport.Open();
		}

		public override void Close()
		{
			transport.Close();
		}

		public override int Read(byte[] buf, int off, int len)
		{
			if (readBuffer.Position >= readBuffer.Length)
				ReadFrame();
			return readBuffer.Read(buf, off, len);
		}

		private void ReadFrame()
		{
			byte[] header = new byte[HeaderSize];
			transport.ReadAll(header, 0, HeaderSize);
			int size = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
			byte[] body = new byte[size];
			transport.ReadAll(body, 0, size);
			readBuffer.SetLength(0);
			readBuffer.Write(body, 0, size);
			readBuffer.Position = 0;
		}

		public override void Write(byte[] buf, int off, int len)
		{
			writeBuffer.Write(buf, off, len);
		}

		public override void Flush()
		{
			byte[] buf = writeBuffer.GetBuffer();
			int len = (int)writeBuffer.Length;
			int size = len - HeaderSize;
			buf[0] = (byte)(size >> 24);
			buf[1] = (byte)(size >> 16);
			buf[2] = (byte)(size >> 8);
			buf[3] = (byte)size;
			transport.Write(buf, 0, len);
			InitWriteBuffer();
			transport.Flush();
		}

		/// <summary>Empties the write buffer, leaving room for the frame header.</summary>
		protected void InitWriteBuffer()
		{
			writeBuffer.SetLength(HeaderSize);
			writeBuffer.Seek(0, SeekOrigin.End);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				transport.Dispose();
		}
	}
}
