// Stand-in for the Thrift runtime's Thrift.Collections namespace: generated code imports it, and no type of it is used.
namespace Thrift.Collections
{
}
