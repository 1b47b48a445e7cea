/*
 * Implements a Thrift transport over an in-memory stream so objects can be turned into bytes and
 * back again. Serialize writes an object through a binary protocol into a fresh buffer and returns
 * its bytes. DeSerialize wraps the given bytes and reads an object out of them.
 */
using System;
using Thrift.Protocol;
using System.IO;
using System.Reflection;

namespace Thrift.Transport
{
	/// <summary>
	/// MemoryBuffer is an in-memory TTransport implementation.
	/// </summary>
	public class TMemoryBuffer : TTransport
	{

		private readonly System.IO.MemoryStream byteStream;

		private bool _IsDisposed;

		/// <summary>
		/// Constructor.
		/// </summary>
		public TMemoryBuffer ()
		{
			byteStream = new System.IO.MemoryStream ();
		}

		public TMemoryBuffer (byte[] buf)
		{
			// Reads and writes share one stream position, which starts at 0, so wrapped bytes are
			// read from the beginning.
			byteStream = new System.IO.MemoryStream (buf);
		}


		public override void Open ()
		{
		}

		public override void Close ()
		{
		}

		public override int Read (byte[] buf, int off, int len)
		{
			return byteStream.Read (buf, off, len);
		}

		public override void Write (byte[] buf, int off, int len)
		{
			byteStream.Write (buf, off, len);
		}


		// sugar.
		public byte[] GetBuffer ()
		{
			// ToArray copies only the bytes written, not the stream's whole internal capacity.
			return byteStream.ToArray ();
		}

		public override bool IsOpen {
			get {
				return true;
			}
		}

		public static byte[] Serialize (TAbstractBase s)
		{
			TMemoryBuffer trans = new TMemoryBuffer ();
			TBinaryProtocol prot = new TBinaryProtocol (trans);
			s.Write (prot);
			return trans.GetBuffer ();
		}

		public static T DeSerialize<T> (byte[] buf) where T : TAbstractBase
		{
			TMemoryBuffer trans = new TMemoryBuffer (buf);
			TBinaryProtocol prot = new TBinaryProtocol (trans);

			Type type = typeof(T);
			// TBase types are created with their parameterless constructor and filled by an
			// instance Read. Any other type must provide a public static Read that takes the
			// protocol.
			if (typeof(TBase).IsAssignableFrom (type)) {
				MethodInfo read = type.GetMethod ("Read", BindingFlags.Public | BindingFlags.Instance);
				T s = Activator.CreateInstance<T> ();
				read.Invoke (s, new object[]{ prot });
				return s;
			} else {
				MethodInfo read = type.GetMethod ("Read", BindingFlags.Static | BindingFlags.Public);
				return (T)read.Invoke (null, new object[]{ prot });
			}
		}

		protected override void Dispose (bool disposing)
		{
			if (!_IsDisposed && disposing) {
				if (byteStream != null)
					byteStream.Dispose ();
			}
			_IsDisposed = true;
		}
	}
}
