/*
 * Holds one battle's record as a Thrift struct of 23 numeric fields, one of them the enemy_type
 * enum, and converts it to and from a Thrift protocol stream. Each property setter also turns on
 * that field's flag in __isset. Write sends only flagged fields, in ascending ID order. Read
 * assigns through those same setters, so any field decoded from a stream is flagged and is sent
 * again by a later Write. Fields with an unknown ID or an unexpected wire type are skipped rather
 * than treated as errors, and ToString prints every field whether flagged or not.
 */
using System;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

/// <summary>
/// The [Serializable] attribute is for .NET runtime serialization and is separate from the Thrift
/// Read and Write pair below.
/// </summary>
[Serializable]
public class player_battle_info : TAbstractBase, TBase
{
  /// <summary>
  /// Backing fields start at their defaults (0, or the enum's zero value) and all their __isset
  /// flags start false, so a fresh instance passed to Write produces a struct with no fields, only
  /// the Stop marker.
  /// </summary>
  private enemy_type _battle_type;
  private int _island_id;
  private long _battle_id;
  private long _level_player_id;
  private int _cost_time;
  private int _rounds;
  private int _withdraw;
  private int _use_auto_times;
  private short _is_auto;
  private int _building_num;
  private int _destroy_building_num;
  private short _is_win;
  private int _defender_stronglevel;
  private int _trap_destroy_num;
  private int _trap_num;
  private int _normal_building_destroy;
  private int _normal_building;
  private int _wall_destroy_num;
  private int _wall_num;
  private int _defend_building_destroy;
  private int _defend_building;
  private int _trap_boom_num;
  private short _open_recommend_times;

  /// <summary>
  /// There is one flag per field, set by the matching property setter. Write tests these flags, not
  /// the values, to decide what to send. Clearing a flag directly, as in obj.__isset.rounds =
  /// false, leaves Rounds out of the next Write without changing its value.
  /// </summary>
  [Serializable]
  public struct Isset {
    public bool battle_type;
    public bool island_id;
    public bool battle_id;
    public bool level_player_id;
    public bool cost_time;
    public bool rounds;
    public bool withdraw;
    public bool use_auto_times;
    public bool is_auto;
    public bool building_num;
    public bool destroy_building_num;
    public bool is_win;
    public bool defender_stronglevel;
    public bool trap_destroy_num;
    public bool trap_num;
    public bool normal_building_destroy;
    public bool normal_building;
    public bool wall_destroy_num;
    public bool wall_num;
    public bool defend_building_destroy;
    public bool defend_building;
    public bool trap_boom_num;
    public bool open_recommend_times;
  }

  /// <summary>
  /// The constructor assigns nothing, so every flag stays false until a setter runs or Read decodes
  /// that field.
  /// </summary>
  public player_battle_info() {
  }

  /// <summary>
  /// As with every property here, assigning any value, even 0, flags the field so Write will send
  /// it. No property can unset a field; only a direct write to __isset can.
  /// </summary>
  public enemy_type Battle_type {
    get {
      return _battle_type;
    }
    set {
      __isset.battle_type = true;
      _battle_type = value;
    }
  }

  public int Island_id {
    get {
      return _island_id;
    }
    set {
      __isset.island_id = true;
      _island_id = value;
    }
  }

  /// <summary>
  /// Battle_id and Level_player_id are the only 64-bit fields, carried as I64. If a peer sends
  /// either ID as I32, Read skips it and the old value and flag remain.
  /// </summary>
  public long Battle_id {
    get {
      return _battle_id;
    }
    set {
      __isset.battle_id = true;
      _battle_id = value;
    }
  }

  public long Level_player_id {
    get {
      return _level_player_id;
    }
    set {
      __isset.level_player_id = true;
      _level_player_id = value;
    }
  }

  public int Cost_time {
    get {
      return _cost_time;
    }
    set {
      __isset.cost_time = true;
      _cost_time = value;
    }
  }

