/*
 * Supplies transports to servers. The default GetTransport returns the given transport unchanged,
 * and subclasses can override it to wrap it.
 */
namespace Thrift.Transport
{
	/// <summary>
	/// Factory class used to create wrapped instance of Transports.
	/// This is used primarily in servers, which get Transports from
	/// a ServerTransport and then may want to mutate them (i.e. create
	/// a BufferedTransport from the underlying base transport)
	/// </summary>
	public class TTransportFactory
	{
		/// <summary>
		/// Return a wrapped instance of the base Transport.
		/// </summary>
		public virtual TTransport GetTransport(TTransport trans)
		{
			return trans;
		}
	}
}
