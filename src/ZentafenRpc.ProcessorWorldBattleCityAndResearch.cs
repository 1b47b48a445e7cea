/*
 * Dispatches incoming Thrift calls for island, world-fog, battle, city-building, production and
 * research operations to iface_, and writes each answer back. Each Process method runs the same
 * steps. It builds an args struct, reads it from iprot and closes the incoming message. It then
 * calls the matching iface_ method, writes a Reply message carrying the caller's seqid, and
 * flushes the transport. Some calls can fail with declared exception types; those methods catch
 * the types and store them in a field of the result struct, so the failure reaches the caller
 * inside a normal reply. Any other exception leaves the method before anything is written to
 * oprot.
 */
using Thrift.Protocol;
public partial class ZentafenRpc {
  public partial class Processor : Thrift.TProcessor {
    /// <summary>
    /// Reads an island id and calls change_island_data. A refresh_island_exception is turned into
    /// result.Err instead of being allowed to escape.
    /// </summary>
    public void change_island_data_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      change_island_data_args args = new change_island_data_args();
      // Deserializes the argument fields from the protocol. This must come before ReadMessageEnd
      // so that the request body is consumed in order.
      args.Read(iprot);
      // Finishes reading the inbound message before the reply starts, which keeps the read and
      // write sides in the order that Thrift's message framing expects.
      iprot.ReadMessageEnd();
      change_island_data_result result = new change_island_data_result();
      try {
        // When the call throws, Success is never assigned, and only the exception field set in the
        // catch below carries the outcome.
        result.Success = iface_.change_island_data(args.Island_id);
      }
      catch (refresh_island_exception refresh_island_excp) {
        result.Err = refresh_island_excp;
      }
      // The reply reuses the caller's seqid and the method name so the client can pair it with its
      // pending call. The message type is Reply even when an exception was captured in result.
      oprot.WriteMessageBegin(new TMessage("change_island_data", TMessageType.Reply, seqid)); 
      // The result struct is written after the header and before WriteMessageEnd, the same
      // bracketing every method here uses.
      result.Write(oprot);
      oprot.WriteMessageEnd();
      // Flush pushes the buffered reply bytes onto the transport. Without it, the reply could stay
      // in the transport buffer and the client would keep waiting.
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Takes no argument fields, yet still reads the empty args struct so the request is consumed.
    /// There is no try block, so any exception from get_enemy_activities escapes before
    /// WriteMessageBegin and the caller gets no reply for this seqid.
    /// </summary>
    public void get_enemy_activities_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      get_enemy_activities_args args = new get_enemy_activities_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_enemy_activities_result result = new get_enemy_activities_result();
      result.Success = iface_.get_enemy_activities();
      oprot.WriteMessageBegin(new TMessage("get_enemy_activities", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Passes the client's Last_read_time straight to iface_. This method adds no range or null
    /// check of its own.
    /// </summary>
    public void get_unread_enemy_activities_count_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      get_unread_enemy_activities_count_args args = new get_unread_enemy_activities_count_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_unread_enemy_activities_count_result result = new get_unread_enemy_activities_count_result();
      result.Success = iface_.get_unread_enemy_activities_count(args.Last_read_time);
      oprot.WriteMessageBegin(new TMessage("get_unread_enemy_activities_count", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Forwards Battle_detail_id unchanged. Like the other methods without a try block, it converts
    /// no exception into the result.
    /// </summary>
    public void settle_defender_award_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      settle_defender_award_args args = new settle_defender_award_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      settle_defender_award_result result = new settle_defender_award_result();
      result.Success = iface_.settle_defender_award(args.Battle_detail_id);
      oprot.WriteMessageBegin(new TMessage("settle_defender_award", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Argument-free query. Only Success is set here, and any exception from the call escapes
    /// without a reply.
    /// </summary>
    public void get_world_fog_info_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      get_world_fog_info_args args = new get_world_fog_info_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_world_fog_info_result result = new get_world_fog_info_result();
      result.Success = iface_.get_world_fog_info();
      oprot.WriteMessageBegin(new TMessage("get_world_fog_info", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Forwards Fog_id and Expect_cost, and maps three declared exception types onto three separate
    /// result fields: Err1, Err2 and Err3.
    /// </summary>
    public void open_world_fog_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      open_world_fog_args args = new open_world_fog_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      open_world_fog_result result = new open_world_fog_result();
      try {
        // C# runs only the first catch clause whose type matches. So at most one of Err1, Err2 and
        // Err3 is set per call, and Success is left unassigned whenever any of them is.
        result.Success = iface_.open_world_fog(args.Fog_id, args.Expect_cost);
      }
      catch (world_fog_exception wf_excp) {
        // world_fog_exception is stored in Err1.
        result.Err1 = wf_excp;
      }
      catch (refresh_island_exception refresh_island_excp) {
        // refresh_island_exception goes to Err2 here, whereas change_island_data and
        // open_treasure_case store the same type in Err.
        result.Err2 = refresh_island_excp;
      }
      catch (raw_exception raw_excp) {
        // raw_exception goes to Err3. A client reading this reply has to check the field that
        // belongs to this method, because other methods put raw_exception in Err1 or Err2.
        result.Err3 = raw_excp;
      }
      oprot.WriteMessageBegin(new TMessage("open_world_fog", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Same shape as change_island_data_Process: an island id comes in, and
    /// refresh_island_exception is captured in result.Err.
    /// </summary>
    public void open_treasure_case_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      open_treasure_case_args args = new open_treasure_case_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      open_treasure_case_result result = new open_treasure_case_result();
      try {
        result.Success = iface_.open_treasure_case(args.Island_id);
      }
      catch (refresh_island_exception refresh_island_excp) {
        result.Err = refresh_island_excp;
      }
      oprot.WriteMessageBegin(new TMessage("open_treasure_case", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// The three battle-data queries differ only in the first id they forward: Defender_id,
    /// Level_id or Resource_point_id. Each also passes Island_id, and none of them catches
    /// exceptions.
    /// </summary>
    public void get_pvp_battle_data_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      get_pvp_battle_data_args args = new get_pvp_battle_data_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_pvp_battle_data_result result = new get_pvp_battle_data_result();
      result.Success = iface_.get_pvp_battle_data(args.Defender_id, args.Island_id);
      oprot.WriteMessageBegin(new TMessage("get_pvp_battle_data", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Level_id takes the place of Defender_id; otherwise this is identical to
    /// get_pvp_battle_data_Process.
    /// </summary>
    public void get_pve_battle_data_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      get_pve_battle_data_args args = new get_pve_battle_data_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_pve_battle_data_result result = new get_pve_battle_data_result();
      result.Success = iface_.get_pve_battle_data(args.Level_id, args.Island_id);
      oprot.WriteMessageBegin(new TMessage("get_pve_battle_data", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Resource_point_id takes the place of Defender_id; otherwise this is identical to the two
    /// methods above.
    /// </summary>
    public void get_pvr_battle_data_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      get_pvr_battle_data_args args = new get_pvr_battle_data_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_pvr_battle_data_result result = new get_pvr_battle_data_result();
      result.Success = iface_.get_pvr_battle_data(args.Resource_point_id, args.Island_id);
      oprot.WriteMessageBegin(new TMessage("get_pvr_battle_data", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Argument-free query with no exception mapping, so a failure in get_tactics leaves the caller
    /// without a reply.
    /// </summary>
    public void get_tactics_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      get_tactics_args args = new get_tactics_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_tactics_result result = new get_tactics_result();
      result.Success = iface_.get_tactics();
      oprot.WriteMessageBegin(new TMessage("get_tactics", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Argument-free. The empty-args read still keeps the request stream aligned before the reply
    /// is written.
    /// </summary>
    public void get_forces_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      get_forces_args args = new get_forces_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_forces_result result = new get_forces_result();
      result.Success = iface_.get_forces();
      oprot.WriteMessageBegin(new TMessage("get_forces", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Argument-free count query. Any exception from the call escapes and no reply is written.
    /// </summary>
    public void get_mercenary_refresh_count_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      get_mercenary_refresh_count_args args = new get_mercenary_refresh_count_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_mercenary_refresh_count_result result = new get_mercenary_refresh_count_result();
      result.Success = iface_.get_mercenary_refresh_count();
      oprot.WriteMessageBegin(new TMessage("get_mercenary_refresh_count", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Forwards the Use_diamond flag unchanged. This method itself makes no decision based on it.
    /// </summary>
    public void refresh_mercenaries_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      refresh_mercenaries_args args = new refresh_mercenaries_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      refresh_mercenaries_result result = new refresh_mercenaries_result();
      result.Success = iface_.refresh_mercenaries(args.Use_diamond);
      oprot.WriteMessageBegin(new TMessage("refresh_mercenaries", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Forwards four arguments, including Attacker_forces exactly as read from the wire, and
    /// captures two declared exception types.
    /// </summary>
    public void start_battle_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      start_battle_args args = new start_battle_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      start_battle_result result = new start_battle_result();
      try {
        result.Success = iface_.start_battle(args.Defender_id, args.Island_id, args.Attacker_forces, args.Use_xdiamond);
      }
      catch (refresh_island_exception refresh_island_excp) {
        // refresh_island_exception is stored in Err1 and battle_exception in Err. The field a
        // client checks follows this per-method mapping, not a layout shared across methods.
        result.Err1 = refresh_island_excp;
      }
      catch (battle_exception battle_excp) {
        result.Err = battle_excp;
      }
      oprot.WriteMessageBegin(new TMessage("start_battle", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Passes the Battle_result struct to finish_battle with no exception mapping, so a failure
    /// there leaves the caller without a reply.
    /// </summary>
    public void finish_battle_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      finish_battle_args args = new finish_battle_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      finish_battle_result result = new finish_battle_result();
      result.Success = iface_.finish_battle(args.Battle_result);
      oprot.WriteMessageBegin(new TMessage("finish_battle", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Forwards Report_id, Content and Report_version. battle_exception is the only failure
    /// returned inside the reply.
    /// </summary>
    public void save_battle_report_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      save_battle_report_args args = new save_battle_report_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      save_battle_report_result result = new save_battle_report_result();
      try {
        // Content is handed over as read from iprot, with no size or null check in this method.
        result.Success = iface_.save_battle_report(args.Report_id, args.Content, args.Report_version);
      }
      catch (battle_exception battle_excp) {
        result.Err = battle_excp;
      }
      oprot.WriteMessageBegin(new TMessage("save_battle_report", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Reads a report by id and version. It stores battle_exception in Err, the same layout
    /// save_battle_report uses, so both report calls return failures in the same field.
    /// </summary>
    public void get_battle_report_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      get_battle_report_args args = new get_battle_report_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_battle_report_result result = new get_battle_report_result();
      try {
        result.Success = iface_.get_battle_report(args.Report_id, args.Report_version);
      }
      catch (battle_exception battle_excp) {
        result.Err = battle_excp;
      }
      oprot.WriteMessageBegin(new TMessage("get_battle_report", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Argument-free city query with no exception mapping.
    /// </summary>
    public void get_city_data_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      get_city_data_args args = new get_city_data_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_city_data_result result = new get_city_data_result();
      result.Success = iface_.get_city_data();
      oprot.WriteMessageBegin(new TMessage("get_city_data", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Forwards the hole id, grid position, the client's Now value and Expect_cost. raw_exception
    /// goes to Err1 and building_exception to Err.
    /// </summary>
    public void construct_building_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      construct_building_args args = new construct_building_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      construct_building_result result = new construct_building_result();
      try {
        // Now and Expect_cost come from the client. This method passes them through untouched and
        // does no comparison against them.
        result.Success = iface_.construct_building(args.Hole_id, args.Grid_x, args.Grid_y, args.Now, args.Expect_cost);
      }
      catch (raw_exception raw_excp) {
        result.Err1 = raw_excp;
      }
      catch (building_exception building_excp) {
        result.Err = building_excp;
      }
      oprot.WriteMessageBegin(new TMessage("construct_building", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Takes only Hole_id and has no try block, unlike the other building calls. A failure in
    /// construct_upgrade_finish therefore escapes without a reply.
    /// </summary>
    public void construct_upgrade_finish_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      construct_upgrade_finish_args args = new construct_upgrade_finish_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      construct_upgrade_finish_result result = new construct_upgrade_finish_result();
      result.Success = iface_.construct_upgrade_finish(args.Hole_id);
      oprot.WriteMessageBegin(new TMessage("construct_upgrade_finish", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// raw_exception goes to Err1 and building_exception to Err2. speedup_upgrade_building and
    /// speedup_construct_building use the same mapping.
    /// </summary>
    public void upgrade_building_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      upgrade_building_args args = new upgrade_building_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      upgrade_building_result result = new upgrade_building_result();
      try {
        result.Success = iface_.upgrade_building(args.Hole_id, args.Now, args.Expect_cost);
      }
      catch (raw_exception raw_excp) {
        result.Err1 = raw_excp;
      }
      catch (building_exception building_excp) {
        result.Err2 = building_excp;
      }
      oprot.WriteMessageBegin(new TMessage("upgrade_building", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Same arguments and exception mapping as upgrade_building_Process.
    /// </summary>
    public void speedup_upgrade_building_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      speedup_upgrade_building_args args = new speedup_upgrade_building_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      speedup_upgrade_building_result result = new speedup_upgrade_building_result();
      try {
        result.Success = iface_.speedup_upgrade_building(args.Hole_id, args.Now, args.Expect_cost);
      }
      catch (raw_exception raw_excp) {
        result.Err1 = raw_excp;
      }
      catch (building_exception building_excp) {
        result.Err2 = building_excp;
      }
      oprot.WriteMessageBegin(new TMessage("speedup_upgrade_building", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Takes no Now value, only Hole_id and Expect_cost. Here building_exception is stored in Err
    /// and raw_exception in Err2, a different layout from the Err1/Err2 pair of upgrade_building.
    /// </summary>
    public void immediately_upgrade_building_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      immediately_upgrade_building_args args = new immediately_upgrade_building_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      immediately_upgrade_building_result result = new immediately_upgrade_building_result();
      try {
        result.Success = iface_.immediately_upgrade_building(args.Hole_id, args.Expect_cost);
      }
      catch (building_exception building_excp) {
        result.Err = building_excp;
      }
      catch (raw_exception raw_excp) {
        result.Err2 = raw_excp;
      }
      oprot.WriteMessageBegin(new TMessage("immediately_upgrade_building", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// The argument property is HoleID here rather than Hole_id, as in the two cancel methods
    /// below. The exception layout is Err1 for raw_exception and Err2 for building_exception.
    /// </summary>
    public void speedup_construct_building_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      speedup_construct_building_args args = new speedup_construct_building_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      speedup_construct_building_result result = new speedup_construct_building_result();
      try {
        result.Success = iface_.speedup_construct_building(args.HoleID, args.Now, args.Expect_cost);
      }
      catch (raw_exception raw_excp) {
        result.Err1 = raw_excp;
      }
      catch (building_exception building_excp) {
        result.Err2 = building_excp;
      }
      oprot.WriteMessageBegin(new TMessage("speedup_construct_building", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Takes just HoleID, and only building_exception is mapped, into Err.
    /// </summary>
    public void cancel_upgrade_building_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      cancel_upgrade_building_args args = new cancel_upgrade_building_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      cancel_upgrade_building_result result = new cancel_upgrade_building_result();
      try {
        result.Success = iface_.cancel_upgrade_building(args.HoleID);
      }
      catch (building_exception building_excp) {
        result.Err = building_excp;
      }
      oprot.WriteMessageBegin(new TMessage("cancel_upgrade_building", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Same shape as cancel_upgrade_building_Process: HoleID comes in, and building_exception is
    /// captured in Err.
    /// </summary>
    public void cancel_construct_building_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      cancel_construct_building_args args = new cancel_construct_building_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      cancel_construct_building_result result = new cancel_construct_building_result();
      try {
        result.Success = iface_.cancel_construct_building(args.HoleID);
      }
      catch (building_exception building_excp) {
        result.Err = building_excp;
      }
      oprot.WriteMessageBegin(new TMessage("cancel_construct_building", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Argument-free query with no exception mapping.
    /// </summary>
    public void get_resource_capacity_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      get_resource_capacity_args args = new get_resource_capacity_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_resource_capacity_result result = new get_resource_capacity_result();
      result.Success = iface_.get_resource_capacity();
      oprot.WriteMessageBegin(new TMessage("get_resource_capacity", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Argument-free list query. The per-hole query below takes a Hole_id instead.
    /// </summary>
    public void get_production_buildings_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      get_production_buildings_args args = new get_production_buildings_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_production_buildings_result result = new get_production_buildings_result();
      result.Success = iface_.get_production_buildings();
      oprot.WriteMessageBegin(new TMessage("get_production_buildings", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Forwards Hole_id. Unlike get_resource_carrier below, no exception is mapped here.
    /// </summary>
    public void get_production_building_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      get_production_building_args args = new get_production_building_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_production_building_result result = new get_production_building_result();
      result.Success = iface_.get_production_building(args.Hole_id);
      oprot.WriteMessageBegin(new TMessage("get_production_building", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Argument-free, with no exception mapping.
    /// </summary>
    public void get_resource_carriers_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      get_resource_carriers_args args = new get_resource_carriers_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_resource_carriers_result result = new get_resource_carriers_result();
      result.Success = iface_.get_resource_carriers();
      oprot.WriteMessageBegin(new TMessage("get_resource_carriers", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Forwards Resource_type and captures production_exception into Err.
    /// </summary>
    public void get_resource_carrier_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      get_resource_carrier_args args = new get_resource_carrier_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_resource_carrier_result result = new get_resource_carrier_result();
      try {
        result.Success = iface_.get_resource_carrier(args.Resource_type);
      }
      catch (production_exception production_excp) {
        result.Err = production_excp;
      }
      oprot.WriteMessageBegin(new TMessage("get_resource_carrier", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Forwards Hole_id, Now and Expect_gain unchanged. raw_exception goes to Err1 and
    /// production_exception to Err2.
    /// </summary>
    public void reap_producer_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      reap_producer_args args = new reap_producer_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      reap_producer_result result = new reap_producer_result();
      try {
        result.Success = iface_.reap_producer(args.Hole_id, args.Now, args.Expect_gain);
      }
      catch (raw_exception raw_excp) {
        result.Err1 = raw_excp;
      }
      catch (production_exception production_excp) {
        result.Err2 = production_excp;
      }
      oprot.WriteMessageBegin(new TMessage("reap_producer", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Keyed by Resource_type instead of Hole_id. Otherwise it takes the same arguments and uses
    /// the same exception layout as reap_producer_Process.
    /// </summary>
    public void reap_carrier_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      reap_carrier_args args = new reap_carrier_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      reap_carrier_result result = new reap_carrier_result();
      try {
        result.Success = iface_.reap_carrier(args.Resource_type, args.Now, args.Expect_gain);
      }
      catch (raw_exception raw_excp) {
        result.Err1 = raw_excp;
      }
      catch (production_exception production_excp) {
        result.Err2 = production_excp;
      }
      oprot.WriteMessageBegin(new TMessage("reap_carrier", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Argument-free, with no exception mapping.
    /// </summary>
    public void get_resource_blocks_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      get_resource_blocks_args args = new get_resource_blocks_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_resource_blocks_result result = new get_resource_blocks_result();
      result.Success = iface_.get_resource_blocks();
      oprot.WriteMessageBegin(new TMessage("get_resource_blocks", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Forwards Editor_object_instance_id and captures resource_block_exception into Err.
    /// </summary>
    public void reap_block_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      reap_block_args args = new reap_block_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      reap_block_result result = new reap_block_result();
      try {
        result.Success = iface_.reap_block(args.Editor_object_instance_id);
      }
      catch (resource_block_exception resource_block_excp) {
        result.Err = resource_block_excp;
      }
      oprot.WriteMessageBegin(new TMessage("reap_block", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Among the argument-free calls here, this is the only one that maps an exception:
    /// research_exception goes to Err.
    /// </summary>
    public void get_research_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      get_research_args args = new get_research_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_research_result result = new get_research_result();
      try {
        result.Success = iface_.get_research();
      }
      catch (research_exception research_excp) {
        result.Err = research_excp;
      }
      oprot.WriteMessageBegin(new TMessage("get_research", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// research_exception is stored in Err1 and raw_exception in Err2. finish_research uses the
    /// same layout.
    /// </summary>
    public void start_research_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      start_research_args args = new start_research_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      start_research_result result = new start_research_result();
      try {
        result.Success = iface_.start_research(args.Research_type, args.Now, args.Expect_cost);
      }
      catch (research_exception research_excp) {
        result.Err1 = research_excp;
      }
      catch (raw_exception raw_excp) {
        result.Err2 = raw_excp;
      }
      oprot.WriteMessageBegin(new TMessage("start_research", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// Takes Research_type and Now but no cost value. Exceptions map as in start_research_Process.
    /// </summary>
    public void finish_research_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      finish_research_args args = new finish_research_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      finish_research_result result = new finish_research_result();
      try {
        result.Success = iface_.finish_research(args.Research_type, args.Now);
      }
      catch (research_exception research_excp) {
        result.Err1 = research_excp;
      }
      catch (raw_exception raw_excp) {
        result.Err2 = raw_excp;
      }
      oprot.WriteMessageBegin(new TMessage("finish_research", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    /// <summary>
    /// The exception fields are swapped relative to start_research: raw_exception goes to Err1 and
    /// research_exception to Err2. Code handling speedup_research replies therefore cannot reuse
    /// the start_research field handling.
    /// </summary>
    public void speedup_research_Process(int seqid, TProtocol iprot, TProtocol oprot) {
      speedup_research_args args = new speedup_research_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      speedup_research_result result = new speedup_research_result();
      try {
        result.Success = iface_.speedup_research(args.Research_type, args.Now, args.Expect_cost);
      }
      catch (raw_exception raw_excp) {
        result.Err1 = raw_excp;
      }
      catch (research_exception research_excp) {
        result.Err2 = research_excp;
      }
      oprot.WriteMessageBegin(new TMessage("speedup_research", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      // Once this flush returns, the method is done with both protocols and keeps nothing from the
      // call, so the same pair can serve the next message.
      oprot.Transport.Flush();
    }

  }
}