  public int Rounds {
    get {
      return _rounds;
    }
    set {
      __isset.rounds = true;
      _rounds = value;
    }
  }

  public int Withdraw {
    get {
      return _withdraw;
    }
    set {
      __isset.withdraw = true;
      _withdraw = value;
    }
  }

  public int Use_auto_times {
    get {
      return _use_auto_times;
    }
    set {
      __isset.use_auto_times = true;
      _use_auto_times = value;
    }
  }

  /// <summary>
  /// Is_auto, Is_win and Open_recommend_times are shorts carried as I16. Read accepts them only
  /// with that wire type, so an I32 value under IDs 9, 12 or 23 is skipped.
  /// </summary>
  public short Is_auto {
    get {
      return _is_auto;
    }
    set {
      __isset.is_auto = true;
      _is_auto = value;
    }
  }

  public int Building_num {
    get {
      return _building_num;
    }
    set {
      __isset.building_num = true;
      _building_num = value;
    }
  }

  public int Destroy_building_num {
    get {
      return _destroy_building_num;
    }
    set {
      __isset.destroy_building_num = true;
      _destroy_building_num = value;
    }
  }

  public short Is_win {
    get {
      return _is_win;
    }
    set {
      __isset.is_win = true;
      _is_win = value;
    }
  }

  public int Defender_stronglevel {
    get {
      return _defender_stronglevel;
    }
    set {
      __isset.defender_stronglevel = true;
      _defender_stronglevel = value;
    }
  }

  public int Trap_destroy_num {
    get {
      return _trap_destroy_num;
    }
    set {
      __isset.trap_destroy_num = true;
      _trap_destroy_num = value;
    }
  }

  public int Trap_num {
    get {
      return _trap_num;
    }
    set {
      __isset.trap_num = true;
      _trap_num = value;
    }
  }

  public int Normal_building_destroy {
    get {
      return _normal_building_destroy;
    }
    set {
      __isset.normal_building_destroy = true;
      _normal_building_destroy = value;
    }
  }

  public int Normal_building {
    get {
      return _normal_building;
    }
    set {
      __isset.normal_building = true;
      _normal_building = value;
    }
  }

  public int Wall_destroy_num {
    get {
      return _wall_destroy_num;
    }
    set {
      __isset.wall_destroy_num = true;
      _wall_destroy_num = value;
    }
  }

  public int Wall_num {
    get {
      return _wall_num;
    }
    set {
      __isset.wall_num = true;
      _wall_num = value;
    }
  }

  public int Defend_building_destroy {
    get {
      return _defend_building_destroy;
    }
    set {
      __isset.defend_building_destroy = true;
      _defend_building_destroy = value;
    }
  }

  public int Defend_building {
    get {
      return _defend_building;
    }
    set {
      __isset.defend_building = true;
      _defend_building = value;
    }
  }

  public int Trap_boom_num {
    get {
      return _trap_boom_num;
    }
    set {
      __isset.trap_boom_num = true;
      _trap_boom_num = value;
    }
  }

  public short Open_recommend_times {
    get {
      return _open_recommend_times;
    }
    set {
      __isset.open_recommend_times = true;
      _open_recommend_times = value;
    }
  }


  /// <summary>
  /// Because Isset is a struct held in this field by value, a flag must be changed in place
  /// (obj.__isset.x = ...). Changing a copied Isset leaves this object's flags as they were.
  /// </summary>
  public Isset __isset;

