/*
 * Pairs a 64-bit player id with a list of editor_object structs and converts both to and from a
 * Thrift stream. Setters flag fields in __isset. Read decodes ID 1 as I64 and ID 2 as a list,
 * passing each element to editor_object.Read, and Write mirrors this through editor_object.Write.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

[Serializable]
public class player_editor_objects : TAbstractBase, TBase
{
  private long _player_id;
  private List<editor_object> _objects;

  [Serializable]
  public struct Isset {
    public bool player_id;
    public bool objects;
  }

  public player_editor_objects() {
  }

  public long Player_id {
    get {
      return _player_id;
    }
    set {
      __isset.player_id = true;
      _player_id = value;
    }
  }

  public List<editor_object> Objects {
    get {
      return _objects;
    }
    set {
      __isset.objects = true;
      _objects = value;
    }
  }


  public Isset __isset;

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
          if (field.Type == TType.I64) {
            Player_id = iprot.ReadI64();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 2:
          if (field.Type == TType.List) {
            {
              // Each list field read replaces Objects with a new list, so a repeated field 2 or a
              // reused instance keeps only the last list read. The header count fixes how many
              // elements are read; a count of 0 gives an empty but flagged list.
              Objects = new List<editor_object>();
              TList _list29 = iprot.ReadListBegin();
              for( int _i30 = 0; _i30 < _list29.Count; ++_i30)
              {
                editor_object _elem31;
                _elem31 = new editor_object();
                _elem31 = new editor_object();
                _elem31.Read(iprot);
                Objects.Add(_elem31);
              }
              iprot.ReadListEnd();
            }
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
    TStruct struc = new TStruct("player_editor_objects");
    oprot.WriteStructBegin(struc);
    TField field = new TField();
    if (__isset.player_id) {
      field.Name = "player_id";
      field.Type = TType.I64;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI64(Player_id);
      oprot.WriteFieldEnd();
    }
    // Both checks are needed because assigning null through the setter still sets the flag. The
    // null test keeps Write from dereferencing it, and such a field is simply left out.
    if (Objects != null && __isset.objects) {
      field.Name = "objects";
      field.Type = TType.List;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      {
        // The header declares Struct elements and the count before any element is written, so the
        // list must not change while Write runs or the count and the written elements would
        // disagree.
        oprot.WriteListBegin(new TList(TType.Struct, Objects.Count));
        foreach (editor_object _iter32 in Objects)
        {
          _iter32.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
    }
    oprot.WriteFieldStop();
    oprot.WriteStructEnd();
  }

  public override string ToString() {
    StringBuilder __sb = new StringBuilder("player_editor_objects(");
    __sb.Append("Player_id: ");
    __sb.Append(Player_id);
    __sb.Append(",Objects: ");
    // List does not override ToString, so this prints the list's type name rather than its
    // elements; a null list adds nothing.
    __sb.Append(Objects);
    __sb.Append(")");
    return __sb.ToString();
  }

}
