/*
 * Client-side stubs for a Thrift service covering attack-camp and garrison recruitment, player
 * name and newbie tasks, news, rankings, to-do and daily rewards, mail rewards, and purchase
 * receipts and payment orders. Each remote call is split in two. A send_ method writes a Call
 * message with a fresh sequence number to oprot_ and flushes it. A recv_ method reads the reply
 * from iprot_. The plain-named wrapper runs both in that order and blocks until the reply has been
 * read. The fields oprot_, iprot_ and seqid_ are shared by every method, so two calls on one
 * client must not run at the same time. Each reply becomes a return value, a declared service
 * exception, or a TApplicationException.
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
    /// Writes the call header, packs the three arguments into one args struct, writes the end
    /// marker and flushes. This method only sends the request. recv_speedup_attack_camp_recruit
    /// must be called next, before any other send, or the reply will be read by the wrong recv_
    /// method.
    /// </summary>
    public void send_speedup_attack_camp_recruit(int building_hole_id, datetime now, cost expect_cost)
    {
      // ++seqid_ increments before use. If seqid_ was 4, this message carries 5 and the field is
      // left at 5. Every send_ method in this class advances the same counter, so each request on
      // the stream has a new number.
      oprot_.WriteMessageBegin(new TMessage("speedup_attack_camp_recruit", TMessageType.Call, ++seqid_));
      speedup_attack_camp_recruit_args args = new speedup_attack_camp_recruit_args();
      args.Building_hole_id = building_hole_id;
      args.Now = now;
      args.Expect_cost = expect_cost;
      // Args.Write puts the whole args struct on the protocol between the message begin and end
      // markers. A call writes exactly one struct.
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      // Flushing pushes the buffered request onto the transport. Without it, the bytes could stay
      // in the buffer while the matching recv_ method blocks waiting for a reply that the server
      // never got.
      oprot_.Transport.Flush();
    }
    
    public speedup_attack_camp_recruit_res recv_speedup_attack_camp_recruit()
    {
      // The reply header is read, but its name and sequence number are not compared with the
      // request. Correct pairing therefore depends on replies coming back in the same order the
      // calls were sent.
      TMessage msg = iprot_.ReadMessageBegin();
      // A failure outside the declared exceptions arrives as a message of type Exception. Its body
      // is read and the message is closed before throwing, which leaves iprot_ at the start of the
      // next reply.
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      speedup_attack_camp_recruit_result result = new speedup_attack_camp_recruit_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // The checks run in a fixed order. A set success field wins, then err1, then err2. If the
      // reply set none of them, it is treated as malformed and MissingResult is thrown.
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.err1) {
        throw result.Err1;
      }
      if (result.__isset.err2) {
        throw result.Err2;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "speedup_attack_camp_recruit failed: unknown result");
    }
    
    /// <summary>
    /// This blocking wrapper returns start_attack_camp_recruit_res, the same type a recruit start
    /// returns. Server-side errors err1 or err2 come out as thrown exceptions, not as part of the
    /// return value.
    /// </summary>
    public start_attack_camp_recruit_res change_attack_camp_recruit(int building_hole_id, army_type new_army_type, datetime now, cost expect_cost)
    {
      send_change_attack_camp_recruit(building_hole_id, new_army_type, now, expect_cost);
      return recv_change_attack_camp_recruit();
    }
    
    /// <summary>
    /// Sends the camp's building_hole_id together with the new army type, the client time and the
    /// expected cost, all in one args struct.
    /// </summary>
    public void send_change_attack_camp_recruit(int building_hole_id, army_type new_army_type, datetime now, cost expect_cost)
    {
      oprot_.WriteMessageBegin(new TMessage("change_attack_camp_recruit", TMessageType.Call, ++seqid_));
      change_attack_camp_recruit_args args = new change_attack_camp_recruit_args();
      args.Building_hole_id = building_hole_id;
      args.New_army_type = new_army_type;
      args.Now = now;
      args.Expect_cost = expect_cost;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
    
    /// <summary>
    /// Uses the same decode order as the other calls that can fail: success, then err1, then err2,
    /// then MissingResult.
    /// </summary>
    public start_attack_camp_recruit_res recv_change_attack_camp_recruit()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      change_attack_camp_recruit_result result = new change_attack_camp_recruit_result();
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
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "change_attack_camp_recruit failed: unknown result");
    }
    
    /// <summary>
    /// There is no return value. A normal return means the server reported no error.
    /// </summary>
    public void finish_attack_camp_recruit(int building_hole_id)
    {
      send_finish_attack_camp_recruit(building_hole_id);
      recv_finish_attack_camp_recruit();
    }
    
    public void send_finish_attack_camp_recruit(int building_hole_id)
    {
      oprot_.WriteMessageBegin(new TMessage("finish_attack_camp_recruit", TMessageType.Call, ++seqid_));
      finish_attack_camp_recruit_args args = new finish_attack_camp_recruit_args();
      args.Building_hole_id = building_hole_id;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
    
    /// <summary>
    /// The reply is read only for an Exception message or its single err field.
    /// </summary>
    public void recv_finish_attack_camp_recruit()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      finish_attack_camp_recruit_result result = new finish_attack_camp_recruit_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // The result here has only an err field. A reply with nothing set simply returns, and unlike
      // the calls that return a value, there is no MissingResult check.
      if (result.__isset.err) {
        throw result.Err;
      }
    }
    
    /// <summary>
    /// Takes no building id, so the request carries only the time and the expected cost. The reply
    /// uses the same result type as a start for a single camp.
    /// </summary>
    public start_attack_camp_recruit_res start_all_attack_camp_recruit_agin(datetime now, cost expect_cost)
    {
      send_start_all_attack_camp_recruit_agin(now, expect_cost);
      return recv_start_all_attack_camp_recruit_agin();
    }
    
    /// <summary>
    /// Only Now and Expect_cost are assigned. The args struct has no per-camp field to fill.
    /// </summary>
    public void send_start_all_attack_camp_recruit_agin(datetime now, cost expect_cost)
    {
      oprot_.WriteMessageBegin(new TMessage("start_all_attack_camp_recruit_agin", TMessageType.Call, ++seqid_));
      start_all_attack_camp_recruit_agin_args args = new start_all_attack_camp_recruit_agin_args();
      args.Now = now;
      args.Expect_cost = expect_cost;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
    
    public start_attack_camp_recruit_res recv_start_all_attack_camp_recruit_agin()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      start_all_attack_camp_recruit_agin_result result = new start_all_attack_camp_recruit_agin_result();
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
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "start_all_attack_camp_recruit_agin failed: unknown result");
    }
    
    /// <summary>
    /// The bulk counterpart of the single speedup. It returns speedup_attack_camp_recruit_res and
    /// throws err1 or err2 the same way.
    /// </summary>
    public speedup_attack_camp_recruit_res speedup_all_attack_camp_recruit(datetime now, cost expect_cost)
    {
      send_speedup_all_attack_camp_recruit(now, expect_cost);
      return recv_speedup_all_attack_camp_recruit();
    }
    
    public void send_speedup_all_attack_camp_recruit(datetime now, cost expect_cost)
    {
      oprot_.WriteMessageBegin(new TMessage("speedup_all_attack_camp_recruit", TMessageType.Call, ++seqid_));
      speedup_all_attack_camp_recruit_args args = new speedup_all_attack_camp_recruit_args();
      args.Now = now;
      args.Expect_cost = expect_cost;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
    
    /// <summary>
    /// Decoding matches recv_speedup_attack_camp_recruit, except that the result struct is the bulk
    /// call's own type.
    /// </summary>
    public speedup_attack_camp_recruit_res recv_speedup_all_attack_camp_recruit()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      speedup_all_attack_camp_recruit_result result = new speedup_all_attack_camp_recruit_result();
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
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "speedup_all_attack_camp_recruit failed: unknown result");
    }
    
    /// <summary>
    /// Blocking wrapper with no arguments. It returns the list of garrison camps read from the
    /// reply.
    /// </summary>
    public List<garrison_camp> get_garrison_camps()
    {
      send_get_garrison_camps();
      return recv_get_garrison_camps();
    }
    
    public void send_get_garrison_camps()
    {
      // The args struct written below is empty. The call name in the message header is what
      // selects the operation on the server.
      oprot_.WriteMessageBegin(new TMessage("get_garrison_camps", TMessageType.Call, ++seqid_));
      get_garrison_camps_args args = new get_garrison_camps_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
    
    public List<garrison_camp> recv_get_garrison_camps()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_garrison_camps_result result = new get_garrison_camps_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // This result declares no service exception. The only outcomes are the list, a
      // TApplicationException sent by the server, or MissingResult when the reply has no success
      // field.
      if (!result.__isset.success) {
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "get_garrison_camps failed: unknown result");
      }
      return result.Success;
    }
    
    /// <summary>
    /// Starts recruitment at the garrison camp given by building_hole_id with the chosen army type.
    /// Failure comes back as the single err exception.
    /// </summary>
    public start_garrison_camp_recruit_res start_garrison_camp_recruit(int building_hole_id, army_type army_type)
    {
      send_start_garrison_camp_recruit(building_hole_id, army_type);
      return recv_start_garrison_camp_recruit();
    }
    
    public void send_start_garrison_camp_recruit(int building_hole_id, army_type army_type)
    {
      oprot_.WriteMessageBegin(new TMessage("start_garrison_camp_recruit", TMessageType.Call, ++seqid_));
      start_garrison_camp_recruit_args args = new start_garrison_camp_recruit_args();
      args.Building_hole_id = building_hole_id;
      args.Army_type = army_type;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
    
    public start_garrison_camp_recruit_res recv_start_garrison_camp_recruit()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      start_garrison_camp_recruit_result result = new start_garrison_camp_recruit_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      // Checked only after success. A reply that sets both returns the success value and ignores
      // err.
      if (result.__isset.err) {
        throw result.Err;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "start_garrison_camp_recruit failed: unknown result");
    }
    
    /// <summary>
    /// Sends the new name and returns the server's bool answer. Server-side rejection can also
    /// arrive as the err exception.
    /// </summary>
    public bool set_player_name(string new_player_name)
    {
      send_set_player_name(new_player_name);
      return recv_set_player_name();
    }
    
    public void send_set_player_name(string new_player_name)
    {
      oprot_.WriteMessageBegin(new TMessage("set_player_name", TMessageType.Call, ++seqid_));
      set_player_name_args args = new set_player_name_args();
      // The name string is passed to the args struct unchanged. This method does not check its
      // length, its content or whether it is null.
      args.New_player_name = new_player_name;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
    
    public bool recv_set_player_name()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      set_player_name_result result = new set_player_name_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // __isset.success is what separates a returned false from a missing result. A reply that
      // carries false returns false, while a reply with no success field goes on to the err check
      // and then to MissingResult.
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.err) {
        throw result.Err;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "set_player_name failed: unknown result");
    }
    
    /// <summary>
    /// Sends a force_task value and returns the server's bool. No service exception is declared for
    /// this call.
    /// </summary>
    public bool update_newbie_force_task(force_task force_task)
    {
      send_update_newbie_force_task(force_task);
      return recv_update_newbie_force_task();
    }
    
    public void send_update_newbie_force_task(force_task force_task)
    {
      oprot_.WriteMessageBegin(new TMessage("update_newbie_force_task", TMessageType.Call, ++seqid_));
      update_newbie_force_task_args args = new update_newbie_force_task_args();
      args.Force_task = force_task;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
    
    public bool recv_update_newbie_force_task()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      update_newbie_force_task_result result = new update_newbie_force_task_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // With no declared error field, a reply without success is always reported as MissingResult.
      if (!result.__isset.success) {
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "update_newbie_force_task failed: unknown result");
      }
      return result.Success;
    }
    
    /// <summary>
    /// Same shape as update_newbie_force_task, but it sends a trigger_task and uses its own args
    /// and result types.
    /// </summary>
    public bool update_newbie_trigger_task(trigger_task trigger_task)
    {
      send_update_newbie_trigger_task(trigger_task);
      return recv_update_newbie_trigger_task();
    }
    
    public void send_update_newbie_trigger_task(trigger_task trigger_task)
    {
      oprot_.WriteMessageBegin(new TMessage("update_newbie_trigger_task", TMessageType.Call, ++seqid_));
      update_newbie_trigger_task_args args = new update_newbie_trigger_task_args();
      args.Trigger_task = trigger_task;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
    
    public bool recv_update_newbie_trigger_task()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      update_newbie_trigger_task_result result = new update_newbie_trigger_task_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (!result.__isset.success) {
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "update_newbie_trigger_task failed: unknown result");
      }
      return result.Success;
    }
    
    /// <summary>
    /// Fetches the newbie_guide object with an argument-free request. Only MissingResult or a
    /// server TApplicationException can interrupt it.
    /// </summary>
    public newbie_guide get_newbie_guide()
    {
      send_get_newbie_guide();
      return recv_get_newbie_guide();
    }
    
    public void send_get_newbie_guide()
    {
      oprot_.WriteMessageBegin(new TMessage("get_newbie_guide", TMessageType.Call, ++seqid_));
      get_newbie_guide_args args = new get_newbie_guide_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
    
    public newbie_guide recv_get_newbie_guide()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_newbie_guide_result result = new get_newbie_guide_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (!result.__isset.success) {
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "get_newbie_guide failed: unknown result");
      }
      return result.Success;
    }
    
    /// <summary>
    /// Fetches the system_news_list with an empty args struct. It has the same two possible
    /// failures as get_newbie_guide.
    /// </summary>
    public system_news_list get_news_list()
    {
      send_get_news_list();
      return recv_get_news_list();
    }
    
    public void send_get_news_list()
    {
      oprot_.WriteMessageBegin(new TMessage("get_news_list", TMessageType.Call, ++seqid_));
      get_news_list_args args = new get_news_list_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
    
    public system_news_list recv_get_news_list()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_news_list_result result = new get_news_list_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (!result.__isset.success) {
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "get_news_list failed: unknown result");
      }
      return result.Success;
    }
    
    /// <summary>
    /// The area string is the only request field. It is sent as given, and the returned
    /// ranking_list is whatever the server builds for that value.
    /// </summary>
    public ranking_list get_ranking_list(string area)
    {
      send_get_ranking_list(area);
      return recv_get_ranking_list();
    }
    
    public void send_get_ranking_list(string area)
    {
      oprot_.WriteMessageBegin(new TMessage("get_ranking_list", TMessageType.Call, ++seqid_));
      get_ranking_list_args args = new get_ranking_list_args();
      args.Area = area;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
    
    public ranking_list recv_get_ranking_list()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_ranking_list_result result = new get_ranking_list_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (!result.__isset.success) {
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "get_ranking_list failed: unknown result");
      }
      return result.Success;
    }

    public todo_list get_todo_list()
    {
      send_get_todo_list();
      return recv_get_todo_list();
    }
    
    public void send_get_todo_list()
    {
      oprot_.WriteMessageBegin(new TMessage("get_todo_list", TMessageType.Call, ++seqid_));
      get_todo_list_args args = new get_todo_list_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
    
    public todo_list recv_get_todo_list()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_todo_list_result result = new get_todo_list_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (!result.__isset.success) {
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "get_todo_list failed: unknown result");
      }
      return result.Success;
    }
    
    /// <summary>
    /// Sends a short to-do id and returns the server's int. Failure to award comes back as the err
    /// exception, not as a particular return number.
    /// </summary>
    public int take_todo_list_award(short todo_list_id)
    {
      send_take_todo_list_award(todo_list_id);
      return recv_take_todo_list_award();
    }
    
    public void send_take_todo_list_award(short todo_list_id)
    {
      oprot_.WriteMessageBegin(new TMessage("take_todo_list_award", TMessageType.Call, ++seqid_));
      take_todo_list_award_args args = new take_todo_list_award_args();
      args.Todo_list_id = todo_list_id;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
    
    public int recv_take_todo_list_award()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      take_todo_list_award_result result = new take_todo_list_award_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // A success value of 0 still returns 0, because the decision rests on the isset flag and not
      // on the value.
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.err) {
        throw result.Err;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "take_todo_list_award failed: unknown result");
    }
    
    /// <summary>
    /// Fetches the daily_reward description with an empty request.
    /// </summary>
    public daily_reward get_daily_reward()
    {
      send_get_daily_reward();
      return recv_get_daily_reward();
    }
    
    public void send_get_daily_reward()
    {
      oprot_.WriteMessageBegin(new TMessage("get_daily_reward", TMessageType.Call, ++seqid_));
      get_daily_reward_args args = new get_daily_reward_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
    
    public daily_reward recv_get_daily_reward()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_daily_reward_result result = new get_daily_reward_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (!result.__isset.success) {
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "get_daily_reward failed: unknown result");
      }
      return result.Success;
    }
    
    /// <summary>
    /// Claims the daily reward for the given resource_type. The parameter name resoureceType is
    /// also used for the args property.
    /// </summary>
    public int take_daily_reward(resource_type resoureceType)
    {
      send_take_daily_reward(resoureceType);
      return recv_take_daily_reward();
    }
    
    public void send_take_daily_reward(resource_type resoureceType)
    {
      oprot_.WriteMessageBegin(new TMessage("take_daily_reward", TMessageType.Call, ++seqid_));
      take_daily_reward_args args = new take_daily_reward_args();
      args.ResoureceType = resoureceType;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
    
    public int recv_take_daily_reward()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      take_daily_reward_result result = new take_daily_reward_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // Same rule as the other int-returning calls: any value that was set is returned, and only
      // an absent one leads to the err check or MissingResult.
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.err) {
        throw result.Err;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "take_daily_reward failed: unknown result");
    }

    /// <summary>
    /// Fetches the email_list with an empty request. The ids of its entries are the long values
    /// that take_email_reward takes.
    /// </summary>
    public email_list get_email_list()
    {
      send_get_email_list();
      return recv_get_email_list();
    }
    
    public void send_get_email_list()
    {
      oprot_.WriteMessageBegin(new TMessage("get_email_list", TMessageType.Call, ++seqid_));
      get_email_list_args args = new get_email_list_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
    
    public email_list recv_get_email_list()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_email_list_result result = new get_email_list_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (!result.__isset.success) {
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "get_email_list failed: unknown result");
      }
      return result.Success;
    }
    
    /// <summary>
    /// Sends a long email id and returns the email_reward from the reply. A refusal arrives as the
    /// err exception.
    /// </summary>
    public email_reward take_email_reward(long email_id)
    {
      send_take_email_reward(email_id);
      return recv_take_email_reward();
    }
    
    public void send_take_email_reward(long email_id)
    {
      oprot_.WriteMessageBegin(new TMessage("take_email_reward", TMessageType.Call, ++seqid_));
      take_email_reward_args args = new take_email_reward_args();
      args.Email_id = email_id;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
    
    public email_reward recv_take_email_reward()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      take_email_reward_result result = new take_email_reward_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.err) {
        throw result.Err;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "take_email_reward failed: unknown result");
    }

    /// <summary>
    /// Fetches the buy_list with an empty request.
    /// </summary>
    public buy_list get_buy_list()
    {
      send_get_buy_list();
      return recv_get_buy_list();
    }
    
    public void send_get_buy_list()
    {
      oprot_.WriteMessageBegin(new TMessage("get_buy_list", TMessageType.Call, ++seqid_));
      get_buy_list_args args = new get_buy_list_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
    
    public buy_list recv_get_buy_list()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_buy_list_result result = new get_buy_list_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (!result.__isset.success) {
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "get_buy_list failed: unknown result");
      }
      return result.Success;
    }

    /// <summary>
    /// Sends a product id string and the receipt data string for server-side checking, and returns
    /// a receipt_result. Rejection may also arrive as the err exception.
    /// </summary>
    public receipt_result verify_receipt(string product_id, string receipt_data)
    {
      send_verify_receipt(product_id, receipt_data);
      return recv_verify_receipt();
    }
    
    public void send_verify_receipt(string product_id, string receipt_data)
    {
      oprot_.WriteMessageBegin(new TMessage("verify_receipt", TMessageType.Call, ++seqid_));
      verify_receipt_args args = new verify_receipt_args();
      args.Product_id = product_id;
      // Both strings are passed through unchanged. This method does not encode, trim or validate
      // them before writing.
      args.Receipt_data = receipt_data;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
    
    public receipt_result recv_verify_receipt()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      verify_receipt_result result = new verify_receipt_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success) {
        return result.Success;
      }
      if (result.__isset.err) {
        throw result.Err;
      }
      throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "verify_receipt failed: unknown result");
    }

    /// <summary>
    /// Asks the server for an order id for an int product id and returns it as a string. Here the
    /// product id is an int, while verify_receipt sends a string.
    /// </summary>
    public string create_mobo_order_id(int product_id)
    {
      send_create_mobo_order_id(product_id);
      return recv_create_mobo_order_id();
    }
    
    public void send_create_mobo_order_id(int product_id)
    {
      oprot_.WriteMessageBegin(new TMessage("create_mobo_order_id", TMessageType.Call, ++seqid_));
      create_mobo_order_id_args args = new create_mobo_order_id_args();
      args.Product_id = product_id;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
    
    public string recv_create_mobo_order_id()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      create_mobo_order_id_result result = new create_mobo_order_id_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // Only success or MissingResult is possible from a reply that is not an Exception message.
      // An order id string that was read but is empty still counts as set.
      if (!result.__isset.success) {
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "create_mobo_order_id failed: unknown result");
      }
      return result.Success;
    }
    
    /// <summary>
    /// Sends a uuid and a payment result text, then waits for the reply. It returns nothing.
    /// </summary>
    public void set_mobo_pay_status(string uuid, string pay_result_text)
    {
      send_set_mobo_pay_status(uuid, pay_result_text);
      recv_set_mobo_pay_status();
    }
    
    public void send_set_mobo_pay_status(string uuid, string pay_result_text)
    {
      oprot_.WriteMessageBegin(new TMessage("set_mobo_pay_status", TMessageType.Call, ++seqid_));
      set_mobo_pay_status_args args = new set_mobo_pay_status_args();
      args.Uuid = uuid;
      args.Pay_result_text = pay_result_text;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
    
    public void recv_set_mobo_pay_status()
    {
      TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == TMessageType.Exception) {
        TApplicationException x = TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      // The result struct is read only to consume the reply body and close the message. Nothing in
      // it is inspected, so the call returns normally whenever the reply is not an Exception
      // message.
      set_mobo_pay_status_result result = new set_mobo_pay_status_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
    }

    /// <summary>
    /// Sends the order id string and blocks in recv_check_mobo_order_status until a
    /// mobo_order_status is returned.
    /// </summary>
    public mobo_order_status check_mobo_order_status(string order_id)
    {
      send_check_mobo_order_status(order_id);
      return recv_check_mobo_order_status();
    }
    
    /// <summary>
    /// Like every send_ method, it consumes one sequence number and flushes before returning. Its
    /// reply must be read before the next call on this client.
    /// </summary>
    public void send_check_mobo_order_status(string order_id)
    {
      oprot_.WriteMessageBegin(new TMessage("check_mobo_order_status", TMessageType.Call, ++seqid_));
      check_mobo_order_status_args args = new check_mobo_order_status_args();
      args.Order_id = order_id;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }
  }
}
