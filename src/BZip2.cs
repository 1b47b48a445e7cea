/*
 * Round-trips text through BZip2 and Base64: Compress turns the string into bytes, compresses them
 * in memory and returns Base64, while DeCompress undoes each step, so its input must be Base64 of
 * BZip2 data.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.BZip2;
using System.Text;

/// <summary>
/// Text compress/decompress with base64
/// </summary>
public class BZip2 
{
    public BZip2()
    {
    }
    public string Compress(string data)
    {
        // Both methods use Encoding.Default, so text round-trips only if that encoding can
        // represent it.
        Byte[] bytes = Encoding.Default.GetBytes(data);
        MemoryStream memoryStream = new MemoryStream();
        Stream stream = new BZip2OutputStream(memoryStream);
        try
        {
            stream.Write(bytes,0,bytes.Length);
        }
        finally
        {
            stream.Close();
            memoryStream.Close();
        }

        // MemoryStream.ToArray still returns the bytes after Close, and closing the BZip2 stream
        // first ends the compressed data.
        return Convert.ToBase64String(memoryStream.ToArray());
    }
    public string DeCompress(string data)
    {
        string result = string.Empty;

        Byte[] bytes = Convert.FromBase64String(data);

        MemoryStream memoryStream = new MemoryStream(bytes);
        Stream stream = new BZip2InputStream(memoryStream);
        
        StreamReader streamReader = new StreamReader(stream, Encoding.Default);
        try
        {
            result = streamReader.ReadToEnd();
        }
        finally
        {
            stream.Close();
            memoryStream.Close();
        }

        return result;
    }
}
