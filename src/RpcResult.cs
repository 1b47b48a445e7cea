/*
 * Decrypts one incoming buffer and dispatches it. Notifications go to a handler registered under
 * the message name. Replies are matched by name and sequence id to a pending call. Both paths
 * build their result object by reflection from a type name stored with the handler, looked up in
 * the executing assembly. The getResult helpers invoke a reflected method and surface the
 * innermost exception rather than the reflection wrapper.
 */
using System.Reflection;

public class RpcResult
{
	public static void process(byte[] buffer, Thrift.Async.CallbackManager callbackMgr, Thrift.Async.NotificationManager notifyMgr)
	{
		// The whole buffer is decrypted first; both branches then parse the plaintext res.
		byte[] res = Thrift.Transport.TSecureTransport.Decrypt(buffer);
		Thrift.Transport.TMemoryBuffer m = new Thrift.Transport.TMemoryBuffer(res);
		Thrift.Protocol.TBinaryProtocol p = new Thrift.Protocol.TBinaryProtocol (m as Thrift.Transport.TTransport);
		Thrift.Protocol.TMessage msg = p.ReadMessageBegin ();
		if (msg.Type == Thrift.Protocol.TMessageType.Notification)
		{
  			string name = msg.Name;
  			Thrift.Async.NotifycationCallback callback = notifyMgr.GetCallback (name);
  			// A notification with no registered handler is dropped after its header is read.
  			if (callback != null)
  			{
	  			object obj = ReadStruct (p, callback.typeName);
				p.ReadMessageEnd ();
				callback.callback(obj);
  			}
		}
		else
		{
			// The header was read only to learn Name and SeqID. The reply object then re-reads the
			// decrypted buffer from its start through a fresh protocol, so its constructor sees
			// the message header too.
			p.ReadMessageEnd();

			Thrift.Transport.TMemoryBuffer mm = new Thrift.Transport.TMemoryBuffer (res);
			Thrift.Protocol.TBinaryProtocol input = new Thrift.Protocol.TBinaryProtocol(mm as Thrift.Transport.TTransport);
			var asm = Assembly.GetExecutingAssembly();
			object[] args = new object[] {input};

			Thrift.Async.CallbackInfo callbackInfo = callbackMgr.GetCallback (msg.Name, msg.SeqID);
			// ignoreCase is true, so the type name matches case-insensitively; the constructor
			// chosen is the one taking the single protocol argument.
			var result = asm.CreateInstance (callbackInfo.typeName, true, BindingFlags.Default, null, args, null, null);

			callbackMgr.ReturnCall (msg.Name, msg.SeqID, result);
		}
	}

	public static T getResult<T>(MethodInfo mi, object client)
	{
        try
        {
            return (T)mi.Invoke(client, null);
        }
        catch(TargetInvocationException e)
        {
			// GetBaseException follows InnerException to the innermost error, so callers catch the
			// original exception type; throw ex records this method as the throw site.
			System.Exception ex = e.GetBaseException ();
			throw ex;
        }
	}

	public static void getResult(MethodInfo mi, object client)
	{
		try
		{
	        mi.Invoke(client, null);
		}
        catch(TargetInvocationException e)
        {
			System.Exception ex = e.GetBaseException ();
			throw ex;
        }
	}

	/// <summary>
	/// Only field id 0 holding a struct is kept; any other id or type is skipped. If no such field
	/// appears before Stop, the method returns null.
	/// </summary>
	public static object ReadStruct(Thrift.Protocol.TProtocol iprot, string typeName)
    {
        iprot.ReadStructBegin();
		Thrift.Protocol.TField field;
		object result = null;
        while (true)
        {
            field = iprot.ReadFieldBegin();
            if (field.Type == Thrift.Protocol.TType.Stop)
            {
                break;
            }
            switch (field.ID)
            {
                case 0:
                    if (field.Type == Thrift.Protocol.TType.Struct)
                    {
                    	var asm = Assembly.GetExecutingAssembly();
                    	// typeName must name a TBase type in this assembly with a parameterless
                    	// constructor; this CreateInstance overload matches case-sensitively.
                    	var notifyResult = asm.CreateInstance(typeName) as Thrift.Protocol.TBase;
                        notifyResult.Read(iprot);
                        result = notifyResult;
                    }
                    else
                    {
                        Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    }
                    break;
                default:
                    Thrift.Protocol.TProtocolUtil.Skip(iprot, field.Type);
                    break;
            }

            iprot.ReadFieldEnd();
        }
		iprot.ReadStructEnd();
		return result;
    }
}
