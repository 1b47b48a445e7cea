/*
 * Synchronous client stubs for remote calls on enemy activity, world fog, treasure cases, battles,
 * mercenaries, battle reports and city buildings. Each operation has a send half, a recv half and
 * a public blocking method that calls send and then recv. The send half writes a Call message
 * named after the operation with a new sequence number, fills and writes the matching args struct,
 * and flushes the output transport. The recv half reads the next message from iprot_, throws an
 * Exception-typed reply as a TApplicationException, and otherwise reads the result struct. It then
 * returns its success value, throws a declared error field, or throws MissingResult. Every method
 * shares oprot_, iprot_ and seqid_, and replies are taken strictly in stream order, so each send
 * needs its own recv, in the same order, before the stream is used again.
 */
using System;
using System.Collections.Generic;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

public partial class ZentafenRpc {
  public partial class Client : IDisposable, Iface {

    /// <summary>
    /// Sends a call that has no parameters. The empty args struct is still written, so the message
    /// body is a normal argument struct. When the halves are used directly,
    /// recv_get_enemy_activities must come next, because nothing else drains this reply from the
    /// input stream.
    /// </summary>
    public void send_get_enemy_activities()
    {
      // seqid_ += 1 increments the counter before its value is used. If seqid_ was 41, this
      // message carries 42 and the field stays at 42 for the next call. Every send method in the
      // class shares this counter.
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("get_enemy_activities", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      
      get_enemy_activities_args args = new get_enemy_activities_args();
      // The args struct serialises itself onto oprot_ between the message begin and end markers,
      // so the Write call must stay between those two calls.
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      // The flush pushes the written request onto the transport. If a buffered transport held it
      // back, the recv half could block waiting for a reply to a request the server never
      // received.
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Reads the reply to get_enemy_activities. The header's name and sequence id are read but
    /// never compared with the request, so this depends on the next message on iprot_ being the
    /// answer to the last send.
    /// </summary>
    public enemy_activity_bag recv_get_enemy_activities()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      // An Exception-typed reply carries a TApplicationException in place of a result struct. It
      // is read, and the message end is consumed before the throw, so the input stream is left at
      // the start of the following message.
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_enemy_activities_result result = new get_enemy_activities_result();
      // result.Read fills the result struct from the wire and records in __isset which fields were
      // actually present.
      result.Read(iprot_);
      // The message end is consumed before any return or throw below, so every exit path leaves
      // the stream in the same place.
      iprot_.ReadMessageEnd();
      // __isset.success tells a value sent by the server apart from the struct's default value. A
      // success value that arrived on the wire is returned even when it is empty or zero.
      if (result.__isset.success) {
        return result.Success;
      }
      // Reached when the reply had no success field and no declared error field. The MissingResult
      // exception names the operation, so the failing call can be identified from the message
      // alone.
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "get_enemy_activities failed: unknown result");
    }

    /// <summary>
    /// Blocking round trip. last_read_time goes to send unchanged, and the return value is the
    /// success field that recv reads back. Exceptions from either half pass straight to the caller.
    /// </summary>
    public unread_enemy_activity_data get_unread_enemy_activities_count(datetime last_read_time)
    {
      send_get_unread_enemy_activities_count(last_read_time);
      return recv_get_unread_enemy_activities_count();

    }

    public void send_get_unread_enemy_activities_count(datetime last_read_time)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("get_unread_enemy_activities_count", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      
      get_unread_enemy_activities_count_args args = new get_unread_enemy_activities_count_args();
      // The timestamp is copied into the args struct as is. The client does no conversion or range
      // check, so any datetime value is sent.
      args.Last_read_time = last_read_time;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Has the same shape as recv_get_enemy_activities. The result struct declares no error fields,
    /// so a failure shows up either as a thrown TApplicationException or as MissingResult.
    /// </summary>
    public unread_enemy_activity_data recv_get_unread_enemy_activities_count()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_unread_enemy_activities_count_result result = new get_unread_enemy_activities_count_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "get_unread_enemy_activities_count failed: unknown result");
    }

    /// <summary>
    /// Returns the int carried in the reply's success field. No declared error is checked for this
    /// call, so a server-side failure can only come back as an Exception-typed reply or end in
    /// MissingResult.
    /// </summary>
    public int settle_defender_award(long battle_detail_id)
    {
      send_settle_defender_award(battle_detail_id);
      return recv_settle_defender_award();

    }

