using Thrift.Protocol;

namespace Thrift.Protocol
{
    public struct TStruct
    {
        /// <summary>
        /// Constructor for TStruct
        /// </summary>
        /// <param name="name">string value of TStruct's Name</param>
        public TStruct(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Variable for TStruct's member name
        /// </summary>
        private string name;

        /// <summary>
        /// Gets TStruct's private member name
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
    }
}
