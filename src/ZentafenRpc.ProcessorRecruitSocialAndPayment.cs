#if (!SILVERLIGHT)
#endif
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

public partial class ZentafenRpc {
  public partial class Processor : Thrift.TProcessor {
    public void immediately_finish_research_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      immediately_finish_research_args args = new immediately_finish_research_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      immediately_finish_research_result result = new immediately_finish_research_result();
      try
      {
        result.Success = iface_.immediately_finish_research(args.Research_type, args.Now, args.Expect_cost);
      }
      catch (research_exception err)
      {
        result.Err1 = err;
      }
      catch (raw_exception err)
      {
        result.Err2 = err;
      }
      oprot.WriteMessageBegin(new TMessage("immediately_finish_research", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void cancel_research_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      cancel_research_args args = new cancel_research_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      cancel_research_result result = new cancel_research_result();
      try
      {
        result.Success = iface_.cancel_research(args.Research_type);
      }
      catch (research_exception err)
      {
        result.Err = err;
      }
      oprot.WriteMessageBegin(new TMessage("cancel_research", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void get_achievement_list_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      get_achievement_list_args args = new get_achievement_list_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_achievement_list_result result = new get_achievement_list_result();
      try
      {
        result.Success = iface_.get_achievement_list();
      }
      catch (achievement_exception err)
      {
        result.Err = err;
      }
      oprot.WriteMessageBegin(new TMessage("get_achievement_list", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void take_achievement_award_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      take_achievement_award_args args = new take_achievement_award_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      take_achievement_award_result result = new take_achievement_award_result();
      try
      {
        result.Success = iface_.take_achievement_award(args.Achievement_type);
      }
      catch (achievement_exception err)
      {
        result.Err = err;
      }
      oprot.WriteMessageBegin(new TMessage("take_achievement_award", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void get_attack_camps_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      get_attack_camps_args args = new get_attack_camps_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_attack_camps_result result = new get_attack_camps_result();
      result.Success = iface_.get_attack_camps();
      oprot.WriteMessageBegin(new TMessage("get_attack_camps", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void start_attack_camp_recruit_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      start_attack_camp_recruit_args args = new start_attack_camp_recruit_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      start_attack_camp_recruit_result result = new start_attack_camp_recruit_result();
      try
      {
        result.Success = iface_.start_attack_camp_recruit(args.Building_hole_id, args.Army_type, args.Now, args.Expect_cost);
      }
      catch (raw_exception err)
      {
        result.Err1 = err;
      }
      catch (recruit_exception err)
      {
        result.Err2 = err;
      }
      oprot.WriteMessageBegin(new TMessage("start_attack_camp_recruit", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void cancel_attack_camp_recruit_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      cancel_attack_camp_recruit_args args = new cancel_attack_camp_recruit_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      cancel_attack_camp_recruit_result result = new cancel_attack_camp_recruit_result();
      try
      {
        result.Success = iface_.cancel_attack_camp_recruit(args.Building_hole_id);
      }
      catch (recruit_exception err)
      {
        result.Err = err;
      }
      oprot.WriteMessageBegin(new TMessage("cancel_attack_camp_recruit", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void speedup_attack_camp_recruit_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      speedup_attack_camp_recruit_args args = new speedup_attack_camp_recruit_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      speedup_attack_camp_recruit_result result = new speedup_attack_camp_recruit_result();
      try
      {
        result.Success = iface_.speedup_attack_camp_recruit(args.Building_hole_id, args.Now, args.Expect_cost);
      }
      catch (raw_exception err)
      {
        result.Err1 = err;
      }
      catch (recruit_exception err)
      {
        result.Err2 = err;
      }
      oprot.WriteMessageBegin(new TMessage("speedup_attack_camp_recruit", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void change_attack_camp_recruit_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      change_attack_camp_recruit_args args = new change_attack_camp_recruit_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      change_attack_camp_recruit_result result = new change_attack_camp_recruit_result();
      try
      {
        result.Success = iface_.change_attack_camp_recruit(args.Building_hole_id, args.New_army_type, args.Now, args.Expect_cost);
      }
      catch (raw_exception err)
      {
        result.Err1 = err;
      }
      catch (recruit_exception err)
      {
        result.Err2 = err;
      }
      oprot.WriteMessageBegin(new TMessage("change_attack_camp_recruit", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void finish_attack_camp_recruit_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      finish_attack_camp_recruit_args args = new finish_attack_camp_recruit_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      finish_attack_camp_recruit_result result = new finish_attack_camp_recruit_result();
      try
      {
        iface_.finish_attack_camp_recruit(args.Building_hole_id);
      }
      catch (recruit_exception err)
      {
        result.Err = err;
      }
      oprot.WriteMessageBegin(new TMessage("finish_attack_camp_recruit", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void start_all_attack_camp_recruit_agin_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      start_all_attack_camp_recruit_agin_args args = new start_all_attack_camp_recruit_agin_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      start_all_attack_camp_recruit_agin_result result = new start_all_attack_camp_recruit_agin_result();
      try
      {
        result.Success = iface_.start_all_attack_camp_recruit_agin(args.Now, args.Expect_cost);
      }
      catch (raw_exception err)
      {
        result.Err1 = err;
      }
      catch (recruit_exception err)
      {
        result.Err2 = err;
      }
      oprot.WriteMessageBegin(new TMessage("start_all_attack_camp_recruit_agin", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void speedup_all_attack_camp_recruit_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      speedup_all_attack_camp_recruit_args args = new speedup_all_attack_camp_recruit_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      speedup_all_attack_camp_recruit_result result = new speedup_all_attack_camp_recruit_result();
      try
      {
        result.Success = iface_.speedup_all_attack_camp_recruit(args.Now, args.Expect_cost);
      }
      catch (raw_exception err)
      {
        result.Err1 = err;
      }
      catch (recruit_exception err)
      {
        result.Err2 = err;
      }
      oprot.WriteMessageBegin(new TMessage("speedup_all_attack_camp_recruit", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void get_garrison_camps_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      get_garrison_camps_args args = new get_garrison_camps_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_garrison_camps_result result = new get_garrison_camps_result();
      result.Success = iface_.get_garrison_camps();
      oprot.WriteMessageBegin(new TMessage("get_garrison_camps", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void start_garrison_camp_recruit_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      start_garrison_camp_recruit_args args = new start_garrison_camp_recruit_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      start_garrison_camp_recruit_result result = new start_garrison_camp_recruit_result();
      try
      {
        result.Success = iface_.start_garrison_camp_recruit(args.Building_hole_id, args.Army_type);
      }
      catch (recruit_exception err)
      {
        result.Err = err;
      }
      oprot.WriteMessageBegin(new TMessage("start_garrison_camp_recruit", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void set_player_name_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      set_player_name_args args = new set_player_name_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      set_player_name_result result = new set_player_name_result();
      try
      {
        result.Success = iface_.set_player_name(args.New_player_name);
      }
      catch (set_player_name_exception err)
      {
        result.Err = err;
      }
      oprot.WriteMessageBegin(new TMessage("set_player_name", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void update_newbie_force_task_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      update_newbie_force_task_args args = new update_newbie_force_task_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      update_newbie_force_task_result result = new update_newbie_force_task_result();
      result.Success = iface_.update_newbie_force_task(args.Force_task);
      oprot.WriteMessageBegin(new TMessage("update_newbie_force_task", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void update_newbie_trigger_task_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      update_newbie_trigger_task_args args = new update_newbie_trigger_task_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      update_newbie_trigger_task_result result = new update_newbie_trigger_task_result();
      result.Success = iface_.update_newbie_trigger_task(args.Trigger_task);
      oprot.WriteMessageBegin(new TMessage("update_newbie_trigger_task", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void get_newbie_guide_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      get_newbie_guide_args args = new get_newbie_guide_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_newbie_guide_result result = new get_newbie_guide_result();
      result.Success = iface_.get_newbie_guide();
      oprot.WriteMessageBegin(new TMessage("get_newbie_guide", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void get_news_list_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      get_news_list_args args = new get_news_list_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_news_list_result result = new get_news_list_result();
      result.Success = iface_.get_news_list();
      oprot.WriteMessageBegin(new TMessage("get_news_list", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void get_ranking_list_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      get_ranking_list_args args = new get_ranking_list_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_ranking_list_result result = new get_ranking_list_result();
      result.Success = iface_.get_ranking_list(args.Area);
      oprot.WriteMessageBegin(new TMessage("get_ranking_list", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void get_todo_list_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      get_todo_list_args args = new get_todo_list_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_todo_list_result result = new get_todo_list_result();
      result.Success = iface_.get_todo_list();
      oprot.WriteMessageBegin(new TMessage("get_todo_list", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void take_todo_list_award_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      take_todo_list_award_args args = new take_todo_list_award_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      take_todo_list_award_result result = new take_todo_list_award_result();
      try
      {
        result.Success = iface_.take_todo_list_award(args.Todo_list_id);
      }
      catch (get_todo_list_award_exception err)
      {
        result.Err = err;
      }
      oprot.WriteMessageBegin(new TMessage("take_todo_list_award", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void get_daily_reward_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      get_daily_reward_args args = new get_daily_reward_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_daily_reward_result result = new get_daily_reward_result();
      result.Success = iface_.get_daily_reward();
      oprot.WriteMessageBegin(new TMessage("get_daily_reward", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void take_daily_reward_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      take_daily_reward_args args = new take_daily_reward_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      take_daily_reward_result result = new take_daily_reward_result();
      try
      {
        result.Success = iface_.take_daily_reward(args.ResoureceType);
      }
      catch (take_daily_reward_exception err)
      {
        result.Err = err;
      }
      oprot.WriteMessageBegin(new TMessage("take_daily_reward", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void get_email_list_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      get_email_list_args args = new get_email_list_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_email_list_result result = new get_email_list_result();
      result.Success = iface_.get_email_list();
      oprot.WriteMessageBegin(new TMessage("get_email_list", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void take_email_reward_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      take_email_reward_args args = new take_email_reward_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      take_email_reward_result result = new take_email_reward_result();
      try
      {
        result.Success = iface_.take_email_reward(args.Email_id);
      }
      catch (take_email_reward_exception err)
      {
        result.Err = err;
      }
      oprot.WriteMessageBegin(new TMessage("take_email_reward", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void get_buy_list_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      get_buy_list_args args = new get_buy_list_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_buy_list_result result = new get_buy_list_result();
      result.Success = iface_.get_buy_list();
      oprot.WriteMessageBegin(new TMessage("get_buy_list", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void verify_receipt_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      verify_receipt_args args = new verify_receipt_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      verify_receipt_result result = new verify_receipt_result();
      try
      {
        result.Success = iface_.verify_receipt(args.Product_id, args.Receipt_data);
      }
      catch (verify_receipt_exception err)
      {
        result.Err = err;
      }
      oprot.WriteMessageBegin(new TMessage("verify_receipt", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void create_mobo_order_id_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      create_mobo_order_id_args args = new create_mobo_order_id_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      create_mobo_order_id_result result = new create_mobo_order_id_result();
      result.Success = iface_.create_mobo_order_id(args.Product_id);
      oprot.WriteMessageBegin(new TMessage("create_mobo_order_id", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void set_mobo_pay_status_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      set_mobo_pay_status_args args = new set_mobo_pay_status_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      set_mobo_pay_status_result result = new set_mobo_pay_status_result();
      iface_.set_mobo_pay_status(args.Uuid, args.Pay_result_text);
      oprot.WriteMessageBegin(new TMessage("set_mobo_pay_status", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void check_mobo_order_status_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      check_mobo_order_status_args args = new check_mobo_order_status_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      check_mobo_order_status_result result = new check_mobo_order_status_result();
      result.Success = iface_.check_mobo_order_status(args.Order_id);
      oprot.WriteMessageBegin(new TMessage("check_mobo_order_status", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void send_battle_info_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      send_battle_info_args args = new send_battle_info_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      send_battle_info_result result = new send_battle_info_result();
      iface_.send_battle_info(args.Battle_info);
      oprot.WriteMessageBegin(new TMessage("send_battle_info", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void get_chat_config_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      get_chat_config_args args = new get_chat_config_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_chat_config_result result = new get_chat_config_result();
      result.Success = iface_.get_chat_config();
      oprot.WriteMessageBegin(new TMessage("get_chat_config", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void world_chat_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      world_chat_args args = new world_chat_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      world_chat_result result = new world_chat_result();
      try
      {
        result.Success = iface_.world_chat(args.Message, args.Report_id);
      }
      catch (chat_exception err)
      {
        result.Err = err;
      }
      oprot.WriteMessageBegin(new TMessage("world_chat", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void get_chat_history_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      get_chat_history_args args = new get_chat_history_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_chat_history_result result = new get_chat_history_result();
      result.Success = iface_.get_chat_history(args.Last_message_id);
      oprot.WriteMessageBegin(new TMessage("get_chat_history", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void feedback_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      feedback_args args = new feedback_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      feedback_result result = new feedback_result();
      try
      {
        iface_.feedback(args.Message, args.Image_title, args.Image, args.Log);
      }
      catch (feedback_exception err)
      {
        result.Err = err;
      }
      oprot.WriteMessageBegin(new TMessage("feedback", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void get_rich_data_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      get_rich_data_args args = new get_rich_data_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_rich_data_result result = new get_rich_data_result();
      result.Success = iface_.get_rich_data();
      oprot.WriteMessageBegin(new TMessage("get_rich_data", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void get_mock_battle_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      get_mock_battle_args args = new get_mock_battle_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_mock_battle_result result = new get_mock_battle_result();
      result.Success = iface_.get_mock_battle();
      oprot.WriteMessageBegin(new TMessage("get_mock_battle", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void get_mock_battle_plan_list_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      get_mock_battle_plan_list_args args = new get_mock_battle_plan_list_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_mock_battle_plan_list_result result = new get_mock_battle_plan_list_result();
      result.Success = iface_.get_mock_battle_plan_list();
      oprot.WriteMessageBegin(new TMessage("get_mock_battle_plan_list", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

    public void get_mock_battle_data_list_Process(int seqid, Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot) 
    {
      get_mock_battle_data_list_args args = new get_mock_battle_data_list_args();
      args.Read(iprot);
      iprot.ReadMessageEnd();
      get_mock_battle_data_list_result result = new get_mock_battle_data_list_result();
      result.Success = iface_.get_mock_battle_data_list();
      oprot.WriteMessageBegin(new TMessage("get_mock_battle_data_list", TMessageType.Reply, seqid)); 
      result.Write(oprot);
      oprot.WriteMessageEnd();
      oprot.Transport.Flush();
    }

  }

}