    public void send_settle_defender_award(long battle_detail_id)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("settle_defender_award", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      
      settle_defender_award_args args = new settle_defender_award_args();
      // The battle_detail_id is the only argument, so the server receives nothing else to choose
      // which award is settled.
      args.Battle_detail_id = battle_detail_id;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public int recv_settle_defender_award()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      settle_defender_award_result result = new settle_defender_award_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "settle_defender_award failed: unknown result");
    }

    /// <summary>
    /// Returns the list from the result struct without changing it. An empty list sent as success
    /// is returned normally, which differs from the MissingResult case, where success was never
    /// set.
    /// </summary>
    public List<int> get_world_fog_info()
    {
      send_get_world_fog_info();
      return recv_get_world_fog_info();

    }

    public void send_get_world_fog_info()
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("get_world_fog_info", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      
      get_world_fog_info_args args = new get_world_fog_info_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public List<int> recv_get_world_fog_info()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_world_fog_info_result result = new get_world_fog_info_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "get_world_fog_info failed: unknown result");
    }

    /// <summary>
    /// Sends the fog id together with the cost the caller expects. The recv half checks three
    /// declared error fields, more than any other recv method in this group.
    /// </summary>
    public open_world_fog_data open_world_fog(int fog_id, cost expect_cost)
    {
      send_open_world_fog(fog_id, expect_cost);
      return recv_open_world_fog();

    }

    public void send_open_world_fog(int fog_id, cost expect_cost)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("open_world_fog", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      
      open_world_fog_args args = new open_world_fog_args();
      args.Fog_id = fog_id;
      // The expected cost travels in the request itself, so the server receives the client's
      // figure alongside the fog id.
      args.Expect_cost = expect_cost;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public open_world_fog_data recv_open_world_fog()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      open_world_fog_result result = new open_world_fog_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      // The error fields are tested only after success, in the fixed order err1, err2, err3, and
      // only the first one found set is thrown. For example, a reply with just err2 set skips
      // err1, throws Err2 and never reaches the err3 test.
      if (result.__isset.err1) {
        throw result.Err1;
      }
      if (result.__isset.err2) {
        throw result.Err2;
      }
      if (result.__isset.err3) {
        throw result.Err3;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "open_world_fog failed: unknown result");
    }

    /// <summary>
    /// Round trip keyed by island id that returns an int on success. On failure, the single
    /// declared error field err is thrown as the exception object it was read into.
    /// </summary>
    public int open_treasure_case(int island_id)
    {
      send_open_treasure_case(island_id);
      return recv_open_treasure_case();

    }

    public void send_open_treasure_case(int island_id)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("open_treasure_case", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      
      open_treasure_case_args args = new open_treasure_case_args();
      args.Island_id = island_id;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public int recv_open_treasure_case()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      open_treasure_case_result result = new open_treasure_case_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      // Because this test runs after the success test, a reply that set both success and err
      // returns the value and the error is never thrown.
      if (result.__isset.err) {
        throw result.Err;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "open_treasure_case failed: unknown result");
    }

    /// <summary>
    /// Sends a defender id and an island id, and returns the pvp_battle_data from the success
    /// field. No declared error fields are checked.
    /// </summary>
    public pvp_battle_data get_pvp_battle_data(long defender_id, int island_id)
    {
      send_get_pvp_battle_data(defender_id, island_id);
      return recv_get_pvp_battle_data();

    }

    public void send_get_pvp_battle_data(long defender_id, int island_id)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("get_pvp_battle_data", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      
      get_pvp_battle_data_args args = new get_pvp_battle_data_args();
      args.Defender_id = defender_id;
      args.Island_id = island_id;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public pvp_battle_data recv_get_pvp_battle_data()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_pvp_battle_data_result result = new get_pvp_battle_data_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "get_pvp_battle_data failed: unknown result");
    }

    /// <summary>
    /// Same pattern as get_pvp_battle_data, with a level id in place of the defender id. The reply
    /// type is pve_battle_data.
    /// </summary>
    public pve_battle_data get_pve_battle_data(int level_id, int island_id)
    {
      send_get_pve_battle_data(level_id, island_id);
      return recv_get_pve_battle_data();

    }

    public void send_get_pve_battle_data(int level_id, int island_id)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("get_pve_battle_data", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      
      get_pve_battle_data_args args = new get_pve_battle_data_args();
      args.Level_id = level_id;
      args.Island_id = island_id;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public pve_battle_data recv_get_pve_battle_data()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_pve_battle_data_result result = new get_pve_battle_data_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "get_pve_battle_data failed: unknown result");
    }

    /// <summary>
    /// Sends a resource point id in place of a defender id, yet returns the same pvp_battle_data
    /// type as get_pvp_battle_data, so one type serves both replies on the caller's side.
    /// </summary>
    public pvp_battle_data get_pvr_battle_data(long resource_point_id, int island_id)
    {
      send_get_pvr_battle_data(resource_point_id, island_id);
      return recv_get_pvr_battle_data();

    }

    public void send_get_pvr_battle_data(long resource_point_id, int island_id)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("get_pvr_battle_data", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      
      get_pvr_battle_data_args args = new get_pvr_battle_data_args();
      args.Resource_point_id = resource_point_id;
      args.Island_id = island_id;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public pvp_battle_data recv_get_pvr_battle_data()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_pvr_battle_data_result result = new get_pvr_battle_data_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "get_pvr_battle_data failed: unknown result");
    }

    /// <summary>
    /// Parameterless request whose reply is a list of tactics_data. Only the success field is read
    /// back.
    /// </summary>
    public List<tactics_data> get_tactics()
    {
      send_get_tactics();
      return recv_get_tactics();

    }

    public void send_get_tactics()
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("get_tactics", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      
      get_tactics_args args = new get_tactics_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public List<tactics_data> recv_get_tactics()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_tactics_result result = new get_tactics_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "get_tactics failed: unknown result");
    }

    /// <summary>
    /// Returns an attacker_forces value. start_battle takes this same type as one of its arguments.
    /// </summary>
    public attacker_forces get_forces()
    {
      send_get_forces();
      return recv_get_forces();

    }

    public void send_get_forces()
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("get_forces", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      
      get_forces_args args = new get_forces_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public attacker_forces recv_get_forces()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_forces_result result = new get_forces_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "get_forces failed: unknown result");
    }

    /// <summary>
    /// Parameterless request that returns an int from the success field. No declared error fields
    /// are checked.
    /// </summary>
    public int get_mercenary_refresh_count()
    {
      send_get_mercenary_refresh_count();
      return recv_get_mercenary_refresh_count();

    }

    public void send_get_mercenary_refresh_count()
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("get_mercenary_refresh_count", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      
      get_mercenary_refresh_count_args args = new get_mercenary_refresh_count_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public int recv_get_mercenary_refresh_count()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_mercenary_refresh_count_result result = new get_mercenary_refresh_count_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "get_mercenary_refresh_count failed: unknown result");
    }

    /// <summary>
    /// The use_diamond flag is the only argument, and it is written as a plain bool field of the
    /// args struct.
    /// </summary>
    public refresh_mercenaries_res refresh_mercenaries(bool use_diamond)
    {
      send_refresh_mercenaries(use_diamond);
      return recv_refresh_mercenaries();

    }

    public void send_refresh_mercenaries(bool use_diamond)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("refresh_mercenaries", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      
      refresh_mercenaries_args args = new refresh_mercenaries_args();
      args.Use_diamond = use_diamond;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public refresh_mercenaries_res recv_refresh_mercenaries()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      refresh_mercenaries_result result = new refresh_mercenaries_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "refresh_mercenaries failed: unknown result");
    }

    /// <summary>
    /// Sends defender id, island id, the attacker_forces value and the use_xdiamond flag in one
    /// args struct, then blocks for a start_battle_res. Two declared error fields can be thrown in
    /// place of a result.
    /// </summary>
    public start_battle_res start_battle(long defender_id, int island_id, attacker_forces attacker_forces, bool use_xdiamond)
    {
      send_start_battle(defender_id, island_id, attacker_forces, use_xdiamond);
      return recv_start_battle();

    }

    public void send_start_battle(long defender_id, int island_id, attacker_forces attacker_forces, bool use_xdiamond)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("start_battle", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      
      start_battle_args args = new start_battle_args();
      args.Defender_id = defender_id;
      args.Island_id = island_id;
      args.Attacker_forces = attacker_forces;
      args.Use_xdiamond = use_xdiamond;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public start_battle_res recv_start_battle()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      start_battle_result result = new start_battle_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      // err1 is tested before err, so when a reply sets both, the caller receives Err1.
      if (result.__isset.err1) {
        throw result.Err1;
      }
      if (result.__isset.err) {
        throw result.Err;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "start_battle failed: unknown result");
    }

    /// <summary>
    /// Sends the whole battle_result struct as the single argument and returns an int from the
    /// reply. This call checks no declared error fields.
    /// </summary>
    public int finish_battle(battle_result battle_result)
    {
      send_finish_battle(battle_result);
      return recv_finish_battle();

    }

    public void send_finish_battle(battle_result battle_result)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("finish_battle", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      
      finish_battle_args args = new finish_battle_args();
      args.Battle_result = battle_result;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public int recv_finish_battle()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      finish_battle_result result = new finish_battle_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "finish_battle failed: unknown result");
    }

    /// <summary>
    /// Uploads a battle report: report_id, the content byte array and report_version all travel in
    /// the same request message. An int is returned on success, and the declared err field is
    /// thrown on failure.
    /// </summary>
    public int save_battle_report(long report_id, byte[] content, string report_version)
    {
      send_save_battle_report(report_id, content, report_version);
      return recv_save_battle_report();

    }

    public void send_save_battle_report(long report_id, byte[] content, string report_version)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("save_battle_report", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      
      save_battle_report_args args = new save_battle_report_args();
      args.Report_id = report_id;
      // The byte array is assigned to the args struct, and args.Write on the next line serialises
      // it into the request.
      args.Content = content;
      args.Report_version = report_version;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public int recv_save_battle_report()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      save_battle_report_result result = new save_battle_report_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.err) {
        throw result.Err;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "save_battle_report failed: unknown result");
    }

    /// <summary>
    /// Takes the same report_id and report_version pair that save_battle_report sends, without
    /// content, and returns the byte array from the reply's success field.
    /// </summary>
    public byte[] get_battle_report(long report_id, string report_version)
    {
      send_get_battle_report(report_id, report_version);
      return recv_get_battle_report();

    }

    public void send_get_battle_report(long report_id, string report_version)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("get_battle_report", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      
      get_battle_report_args args = new get_battle_report_args();
      args.Report_id = report_id;
      args.Report_version = report_version;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public byte[] recv_get_battle_report()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_battle_report_result result = new get_battle_report_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      // err is checked only when success is absent. A successful reply is therefore returned even
      // if it also carried an error field.
      if (result.__isset.err) {
        throw result.Err;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "get_battle_report failed: unknown result");
    }

    /// <summary>
    /// Parameterless request for the city state. It returns city_data and checks no declared error
    /// fields.
    /// </summary>
    public city_data get_city_data()
    {
      send_get_city_data();
      return recv_get_city_data();

    }

    public void send_get_city_data()
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("get_city_data", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      
      get_city_data_args args = new get_city_data_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public city_data recv_get_city_data()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_city_data_result result = new get_city_data_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "get_city_data failed: unknown result");
    }

    /// <summary>
    /// Sends a hole id, grid coordinates, the caller's current time and the expected cost in one
    /// request. The reply is construct_building_data or one of two declared errors.
    /// </summary>
    public construct_building_data construct_building(int hole_id, int grid_x, int grid_y, datetime now, cost expect_cost)
    {
      send_construct_building(hole_id, grid_x, grid_y, now, expect_cost);
      return recv_construct_building();

    }

    public void send_construct_building(int hole_id, int grid_x, int grid_y, datetime now, cost expect_cost)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("construct_building", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      
      construct_building_args args = new construct_building_args();
      args.Hole_id = hole_id;
      args.Grid_x = grid_x;
      args.Grid_y = grid_y;
      // The caller supplies the time value itself and it is passed through unchanged. The client
      // does not read a clock here.
      args.Now = now;
      args.Expect_cost = expect_cost;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public construct_building_data recv_construct_building()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      construct_building_result result = new construct_building_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      // err1 takes precedence over err when both are set, the same order that recv_start_battle
      // uses.
      if (result.__isset.err1) {
        throw result.Err1;
      }
      if (result.__isset.err) {
        throw result.Err;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "construct_building failed: unknown result");
    }

    /// <summary>
    /// Sends only the hole id and returns construct_upgrade_finish_data. Only the success field is
    /// read back.
    /// </summary>
    public construct_upgrade_finish_data construct_upgrade_finish(int hole_id)
    {
      send_construct_upgrade_finish(hole_id);
      return recv_construct_upgrade_finish();

    }

    public void send_construct_upgrade_finish(int hole_id)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("construct_upgrade_finish", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      
      construct_upgrade_finish_args args = new construct_upgrade_finish_args();
      args.Hole_id = hole_id;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public construct_upgrade_finish_data recv_construct_upgrade_finish()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      construct_upgrade_finish_result result = new construct_upgrade_finish_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "construct_upgrade_finish failed: unknown result");
    }

    /// <summary>
    /// Sends the hole id, the caller's time and the expected cost. The reply is
    /// upgrade_building_data or one of two declared errors.
    /// </summary>
    public upgrade_building_data upgrade_building(int hole_id, datetime now, cost expect_cost)
    {
      send_upgrade_building(hole_id, now, expect_cost);
      return recv_upgrade_building();

    }

    public void send_upgrade_building(int hole_id, datetime now, cost expect_cost)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("upgrade_building", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      
      upgrade_building_args args = new upgrade_building_args();
      args.Hole_id = hole_id;
      args.Now = now;
      args.Expect_cost = expect_cost;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public upgrade_building_data recv_upgrade_building()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      upgrade_building_result result = new upgrade_building_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      // Checked in the order err1, then err2. A reply with only err2 set passes the first test and
      // throws Err2.
      if (result.__isset.err1) {
        throw result.Err1;
      }
      if (result.__isset.err2) {
        throw result.Err2;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "upgrade_building failed: unknown result");
    }

    /// <summary>
    /// Has the same argument list as upgrade_building: hole id, time and expected cost. The reply
    /// is speedup_building_data or one of two declared errors, tested in the order err1, then err2.
    /// </summary>
    public speedup_building_data speedup_upgrade_building(int hole_id, datetime now, cost expect_cost)
    {
      send_speedup_upgrade_building(hole_id, now, expect_cost);
      return recv_speedup_upgrade_building();

    }

    public void send_speedup_upgrade_building(int hole_id, datetime now, cost expect_cost)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("speedup_upgrade_building", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      
      speedup_upgrade_building_args args = new speedup_upgrade_building_args();
      args.Hole_id = hole_id;
      args.Now = now;
      args.Expect_cost = expect_cost;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public speedup_building_data recv_speedup_upgrade_building()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      speedup_upgrade_building_result result = new speedup_upgrade_building_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.err1) {
        throw result.Err1;
      }
      if (result.__isset.err2) {
        throw result.Err2;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "speedup_upgrade_building failed: unknown result");
    }

    /// <summary>
    /// Takes no time argument, only the hole id and expected cost. The reply is
    /// immediately_upgrade_building_data.
    /// </summary>
    public immediately_upgrade_building_data immediately_upgrade_building(int hole_id, cost expect_cost)
    {
      send_immediately_upgrade_building(hole_id, expect_cost);
      return recv_immediately_upgrade_building();

    }

    public void send_immediately_upgrade_building(int hole_id, cost expect_cost)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("immediately_upgrade_building", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      
      immediately_upgrade_building_args args = new immediately_upgrade_building_args();
      args.Hole_id = hole_id;
      args.Expect_cost = expect_cost;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public immediately_upgrade_building_data recv_immediately_upgrade_building()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      immediately_upgrade_building_result result = new immediately_upgrade_building_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      // In this call err is tested before err2. With both set, Err is thrown.
      if (result.__isset.err) {
        throw result.Err;
      }
      if (result.__isset.err2) {
        throw result.Err2;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "immediately_upgrade_building failed: unknown result");
    }

    /// <summary>
    /// Blocking wrapper built the same way as the others: send_speedup_construct_building then
    /// recv_speedup_construct_building. The HoleID parameter is passed through unchanged, and the
    /// reply is completed_immediately_data.
    /// </summary>
    public completed_immediately_data speedup_construct_building(int HoleID, datetime now, cost expect_cost)
    {
      send_speedup_construct_building(HoleID, now, expect_cost);
      return recv_speedup_construct_building();

    }
  }
}
