using System;
using Thrift.Protocol;
using Thrift.Transport;

namespace Thrift.Server
{
  /// <summary>
  ///  Simple singlethreaded server for testing.
  /// </summary>
  public class TSimpleServer : TServer
  {
    private bool stop = false;

    public TSimpleServer(TProcessor processor, TServerTransport serverTransport)
      : base(processor, serverTransport, new TTransportFactory(), new TTransportFactory(), new TBinaryProtocol.Factory(), new TBinaryProtocol.Factory(), DefaultLogDelegate)
    {
    }

    public TSimpleServer(TProcessor processor, TServerTransport serverTransport, LogDelegate logDel)
      : base(processor, serverTransport, new TTransportFactory(), new TTransportFactory(), new TBinaryProtocol.Factory(), new TBinaryProtocol.Factory(), logDel)
    {
    }

    public TSimpleServer(TProcessor processor,
                         TServerTransport serverTransport,
                         TTransportFactory transportFactory)
      : base(processor, serverTransport, transportFactory, transportFactory, new TBinaryProtocol.Factory(), new TBinaryProtocol.Factory(), DefaultLogDelegate)
    {
    }

    public TSimpleServer(TProcessor processor,
                         TServerTransport serverTransport,
                         TTransportFactory transportFactory,
                         TProtocolFactory protocolFactory)
      : base(processor, serverTransport, transportFactory, transportFactory, protocolFactory, protocolFactory, DefaultLogDelegate)
    {
    }

    /// <summary>
    ///  Handles one client connection at a time on the calling thread
    /// </summary>
    public override void Serve()
    {
      try
      {
        serverTransport.Listen();
      }
      catch (TTransportException ttx)
      {
        logDelegate(ttx.ToString());
        return;
      }

      while (!stop)
      {
        TTransport client = null;
        TTransport inputTransport = null;
        TTransport outputTransport = null;
        TProtocol inputProtocol = null;
        TProtocol outputProtocol = null;

        try
        {
          using (client = serverTransport.Accept())
          {
            if (client == null)
                continue;

          using (inputTransport = inputTransportFactory.GetTransport(client))
          using (outputTransport = outputTransportFactory.GetTransport(client))
          {
            inputProtocol = inputProtocolFactory.GetProtocol(inputTransport);
            outputProtocol = outputProtocolFactory.GetProtocol(outputTransport);

              while (processor.Process(inputProtocol, outputProtocol))
              {
              }
          }
          }
        }
        catch (TTransportException ttx)
        {
            // Assume the client died and continue silently

          //Server was trying to be stopped, report exception
          if (stop)
          {
            logDelegate("TSimpleServer was shutting down, caught " + ttx.GetType().Name);
          }
        }
        catch (Exception x)
        {
          logDelegate(x.ToString());
        }

      }
      if (stop)
      {
        try
        {
          serverTransport.Close();
        }
        catch (TTransportException ttx)
        {
          logDelegate("TServerTranport failed on close: " + ttx.Message);
        }
        stop = false;
      }
    }

    /// <summary>
    /// Stop the server. This is optional on a per-transport basis since it is intended for when the
    /// transport is blocked on client connection attempts.
    /// </summary>
    public override void Stop()
    {
      stop = true;
      serverTransport.Close();
    }
  }
}
