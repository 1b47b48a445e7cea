/*
 * Wraps a list of island_data structs as a one-field Thrift struct (ID 1) and reads or writes it
 * through a protocol, passing each element to island_data's own Read or Write. The setter flags
 * the field, and Write sends it only when it is both flagged and non-null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

[Serializable]
public class player_world : TAbstractBase, TBase
{
  private List<island_data> _datas;

  [Serializable]
  public struct Isset {
    public bool datas;
  }

  public player_world() {
  }

  public List<island_data> Datas {
    get {
      return _datas;
    }
    set {
      __isset.datas = true;
      _datas = value;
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
          if (field.Type == TType.List) {
            {
              // A fresh list replaces Datas each time field 1 is read, so an instance keeps only
              // the last list decoded. The header count sets how many island_data elements are
              // read.
              Datas = new List<island_data>();
              TList _list17 = iprot.ReadListBegin();
              for( int _i18 = 0; _i18 < _list17.Count; ++_i18)
              {
                island_data _elem19;
                _elem19 = new island_data();
                _elem19 = new island_data();
                _elem19.Read(iprot);
                Datas.Add(_elem19);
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
    TStruct struc = new TStruct("player_world");
    oprot.WriteStructBegin(struc);
    TField field = new TField();
    // Setting Datas to null still raises the flag, so the null check is what keeps Write from
    // failing; the field is then omitted and the receiver sees it as absent.
    if (Datas != null && __isset.datas) {
      field.Name = "datas";
      field.Type = TType.List;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, Datas.Count));
        foreach (island_data _iter20 in Datas)
        {
          _iter20.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
    }
    oprot.WriteFieldStop();
    oprot.WriteStructEnd();
  }

  public override string ToString() {
    StringBuilder __sb = new StringBuilder("player_world(");
    __sb.Append("Datas: ");
    // This prints the list's type name, not its contents, because List does not override ToString;
    // null prints nothing.
    __sb.Append(Datas);
    __sb.Append(")");
    return __sb.ToString();
  }

}
