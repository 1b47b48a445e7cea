namespace Thrift.Transport
{
    public class CallbackData
    {
        public ReadDataCallback callback;
        public int bufferIndex = 0;
        public byte[] buffer = null;
    }
}
