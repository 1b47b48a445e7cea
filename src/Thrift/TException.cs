using System;

namespace Thrift
{
    /**
     * Base class of all Thrift exceptions. Extends Exception.
     */
    public class TException : Exception
    {
        public TException()
        {
        }

        public TException( string message)
            : base(message)
        {
        }
    }

}
