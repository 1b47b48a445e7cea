using System;
using System.IO;

using ICSharpCode.SharpZipLib.Core;

namespace ICSharpCode.SharpZipLib.BZip2
{
	/// <summary>
	/// Helper processor class for the BZip2 algorithm.
	/// </summary>
	public static class BZip2
	{
		/// <summary>
		/// Decompresses the inStream to the outStream.
		/// </summary>
		/// <param name="inStream">The input stream.</param>
		/// <param name="outStream">The output stream.</param>
		/// <param name="isStreamOwner">True if the Stream's source should be closed after decompressing.</param>
		public static void Decompress(Stream inStream, Stream outStream, bool isStreamOwner)
		{
			// Checked before the try, so a null stream closes nothing.
			if (inStream == null || outStream == null) {
				throw new Exception("Null Stream");
			}
			
			try {
				using (BZip2InputStream bis = new BZip2InputStream(inStream)) {
		            // Set before copying so disposing bis also closes inStream when owned.
		            bis.IsStreamOwner = isStreamOwner;
					StreamUtils.Copy(bis, outStream, new byte[4096]);
				}
			} finally {
				// Runs even when the copy throws; the output stream is closed only for an owner.
				if (isStreamOwner) {
					outStream.Close();
				}
			}
		}

		/// <summary>
		/// Compresses the inStream to the outStream.
		/// </summary>
		/// <param name="inStream">The input stream.</param>
		/// <param name="outStream">The output stream.</param>
		/// <param name="isStreamOwner">True if the Stream's source should be closed after decompressing.</param>
		/// <param name="level">The compression level.</param>
		public static void Compress(Stream inStream, Stream outStream, bool isStreamOwner, int level)
		{
			if (inStream == null || outStream == null) {
				throw new Exception("Null Stream");
			}
			
			try {
				using (BZip2OutputStream bos = new BZip2OutputStream(outStream, level)) {
                    bos.IsStreamOwner = isStreamOwner;
					StreamUtils.Copy(inStream, bos, new byte[4096]);
				}
			} finally {
				// Input is closed here, while bos closes outStream on dispose when owning.
				if (isStreamOwner) {
					inStream.Close();
				}
			}
		}
	}
}
