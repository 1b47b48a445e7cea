// Stand-in for the Thrift runtime's TServer: the base of servers (TSimpleServer) with their factories.
using System;
using Thrift.Protocol;
using Thrift.Transport;

namespace Thrift.Server
{
	public abstract class TServer
	{
		public delegate void LogDelegate(string message);

		protected TProcessor processor;
		protected TServerTransport serverTransport;
		protected TTransportFactory inputTransportFactory;
		protected TTransportFactory outputTransportFactory;
		protected TProtocolFactory inputProtocolFactory;
		protected TProtocolFactory outputProtocolFactory;
		protected LogDelegate logDelegate;

		protected TServer(TProcessor processor, TServerTransport serverTransport,
			TTransportFactory inputTransportFactory, TTransportFactory outputTransportFactory,
			TProtocolFactory inputProtocolFactory, TProtocolFactory outputProtocolFactory, LogDelegate logDelegate)
		{
			this.processor = processor;
			this.serverTransport = serverTransport;
			this.inputTransportFactory = inputTransportFactory;
			this.outputTransportFactory = outputTransportFactory;
			this.inputProtocolFactory = inputProtocolFactory;
			this.outputProtocolFactory = outputProtocolFactory;
			this.logDelegate = logDelegate;
		}

		protected static void DefaultLogDelegate(string message)
		{
			Console.WriteLine(message);
		}

		public abstract void Serve();

		public abstract void Stop();
	}
}