  /// <summary>
  /// Read decodes fields until the Stop marker, so the protocol must be positioned at the start of
  /// this struct. Fields missing from the stream keep the value and flag the instance already had,
  /// so reading into a reused object can mix old and new data.
  /// </summary>
  public void Read (TProtocol iprot)
  {
    iprot.ReadStructBegin();
    while (true)
    {
      // Each pass reads one field header. The Stop check comes before the switch because a Stop
      // header carries no ID or value to dispatch on.
      TField field = iprot.ReadFieldBegin();
      if (field.Type == TType.Stop) { 
        break;
      }
      // Dispatch is by field ID first, then the wire type is checked. For example, ID 3 arriving
      // as I32 goes to Skip, leaving Battle_id and its flag unchanged.
      switch (field.ID)
      {
        case 1:
          if (field.Type == TType.I32) {
            // The cast accepts any 32-bit value, including ones that match no named enemy_type
            // member; no range check is made here.
            Battle_type = (enemy_type)iprot.ReadI32();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 2:
          if (field.Type == TType.I32) {
            Island_id = iprot.ReadI32();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 3:
          if (field.Type == TType.I64) {
            Battle_id = iprot.ReadI64();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 4:
          if (field.Type == TType.I64) {
            Level_player_id = iprot.ReadI64();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 5:
          if (field.Type == TType.I32) {
            Cost_time = iprot.ReadI32();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 6:
          if (field.Type == TType.I32) {
            Rounds = iprot.ReadI32();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 7:
          if (field.Type == TType.I32) {
            Withdraw = iprot.ReadI32();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 8:
          if (field.Type == TType.I32) {
            Use_auto_times = iprot.ReadI32();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 9:
          if (field.Type == TType.I16) {
            Is_auto = iprot.ReadI16();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 10:
          if (field.Type == TType.I32) {
            Building_num = iprot.ReadI32();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 11:
          if (field.Type == TType.I32) {
            Destroy_building_num = iprot.ReadI32();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 12:
          if (field.Type == TType.I16) {
            Is_win = iprot.ReadI16();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 13:
          if (field.Type == TType.I32) {
            Defender_stronglevel = iprot.ReadI32();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 14:
          if (field.Type == TType.I32) {
            Trap_destroy_num = iprot.ReadI32();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 15:
          if (field.Type == TType.I32) {
            Trap_num = iprot.ReadI32();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 16:
          if (field.Type == TType.I32) {
            Normal_building_destroy = iprot.ReadI32();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 17:
          if (field.Type == TType.I32) {
            Normal_building = iprot.ReadI32();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 18:
          if (field.Type == TType.I32) {
            Wall_destroy_num = iprot.ReadI32();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 19:
          if (field.Type == TType.I32) {
            Wall_num = iprot.ReadI32();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 20:
          if (field.Type == TType.I32) {
            Defend_building_destroy = iprot.ReadI32();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 21:
          if (field.Type == TType.I32) {
            Defend_building = iprot.ReadI32();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 22:
          if (field.Type == TType.I32) {
            Trap_boom_num = iprot.ReadI32();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        case 23:
          if (field.Type == TType.I16) {
            Open_recommend_times = iprot.ReadI16();
          } else { 
            TProtocolUtil.Skip(iprot, field.Type);
          }
          break;
        // IDs outside 1–23 are consumed with Skip, so the stream stays aligned for the next field
        // header instead of failing.
        default: 
          TProtocolUtil.Skip(iprot, field.Type);
          break;
      }
      // ReadFieldEnd must follow every field, whether it was handled or skipped, before the next
      // header is read.
      iprot.ReadFieldEnd();
    }
    // This point is reached only through the Stop break. There is no catch, so if the protocol
    // throws partway through, the exception propagates and fields decoded up to then stay assigned
    // and flagged.
    iprot.ReadStructEnd();
  }

  /// <summary>
  /// Write sends the struct header, then each flagged field with its fixed ID and wire type, then a
  /// Stop marker and the struct end. Unflagged fields are left out, so a receiver sees them as
  /// absent rather than zero. The IDs and types must match those in Read for a round trip to
  /// restore the same values.
  /// </summary>
  public void Write(TProtocol oprot) {
    TStruct struc = new TStruct("player_battle_info");
    oprot.WriteStructBegin(struc);
    // One TField is reused for every field. Each block overwrites Name, Type and ID before
    // WriteFieldBegin, so all three must be set in every block.
    TField field = new TField();
    // Value-type fields need only the flag test; unlike the list and struct fields of other types,
    // they cannot be null.
    if (__isset.battle_type) {
      field.Name = "battle_type";
      field.Type = TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      // The enum is sent as its underlying int, matching the I32 cast in Read.
      oprot.WriteI32((int)Battle_type);
      oprot.WriteFieldEnd();
    }
    if (__isset.island_id) {
      field.Name = "island_id";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Island_id);
      oprot.WriteFieldEnd();
    }
    if (__isset.battle_id) {
      field.Name = "battle_id";
      field.Type = TType.I64;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI64(Battle_id);
      oprot.WriteFieldEnd();
    }
    if (__isset.level_player_id) {
      field.Name = "level_player_id";
      field.Type = TType.I64;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteI64(Level_player_id);
      oprot.WriteFieldEnd();
    }
    if (__isset.cost_time) {
      field.Name = "cost_time";
      field.Type = TType.I32;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Cost_time);
      oprot.WriteFieldEnd();
    }
    if (__isset.rounds) {
      field.Name = "rounds";
      field.Type = TType.I32;
      field.ID = 6;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Rounds);
      oprot.WriteFieldEnd();
    }
    if (__isset.withdraw) {
      field.Name = "withdraw";
      field.Type = TType.I32;
      field.ID = 7;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Withdraw);
      oprot.WriteFieldEnd();
    }
    if (__isset.use_auto_times) {
      field.Name = "use_auto_times";
      field.Type = TType.I32;
      field.ID = 8;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Use_auto_times);
      oprot.WriteFieldEnd();
    }
    if (__isset.is_auto) {
      field.Name = "is_auto";
      field.Type = TType.I16;
      field.ID = 9;
      oprot.WriteFieldBegin(field);
      oprot.WriteI16(Is_auto);
      oprot.WriteFieldEnd();
    }
    if (__isset.building_num) {
      field.Name = "building_num";
      field.Type = TType.I32;
      field.ID = 10;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Building_num);
      oprot.WriteFieldEnd();
    }
    if (__isset.destroy_building_num) {
      field.Name = "destroy_building_num";
      field.Type = TType.I32;
      field.ID = 11;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Destroy_building_num);
      oprot.WriteFieldEnd();
    }
    if (__isset.is_win) {
      field.Name = "is_win";
      field.Type = TType.I16;
      field.ID = 12;
      oprot.WriteFieldBegin(field);
      oprot.WriteI16(Is_win);
      oprot.WriteFieldEnd();
    }
    if (__isset.defender_stronglevel) {
      field.Name = "defender_stronglevel";
      field.Type = TType.I32;
      field.ID = 13;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Defender_stronglevel);
      oprot.WriteFieldEnd();
    }
    if (__isset.trap_destroy_num) {
      field.Name = "trap_destroy_num";
      field.Type = TType.I32;
      field.ID = 14;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Trap_destroy_num);
      oprot.WriteFieldEnd();
    }
    if (__isset.trap_num) {
      field.Name = "trap_num";
      field.Type = TType.I32;
      field.ID = 15;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Trap_num);
      oprot.WriteFieldEnd();
    }
    if (__isset.normal_building_destroy) {
      field.Name = "normal_building_destroy";
      field.Type = TType.I32;
      field.ID = 16;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Normal_building_destroy);
      oprot.WriteFieldEnd();
    }
    if (__isset.normal_building) {
      field.Name = "normal_building";
      field.Type = TType.I32;
      field.ID = 17;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Normal_building);
      oprot.WriteFieldEnd();
    }
    if (__isset.wall_destroy_num) {
      field.Name = "wall_destroy_num";
      field.Type = TType.I32;
      field.ID = 18;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Wall_destroy_num);
      oprot.WriteFieldEnd();
    }
    if (__isset.wall_num) {
      field.Name = "wall_num";
      field.Type = TType.I32;
      field.ID = 19;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Wall_num);
      oprot.WriteFieldEnd();
    }
    if (__isset.defend_building_destroy) {
      field.Name = "defend_building_destroy";
      field.Type = TType.I32;
      field.ID = 20;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Defend_building_destroy);
      oprot.WriteFieldEnd();
    }
    if (__isset.defend_building) {
      field.Name = "defend_building";
      field.Type = TType.I32;
      field.ID = 21;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Defend_building);
      oprot.WriteFieldEnd();
    }
    if (__isset.trap_boom_num) {
      field.Name = "trap_boom_num";
      field.Type = TType.I32;
      field.ID = 22;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Trap_boom_num);
      oprot.WriteFieldEnd();
    }
    if (__isset.open_recommend_times) {
      field.Name = "open_recommend_times";
      field.Type = TType.I16;
      field.ID = 23;
      oprot.WriteFieldBegin(field);
      oprot.WriteI16(Open_recommend_times);
      oprot.WriteFieldEnd();
    }
    // Read's loop waits for this Stop marker. Without it, a reader would treat whatever follows as
    // more fields of this struct.
    oprot.WriteFieldStop();
    oprot.WriteStructEnd();
  }

  /// <summary>
  /// ToString lists all 23 fields in ID order, including unflagged ones. An unset field prints as 0
  /// and looks the same as one set to 0; only __isset tells them apart.
  /// </summary>
  public override string ToString() {
    StringBuilder __sb = new StringBuilder("player_battle_info(");
    __sb.Append("Battle_type: ");
    // Casting to object sends the value to Append(object), which prints the enum member name, or
    // the plain number if the value matches no member.
    __sb.Append((object)Battle_type);
    __sb.Append(",Island_id: ");
    __sb.Append(Island_id);
    __sb.Append(",Battle_id: ");
    __sb.Append(Battle_id);
    __sb.Append(",Level_player_id: ");
    __sb.Append(Level_player_id);
    __sb.Append(",Cost_time: ");
    __sb.Append(Cost_time);
    __sb.Append(",Rounds: ");
    __sb.Append(Rounds);
    __sb.Append(",Withdraw: ");
    __sb.Append(Withdraw);
    __sb.Append(",Use_auto_times: ");
    __sb.Append(Use_auto_times);
    __sb.Append(",Is_auto: ");
    __sb.Append(Is_auto);
    __sb.Append(",Building_num: ");
    __sb.Append(Building_num);
    __sb.Append(",Destroy_building_num: ");
    __sb.Append(Destroy_building_num);
    __sb.Append(",Is_win: ");
    __sb.Append(Is_win);
    __sb.Append(",Defender_stronglevel: ");
    __sb.Append(Defender_stronglevel);
    __sb.Append(",Trap_destroy_num: ");
    __sb.Append(Trap_destroy_num);
    __sb.Append(",Trap_num: ");
    __sb.Append(Trap_num);
    __sb.Append(",Normal_building_destroy: ");
    __sb.Append(Normal_building_destroy);
    __sb.Append(",Normal_building: ");
    __sb.Append(Normal_building);
    __sb.Append(",Wall_destroy_num: ");
    __sb.Append(Wall_destroy_num);
    __sb.Append(",Wall_num: ");
    __sb.Append(Wall_num);
    __sb.Append(",Defend_building_destroy: ");
    __sb.Append(Defend_building_destroy);
    __sb.Append(",Defend_building: ");
    __sb.Append(Defend_building);
    __sb.Append(",Trap_boom_num: ");
    __sb.Append(Trap_boom_num);
    __sb.Append(",Open_recommend_times: ");
    __sb.Append(Open_recommend_times);
    __sb.Append(")");
    return __sb.ToString();
  }

}
