/*
 * Holds three ints and two datetime structs and converts them to and from a Thrift stream. The
 * ints travel as I32 values. The datetimes are nested structs whose own Read and Write handle
 * their contents, framed here by field IDs 3 and 4. Setters flag each field in __isset, and Write
 * sends only flagged fields, skipping a datetime that is also null.
 */
using System;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

[Serializable]
public class production_building : TAbstractBase, TBase
{
  private int _hole_id;
  private int _building_id;
  private datetime _finish_time;
  private datetime _settle_time;
  private int _temp_depot;

  [Serializable]
  public struct Isset {
    public bool hole_id;
    public bool building_id;
    public bool finish_time;
    public bool settle_time;
    public bool temp_depot;
  }

  public production_building() {
  }

  public int Hole_id {
    get {
      return _hole_id;
    }
    set {
      __isset.hole_id = true;
      _hole_id = value;
    }
  }

  public int Building_id {
    get {
      return _building_id;
    }
    set {
      __isset.building_id = true;
      _building_id = value;
    }
  }

  public datetime Finish_time {
    get {
      return _finish_time;
    }
    set {
      __isset.finish_time = true;
      _finish_time = value;
    }
  }

  public datetime Settle_time {
    get {
      return _settle_time;
    }
    set {
      __isset.settle_time = true;
      _settle_time = value;
    }
  }

  public int Temp_depot {
    get {
      return _temp_depot;
    }
    set {
      __isset.temp_depot = true;
      _temp_depot = value;
    }
  }


  public Isset __isset;

  /// <summary>
  /// Read follows the same loop as the other structs: it reads fields until Stop, skips unknown IDs
  /// or mismatched types, and assigns through setters so decoded fields become flagged.
  /// </summary>
  public void Read (TProtocol iprot)
  {
    iprot.ReadStructBegin();
    while (true)
    {
      TField field = iprot.ReadFieldBegin();
      if (field.Type == TType.Stop) { 
        break;
      }
      switch (field.ID)
      {
        case 1:
          if (field.Type == TType.I32) {
            Hole_id = iprot.ReadI32();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 2:
          if (field.Type == TType.I32) {
            Building_id = iprot.ReadI32();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 3:
          if (field.Type == TType.Struct) {
            // A new datetime is created and assigned through the setter, which flags it, before
            // its own Read fills it in. The object previously held in Finish_time is replaced
            // rather than overwritten, so any other reference to it keeps its old contents.
            Finish_time = new datetime();
            Finish_time.Read(iprot);
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 4:
          if (field.Type == TType.Struct) {
            // Settle_time is read the same way as Finish_time, into a freshly created datetime
            // that replaces the old one.
            Settle_time = new datetime();
            Settle_time.Read(iprot);
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 5:
          if (field.Type == TType.I32) {
            Temp_depot = iprot.ReadI32();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        default: 
          TProtocolUtil.Skip(iprot, field.Type);
          break;
      }
      iprot.ReadFieldEnd();
    }
    iprot.ReadStructEnd();
  }

  public void Write(TProtocol oprot) {
    TStruct struc = new TStruct("production_building");
    oprot.WriteStructBegin(struc);
    TField field = new TField();
    if (__isset.hole_id) {
      field.Name = "hole_id";
      field.Type = TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Hole_id);
      oprot.WriteFieldEnd();
    }
    if (__isset.building_id) {
      field.Name = "building_id";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Building_id);
      oprot.WriteFieldEnd();
    }
    // A datetime set to null through the setter is flagged but would fail on Write, so both
    // conditions are needed; such a field is left out.
    if (Finish_time != null && __isset.finish_time) {
      field.Name = "finish_time";
      field.Type = TType.Struct;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      // The nested datetime writes its own struct header, fields and Stop marker between this
      // field's begin and end calls.
      Finish_time.Write(oprot);
      oprot.WriteFieldEnd();
    }
    if (Settle_time != null && __isset.settle_time) {
      field.Name = "settle_time";
      field.Type = TType.Struct;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      Settle_time.Write(oprot);
      oprot.WriteFieldEnd();
    }
    if (__isset.temp_depot) {
      field.Name = "temp_depot";
      field.Type = TType.I32;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Temp_depot);
      oprot.WriteFieldEnd();
    }
    oprot.WriteFieldStop();
    oprot.WriteStructEnd();
  }

  public override string ToString() {
    StringBuilder __sb = new StringBuilder("production_building(");
    __sb.Append("Hole_id: ");
    __sb.Append(Hole_id);
    __sb.Append(",Building_id: ");
    __sb.Append(Building_id);
    __sb.Append(",Finish_time: ");
    // Null datetimes print as "<null>" instead of throwing, while the int fields print their
    // values, as 0 when unset.
    __sb.Append(Finish_time == null ? "<null>" : Finish_time.ToString());
    __sb.Append(",Settle_time: ");
    __sb.Append(Settle_time == null ? "<null>" : Settle_time.ToString());
    __sb.Append(",Temp_depot: ");
    __sb.Append(Temp_depot);
    __sb.Append(")");
    return __sb.ToString();
  }

}
