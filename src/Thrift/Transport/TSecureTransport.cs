/*
 * Encrypts each outgoing message with AES before the framed write. Flush drops the 4 bytes
 * reserved at the start of the write buffer, encrypts the rest, writes it again and sends it. An
 * IOException is queued rather than thrown.
 */
using Thrift.Transport;
using Thrift.Async;

namespace Thrift.Transport
{
	public class TSecureTransport : TATransport
	{
		protected static byte[] AesKey;
		protected static byte[] AesVector;
		protected static AES aes;
		public TSecureTransport(TSocket socket, BufferQueue queue,byte[] key,byte[] iv)
			:base(socket,queue)
		{
			// aes is static, so each new instance replaces the cipher used by all instances and by
			// Decrypt.
			aes = new AES (key, iv);
		}

		public override void Flush ()
		{
			try {
				byte[] buf = writeBuffer.GetBuffer ();
				int offset = (int)writeBuffer.Length;
				byte[] orig = new byte[offset-4];
				for (int i = 0; i < offset-4; i++)
				{
					orig[i] = buf[i+4];
				}
				byte[] encrypted = Encrypt(orig, 0, orig.Length);

				InitWriteBuffer ();

				Write(encrypted);
				base.Flush();
			}catch (System.IO.IOException ex) {
				queue.push(ex);
			}
		}
		byte[] Encrypt(byte[] data, int start, int len)
		{
			return aes.Encrypt (data, start, len);
		}
		public static byte[] Decrypt(byte[] encrypted)
		{
			return aes.Decrypt (encrypted);
		}
	}
	
}
