/*
 * Opens the secure socket without blocking. Open starts an asynchronous connect. The completion
 * callback attaches the network stream, runs the key exchange inherited from TSecureSocket and
 * reports the result through connectCallback, where null means success.
 */
using System;
using Thrift.Protocol;
using System.Net.Sockets;
using System.Security.Cryptography;
using UnityEngine;
using Thrift.Transport;

namespace Thrift.Transport
{
	/// <summary>
	/// Wrapper implementation of <see cref="TTransport"/> for sockets.
	/// </summary>
	public class TSecureAsyncSocket : TSecureSocket
	{
		//安全通道长度
		protected const int header_size = 4;
		protected byte[] key;
		protected byte[] iv;
		protected TTransport transport;
		protected TProtocol protocol;
		protected Action<Exception> connectCallback;


		/// <summary>
		/// Initializes a new instance of the <see cref="Thrift.Transport.TSecureAsyncSocket"/> class.
		/// </summary>
		public TSecureAsyncSocket(string host, int port,byte[] AesKey,byte[] AesVector,Action<Exception> connectCallback)
			:base(host,port,AesKey,AesVector)
		{
			// Wrapping the caller's callback logs every failure before passing it on. The caller
			// must supply a non-null callback.
			this.connectCallback = delegate(Exception ee) {
				if(ee != null){

					LogDebug.Log("ee:"+ee.Message+ee.StackTrace);
				}
				connectCallback(ee);
			};
		}

		public override void Open()
		{
			if(IsOpen)
			{
				throw new TTransportException(TTransportException.ExceptionType.AlreadyOpen, "Socket already connected");
			}

			if(string.IsNullOrEmpty(Host))
			{
				throw new TTransportException(TTransportException.ExceptionType.NotOpen, "Cannot open null host");
			}

			if(Port <= 0)
			{
				throw new TTransportException(TTransportException.ExceptionType.NotOpen, "Cannot open without port");
			}
			LogDebug.Log("connect to server host:", Host, "port", Port);
			try
			{
				//连接游戏服务器
				TcpClient.BeginConnect(Host, Port,new AsyncCallback(ConnectCallback), TcpClient);
			}
			catch (Exception e) {
				// Errors from starting the connect go to the callback instead of being thrown from
				// Open.
				connectCallback(e);
			}
		}

		private void ConnectCallback(IAsyncResult result) {
			LogDebug.Log("ConnectCallback");	
			TcpClient client1 = result.AsyncState as TcpClient;

			try{
				// EndConnect rethrows any connection failure. That failure goes to the callback,
				// as handshake errors do.
				client1.EndConnect (result);

				// Input and output use the same NetworkStream, and it must be set before the
				// handshake reads from it.
				inputStream = client1.GetStream();
				outputStream = client1.GetStream();

				setupSecureChannel();
				LogDebug.Log("setupSecureChannel");	
				if(connectCallback != null)
					connectCallback(null);

			}catch(Exception ee) {
				connectCallback(ee);
			}
		}

	}
}
