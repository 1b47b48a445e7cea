/*
 * Defines a listening transport. Subclasses implement Listen, Close and AcceptImpl, and Accept
 * wraps AcceptImpl so that a null connection becomes a TTransportException.
 */
namespace Thrift.Transport
{
	/// <summary>
	/// Server transport abstract. Returns <see cref="TTransport"/> objects.
	/// </summary>
	public abstract class TServerTransport {
		public abstract void Listen();

		public abstract void Close();

		/// <summary>
		/// Subclasses should implement this method instead of Accept().
		/// </summary>
		protected abstract TTransport AcceptImpl();

		protected TServerTransport()
		{
		}

		public TTransport Accept()
		{
			TTransport transport = AcceptImpl();
			if (transport == null)
			{
				throw new TTransportException("accept() may not return NULL");
			}
			return transport;
		}
	}
}
