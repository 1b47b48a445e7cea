// Stand-in for the Thrift runtime's TBinaryProtocol: Thrift's binary wire format (big-endian numbers,
// length-prefixed strings, strict versioned message header when writing).
using System;
using Thrift.Transport;

namespace Thrift.Protocol
{
	public class TBinaryProtocol : TProtocol
	{
		private const uint VERSION_MASK = 0xffff0000;
		private const uint VERSION_1 = 0x80010000;

		private readonly bool strictRead;
		private readonly bool strictWrite;
		private readonly byte[] buf = new byte[8];

		/// <summary>
		/// The factory always builds with the defaults, strictRead false and strictWrite true; the
		/// library's factory can also be made with other strict settings and passes them on.
		/// </summary>
		public class Factory : TProtocolFactory
		{
			public TProtocol GetProtocol(TTransport trans)
			{
				return new TBinaryProtocol(trans);
			}
		}

		public TBinaryProtocol(TTransport trans)
			: this(trans, false, true)
		{
		}

		public TBinaryProtocol(TTransport trans, bool strictRead, bool strictWrite)
			: base(trans)
		{
			this.strictRead = strictRead;
			this.strictWrite = strictWrite;
		}

		public override void WriteMessageBegin(TMessage message)
		{
			if (strictWrite)
			{
				WriteI32((int)(VERSION_1 | (uint)message.Type));
				WriteString(message.Name);
			}
			else
			{
				WriteString(message.Name);
				WriteByte((sbyte)message.Type);
			}
			WriteI32(message.SeqID);
		}

		public override void WriteMessageEnd() { }
		public override void WriteStructBegin(TStruct struc) { }
		public override void WriteStructEnd() { }

		public override void WriteFieldBegin(TField field)
		{
			WriteByte((sbyte)field.Type);
			WriteI16(field.ID);
		}

		public override void WriteFieldEnd() { }

		public override void WriteFieldStop()
		{
			WriteByte((sbyte)TType.Stop);
		}

		public override void WriteMapBegin(TMap map)
		{
			WriteByte((sbyte)map.KeyType);
			WriteByte((sbyte)map.ValueType);
			WriteI32(map.Count);
		}

		public override void WriteMapEnd() { }

		public override void WriteListBegin(TList list)
		{
			WriteByte((sbyte)list.ElementType);
			WriteI32(list.Count);
		}

		public override void WriteListEnd() { }

		public override void WriteSetBegin(TSet set)
		{
			WriteByte((sbyte)set.ElementType);
			WriteI32(set.Count);
		}

		public override void WriteSetEnd() { }

		public override void WriteBool(bool b)
		{
			WriteByte(b ? (sbyte)1 : (sbyte)0);
		}

		public override void WriteByte(sbyte b)
		{
			buf[0] = (byte)b;
			trans.Write(buf, 0, 1);
		}

		public override void WriteI16(short i16)
		{
			WriteBigEndian(i16, 2);
		}

		public override void WriteI32(int i32)
		{
			WriteBigEndian(i32, 4);
		}

		public override void WriteI64(long i64)
		{
			WriteBigEndian(i64, 8);
		}

		public override void WriteDouble(double d)
		{
			WriteI64(BitConverter.DoubleToInt64Bits(d));
		}

		public override void WriteBinary(byte[] b)
		{
			WriteI32(b.Length);
			trans.Write(b, 0, b.Length);
		}

		private void WriteBigEndian(long value, int size)
		{
			for (int i = 0; i < size; i++)
				buf[i] = (byte)(value >> (8 * (size - 1 - i)));
			trans.Write(buf, 0, size);
		}

		public override TMessage ReadMessageBegin()
		{
			TMessage message = new TMessage();
			int size = ReadI32();
			if (size < 0)
			{
				if (((uint)size & VERSION_MASK) != VERSION_1)
					throw new TProtocolException("Bad version in ReadMessageBegin: " + size);
				message.Type = (TMessageType)(size & 0x000000ff);
				message.Name = ReadString();
			}
			else
			{
				if (strictRead)
					throw new TProtocolException("Missing version in ReadMessageBegin");
				message.Name = System.Text.Encoding.UTF8.GetString(ReadBytes(size));
				message.Type = (TMessageType)ReadByte();
			}
			message.SeqID = ReadI32();
			return message;
		}

		public override void ReadMessageEnd() { }

		public override TStruct ReadStructBegin()
		{
			return new TStruct();
		}

		public override void ReadStructEnd() { }

		public override TField ReadFieldBegin()
		{
			TField field = new TField();
			field.Type = (TType)ReadByte();
			if (field.Type != TType.Stop)
				field.ID = ReadI16();
			return field;
		}

		public override void ReadFieldEnd() { }

		public override TMap ReadMapBegin()
		{
			TType keyType = (TType)ReadByte();
			TType valueType = (TType)ReadByte();
			return new TMap(keyType, valueType, ReadI32());
		}

		public override void ReadMapEnd() { }

		public override TList ReadListBegin()
		{
			TType elementType = (TType)ReadByte();
			return new TList(elementType, ReadI32());
		}

		public override void ReadListEnd() { }

		public override TSet ReadSetBegin()
		{
			TType elementType = (TType)ReadByte();
			return new TSet(elementType, ReadI32());
		}

		public override void ReadSetEnd() { }

		public override bool ReadBool()
		{
			return ReadByte() == 1;
		}

		public override sbyte ReadByte()
		{
			trans.ReadAll(buf, 0, 1);
			return (sbyte)buf[0];
		}

		public override short ReadI16()
		{
			return (short)ReadBigEndian(2);
		}

		public override int ReadI32()
		{
			return (int)ReadBigEndian(4);
		}

		public override long ReadI64()
		{
			return ReadBigEndian(8);
		}

		public override double ReadDouble()
		{
			return BitConverter.Int64BitsToDouble(ReadI64());
		}

		public override byte[] ReadBinary()
		{
			int size = ReadI32();
			if (size < 0)
				throw new TProtocolException("Negative length: " + size);
			return ReadBytes(size);
		}

		private byte[] ReadBytes(int size)
		{
			byte[] b = new byte[size];
			trans.ReadAll(b, 0, size);
			return b;
		}

		private long ReadBigEndian(int size)
		{
			trans.ReadAll(buf, 0, size);
			long value = 0;
			for (int i = 0; i < size; i++)
				value = (value << 8) | buf[i];
			return value;
		}
	}
}
