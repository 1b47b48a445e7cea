using Thrift.Protocol;

namespace Thrift.Protocol
{
    public struct TSet
    {
        /// <summary>
        /// Constructor for Protocol.TSet struct
        /// </summary>
        /// <param name="elementType">TType.Enum variable</param>
        /// <param name="count">count as Int</param>
        public TSet(TType elementType, int count)
        {
            this.elementType = elementType;
            this.count = count;
        }

        /// <summary>
        /// Constructor for Protocol.TSet struct from Protocol.TList
        /// </summary>
        /// <param name="list"></param>
        public TSet(TList list)
            :
            this(list.ElementType, list.Count)
        {
        }


        /// <summary>
        /// Variable holding TSet's ElementType
        /// default value is TType.Stop
        /// </summary>
        private TType elementType;

        /// <summary>
        /// Gets or sets Protocol.TSet struct's private member elementType
        /// </summary>
        public TType ElementType
        {
            get
            {
                return elementType;
            }
            set
            {
                elementType = value;
            }
        }


        /// <summary>
        /// Variable holding TSet's count
        /// default value is 0
        /// </summary>
        private int count;

        /// <summary>
        /// Gets or sets Protocol.TSet struct's private member count
        /// </summary>
        public int Count
        {
            get
            {
                return count;
            }
            set
            {
                count = value;
            }
        }
    }
}
