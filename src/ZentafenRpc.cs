/*
 * Synchronous client for a Thrift service: each public operation writes a call message with its
 * arguments to the output protocol, flushes the transport, then blocks while it reads the reply
 * from the input protocol. Each two-way operation is split into a send_ method, which fills and
 * writes the matching args struct, and a recv_ method, which reads the matching result struct and
 * then returns its success value, throws one of its declared errors, or throws a
 * TApplicationException. The two protocols and the seqid_ counter are shared by every operation,
 * so each send_ must be followed by its own recv_ before another call begins, and calls made at
 * once from several threads would mix their bytes on the wire. logout and heartbeat only send and
 * never read a reply. Disposing the client disposes both protocols it was given.
 */
using System;
using System.Collections.Generic;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;
public partial class ZentafenRpc {
  public partial class Client : System.IDisposable, Iface {
    /// <summary>
    /// Uses one protocol object for both reading and writing, so iprot_ and oprot_ refer to the
    /// same instance and every call and reply goes through it.
    /// </summary>
    public Client(Thrift.Protocol.TProtocol prot) : this(prot, prot)
    {
    }

    /// <summary>
    /// Takes separate input and output protocols and keeps them as given; neither is checked for
    /// null here, so a null shows up only when the first send_ or recv_ uses it.
    /// </summary>
    public Client(Thrift.Protocol.TProtocol iprot, Thrift.Protocol.TProtocol oprot)
    {
      iprot_ = iprot;
      oprot_ = oprot;
    }
    /// <summary>
    /// Protocol that replies are read from; each recv_ method consumes exactly one whole message
    /// from it, from ReadMessageBegin through ReadMessageEnd.
    /// </summary>
    protected Thrift.Protocol.TProtocol iprot_;
    /// <summary>
    /// Protocol that calls are written to; each send_ method writes one whole message and flushes
    /// the underlying transport.
    /// </summary>
    protected Thrift.Protocol.TProtocol oprot_;
    /// <summary>
    /// Sequence id of the last call written. It starts at 0 and is incremented just before each
    /// send, so the first call carries 1 and the second carries 2. The recv_ methods look only at
    /// the reply's message type, so replies are paired with calls by arrival order alone. In C#'s
    /// default unchecked arithmetic the counter wraps from int.MaxValue to int.MinValue.
    /// </summary>
    protected int seqid_;

    /// <summary>
    /// Exposes the reading protocol, for example so a caller can reach its transport; the client
    /// still disposes it in Dispose.
    /// </summary>
    public Thrift.Protocol.TProtocol InputProtocol
    {
      get
      {
        return iprot_;
      }
    }
    /// <summary>
    /// Exposes the writing protocol; when the one-argument constructor was used this is the same
    /// object that InputProtocol returns.
    /// </summary>
    public Thrift.Protocol.TProtocol OutputProtocol
    {
      get
      {
        return oprot_;
      }
    }


    #region " IDisposable Support "
    /// <summary>
    /// Set by Dispose(bool) so that a second Dispose call does nothing and the protocols are not
    /// released again.
    /// </summary>
    private bool _IsDisposed;

    // IDisposable
    public void Dispose()
    {
      // Passes true so that the protocols held by this client are released along with it.
      Dispose(true);
    }
    
    /// <summary>
    /// Virtual so a subclass can release its own resources and then call this base version. Each
    /// protocol is skipped when null, and otherwise it is cast to IDisposable and disposed only
    /// when disposing is true. _IsDisposed is set even when disposing is false, so after such a
    /// call a later Dispose(true) no longer releases the protocols.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!_IsDisposed)
      {
        if (disposing)
        {
          if ((iprot_ != null))
          {
            ((System.IDisposable)(iprot_)).Dispose();
          }
          if ((oprot_ != null))
          {
            ((System.IDisposable)(oprot_)).Dispose();
          }
        }
      }
      _IsDisposed = true;
    }
    #endregion


    /// <summary>
    /// Blocking round trip with no arguments that returns the server's long value; any exception
    /// from the send or the receive passes straight to the caller.
    /// </summary>
    public long get_server_time_tick()
    {
      send_get_server_time_tick();
      return recv_get_server_time_tick();
    }

    /// <summary>
    /// Same write sequence as every send_ method: header with the next seqid_, args struct, message
    /// end, then Flush.
    /// </summary>
    public void send_get_server_time_tick()
    {
      // seqid_ += 1 both updates the field and yields the new value, so if seqid_ was 4 this
      // header carries 5 and the field holds 5 afterwards.
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("get_server_time_tick", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      get_server_time_tick_args args = new get_server_time_tick_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      // The Flush pushes any buffered bytes out before recv_ starts waiting; without it, a
      // buffered transport could keep holding the call while the client blocks on a reply that the
      // server never received a request for.
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Reads the reply header first. An Exception-type message carries a TApplicationException in
    /// place of a result struct. Otherwise the result struct is read, and its success flag decides
    /// the outcome: if the flag is set, Success is returned, and if it is not, the server sent no
    /// value and a MissingResult error is thrown.
    /// </summary>
    public long recv_get_server_time_tick()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        // The exception body is read out of the stream before ReadMessageEnd, so that the input
        // stream is left at the next message boundary even though this call then throws.
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_server_time_tick_result result = new get_server_time_tick_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      // The flag is what gets tested, not the value, so a tick of 0 is still returned as a valid
      // result.
      if (result.__isset.success)
      {
        return result.Success;
      }
      // Reached when the reply ended without a success field; the message names the operation so
      // the failing call can be told apart in logs.
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "get_server_time_tick failed: unknown result");
    }

    /// <summary>
    /// Sends the client's int version and returns the server's check_resource_version_res; no error
    /// fields are checked for this operation, so the only failures are a TApplicationException or a
    /// reply without a value.
    /// </summary>
    public check_resource_version_res check_resource_version(int client_version)
    {
      send_check_resource_version(client_version);
      return recv_check_resource_version();
    }

    public void send_check_resource_version(int client_version)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("check_resource_version", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      check_resource_version_args args = new check_resource_version_args();
      args.Client_version = client_version;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Same reading steps as recv_get_server_time_tick, only with a struct result in place of a
    /// long.
    /// </summary>
    public check_resource_version_res recv_check_resource_version()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      check_resource_version_result result = new check_resource_version_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success)
      {
        return result.Success;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "check_resource_version failed: unknown result");
    }

    /// <summary>
    /// Sends the protocol version, account and password in a single call and returns a long on
    /// success; the reply may carry any of four declared error fields.
    /// </summary>
    public long login(int pro_ver, string account, string password)
    {
      send_login(pro_ver, account, password);
      return recv_login();
    }

    /// <summary>
    /// The three values are copied onto a fresh login_args, and that struct's Write serializes them
    /// while the message is open.
    /// </summary>
    public void send_login(int pro_ver, string account, string password)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("login", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      login_args args = new login_args();
      args.Pro_ver = pro_ver;
      args.Account = account;
      args.Password = password;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// The success field is checked before any error field, so a reply that set both would still
    /// return the value.
    /// </summary>
    public long recv_login()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      login_result result = new login_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success)
      {
        return result.Success;
      }
      // The error fields are tested in the order err1 to err4 and the first set one is thrown as
      // the exception object the result struct read; if a reply set err2 and err4, err2 is thrown.
      if (result.__isset.err1) {
        throw result.Err1;
      }
      if (result.__isset.err2) {
        throw result.Err2;
      }
      if (result.__isset.err3) {
        throw result.Err3;
      }
      if (result.__isset.err4) {
        throw result.Err4;
      }
      // Reached only when neither success nor any of the four error fields arrived in the reply.
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "login failed: unknown result");
    }

    /// <summary>
    /// Channel-based variant of login: it takes six arguments, including an account_channel value
    /// and an area string, and follows the same four-error reply handling as login.
    /// </summary>
    public long login_by_channel(int pro_ver, string channel_user_id, string name, string client_token, account_channel account_channel, string area)
    {
      send_login_by_channel(pro_ver, channel_user_id, name, client_token, account_channel, area);
      return recv_login_by_channel();
    }

    /// <summary>
    /// The args are assigned in declaration order; the order on the wire is whatever
    /// login_by_channel_args.Write produces, not the order of these assignments.
    /// </summary>
    public void send_login_by_channel(int pro_ver, string channel_user_id, string name, string client_token, account_channel account_channel, string area)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("login_by_channel", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      login_by_channel_args args = new login_by_channel_args();
      args.Pro_ver = pro_ver;
      args.Channel_user_id = channel_user_id;
      args.Name = name;
      args.Client_token = client_token;
      args.Account_channel = account_channel;
      args.Area = area;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// The checks run in the same order as recv_login: success first, then err1 to err4, then
    /// MissingResult.
    /// </summary>
    public long recv_login_by_channel()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      login_by_channel_result result = new login_by_channel_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success)
      {
        return result.Success;
      }
      if (result.__isset.err1) {
        throw result.Err1;
      }
      if (result.__isset.err2) {
        throw result.Err2;
      }
      if (result.__isset.err3) {
        throw result.Err3;
      }
      if (result.__isset.err4) {
        throw result.Err4;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "login_by_channel failed: unknown result");
    }

    /// <summary>
    /// Sends a new channel user id, its account_channel and the overwrite flag, and returns a long;
    /// only one error field, err1, is checked for the reply.
    /// </summary>
    public long bind_channel(string new_channel_user_id, account_channel new_account_channel, bool overwrite)
    {
      send_bind_channel(new_channel_user_id, new_account_channel, overwrite);
      return recv_bind_channel();
    }

    public void send_bind_channel(string new_channel_user_id, account_channel new_account_channel, bool overwrite)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("bind_channel", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      bind_channel_args args = new bind_channel_args();
      args.New_channel_user_id = new_channel_user_id;
      args.New_account_channel = new_account_channel;
      args.Overwrite = overwrite;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Apart from the exception message and the success field, err1 is the only outcome this reply
    /// can carry back; any other field the server sends is not looked at here.
    /// </summary>
    public long recv_bind_channel()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      bind_channel_result result = new bind_channel_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success)
      {
        return result.Success;
      }
      if (result.__isset.err1) {
        throw result.Err1;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "bind_channel failed: unknown result");
    }

    /// <summary>
    /// Takes no arguments and returns a string; since recv_ blocks in ReadMessageBegin, the call
    /// lasts as long as the server takes to answer, and for that whole time the client can make no
    /// other call.
    /// </summary>
    public string wait_new_device()
    {
      send_wait_new_device();
      return recv_wait_new_device();
    }

    public void send_wait_new_device()
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("wait_new_device", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      wait_new_device_args args = new wait_new_device_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Two error fields, err1 and err2, are checked in that order after success.
    /// </summary>
    public string recv_wait_new_device()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      wait_new_device_result result = new wait_new_device_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success)
      {
        return result.Success;
      }
      if (result.__isset.err1) {
        throw result.Err1;
      }
      if (result.__isset.err2) {
        throw result.Err2;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "wait_new_device failed: unknown result");
    }

    /// <summary>
    /// Sends a bind_token string and returns an old_account_data struct, or throws err1 if the
    /// server set it.
    /// </summary>
    public old_account_data get_old_account_data(string bind_token)
    {
      send_get_old_account_data(bind_token);
      return recv_get_old_account_data();
    }

    public void send_get_old_account_data(string bind_token)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("get_old_account_data", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      get_old_account_data_args args = new get_old_account_data_args();
      args.Bind_token = bind_token;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public old_account_data recv_get_old_account_data()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_old_account_data_result result = new get_old_account_data_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success)
      {
        return result.Success;
      }
      if (result.__isset.err1) {
        throw result.Err1;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "get_old_account_data failed: unknown result");
    }

    /// <summary>
    /// Sends the bind token together with a channel user id and account_channel, and returns an int
    /// result or throws err1.
    /// </summary>
    public int bind_old_device(string bind_token, string channel_user_id, account_channel account_channel)
    {
      send_bind_old_device(bind_token, channel_user_id, account_channel);
      return recv_bind_old_device();
    }

    public void send_bind_old_device(string bind_token, string channel_user_id, account_channel account_channel)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("bind_old_device", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      bind_old_device_args args = new bind_old_device_args();
      args.Bind_token = bind_token;
      args.Channel_user_id = channel_user_id;
      args.Account_channel = account_channel;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public int recv_bind_old_device()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      bind_old_device_result result = new bind_old_device_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success)
      {
        return result.Success;
      }
      if (result.__isset.err1) {
        throw result.Err1;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "bind_old_device failed: unknown result");
    }

    /// <summary>
    /// Returns the server's bool; no error fields are checked for this operation.
    /// </summary>
    public bool clear_passport()
    {
      send_clear_passport();
      return recv_clear_passport();
    }

    public void send_clear_passport()
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("clear_passport", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      clear_passport_args args = new clear_passport_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Because the test is on the success flag, a reply carrying false is still returned as false
    /// and does not raise MissingResult.
    /// </summary>
    public bool recv_clear_passport()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      clear_passport_result result = new clear_passport_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success)
      {
        return result.Success;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "clear_passport failed: unknown result");
    }

    /// <summary>
    /// One-way call: it returns as soon as the call has been flushed, and nothing is read back, so
    /// a failure on the server side cannot surface here.
    /// </summary>
    public void logout()
    {
      send_logout();
    }

    /// <summary>
    /// Still consumes a sequence number, so after a logout the next two-way call's id is one higher
    /// than it would otherwise be.
    /// </summary>
    public void send_logout()
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("logout", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      logout_args args = new logout_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// One-way like logout: only the send half runs, and no reply is awaited.
    /// </summary>
    public void heartbeat()
    {
      send_heartbeat();
    }

    /// <summary>
    /// Writes an empty heartbeat_args and flushes it; the whole cost of the call is the write and
    /// the flush.
    /// </summary>
    public void send_heartbeat()
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("heartbeat", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      heartbeat_args args = new heartbeat_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Returns the server's player struct; no error fields are checked, so a reply without a value
    /// raises MissingResult.
    /// </summary>
    public player get_player()
    {
      send_get_player();
      return recv_get_player();
    }

    public void send_get_player()
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("get_player", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      get_player_args args = new get_player_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public player recv_get_player()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_player_result result = new get_player_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success)
      {
        return result.Success;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "get_player failed: unknown result");
    }

    /// <summary>
    /// Takes no arguments and returns a player_editor_objects struct.
    /// </summary>
    public player_editor_objects get_player_editor_objects()
    {
      send_get_player_editor_objects();
      return recv_get_player_editor_objects();
    }

    public void send_get_player_editor_objects()
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("get_player_editor_objects", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      get_player_editor_objects_args args = new get_player_editor_objects_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public player_editor_objects recv_get_player_editor_objects()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_player_editor_objects_result result = new get_player_editor_objects_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success)
      {
        return result.Success;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "get_player_editor_objects failed: unknown result");
    }

    /// <summary>
    /// Returns the same player_editor_objects type as get_player_editor_objects, but the request
    /// carries an IslandID.
    /// </summary>
    public player_editor_objects get_res_point_editor_objects(int IslandID)
    {
      send_get_res_point_editor_objects(IslandID);
      return recv_get_res_point_editor_objects();
    }

    public void send_get_res_point_editor_objects(int IslandID)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("get_res_point_editor_objects", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      get_res_point_editor_objects_args args = new get_res_point_editor_objects_args();
      args.IslandID = IslandID;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public player_editor_objects recv_get_res_point_editor_objects()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_res_point_editor_objects_result result = new get_res_point_editor_objects_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success)
      {
        return result.Success;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "get_res_point_editor_objects failed: unknown result");
    }

    /// <summary>
    /// Returns the list object the result struct read, which may be empty; a reply that leaves the
    /// list field unset raises MissingResult rather than returning null.
    /// </summary>
    public List<res_point_upgrade_item> get_res_point_upgrade_info(int IslandID)
    {
      send_get_res_point_upgrade_info(IslandID);
      return recv_get_res_point_upgrade_info();
    }

    public void send_get_res_point_upgrade_info(int IslandID)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("get_res_point_upgrade_info", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      get_res_point_upgrade_info_args args = new get_res_point_upgrade_info_args();
      args.IslandID = IslandID;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public List<res_point_upgrade_item> recv_get_res_point_upgrade_info()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_res_point_upgrade_info_result result = new get_res_point_upgrade_info_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success)
      {
        return result.Success;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "get_res_point_upgrade_info failed: unknown result");
    }

    /// <summary>
    /// Sends a list of editor_object values and returns an int or throws err. The list is
    /// serialized during send_, so changes a caller makes to it after this returns do not alter
    /// what was sent.
    /// </summary>
    public int save_editor_objects(List<editor_object> editor_objects)
    {
      send_save_editor_objects(editor_objects);
      return recv_save_editor_objects();
    }

    public void send_save_editor_objects(List<editor_object> editor_objects)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("save_editor_objects", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      save_editor_objects_args args = new save_editor_objects_args();
      args.Editor_objects = editor_objects;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// The single declared error here is named err, not err1, and it is tested only after success.
    /// </summary>
    public int recv_save_editor_objects()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      save_editor_objects_result result = new save_editor_objects_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success)
      {
        return result.Success;
      }
      if (result.__isset.err) {
        throw result.Err;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "save_editor_objects failed: unknown result");
    }

    /// <summary>
    /// Sends two instance ids and returns an int; no error fields are checked for this operation.
    /// </summary>
    public int swap_editor_objects_location(int instance_id1, int instance_id2)
    {
      send_swap_editor_objects_location(instance_id1, instance_id2);
      return recv_swap_editor_objects_location();
    }

    public void send_swap_editor_objects_location(int instance_id1, int instance_id2)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("swap_editor_objects_location", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      swap_editor_objects_location_args args = new swap_editor_objects_location_args();
      args.Instance_id1 = instance_id1;
      args.Instance_id2 = instance_id2;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public int recv_swap_editor_objects_location()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      swap_editor_objects_location_result result = new swap_editor_objects_location_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success)
      {
        return result.Success;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "swap_editor_objects_location failed: unknown result");
    }

    /// <summary>
    /// Like save_editor_objects, but the request also carries an island_id; the list is written out
    /// in full during send_.
    /// </summary>
    public int save_res_point_editor_objects(int island_id, List<editor_object> editor_objects)
    {
      send_save_res_point_editor_objects(island_id, editor_objects);
      return recv_save_res_point_editor_objects();
    }

    public void send_save_res_point_editor_objects(int island_id, List<editor_object> editor_objects)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("save_res_point_editor_objects", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      save_res_point_editor_objects_args args = new save_res_point_editor_objects_args();
      args.Island_id = island_id;
      args.Editor_objects = editor_objects;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    /// <summary>
    /// Same success-then-err order as recv_save_editor_objects.
    /// </summary>
    public int recv_save_res_point_editor_objects()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      save_res_point_editor_objects_result result = new save_res_point_editor_objects_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success)
      {
        return result.Success;
      }
      if (result.__isset.err) {
        throw result.Err;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "save_res_point_editor_objects failed: unknown result");
    }

    /// <summary>
    /// Island-scoped version of swap_editor_objects_location: island_id plus two instance ids,
    /// returning an int, with no error fields checked.
    /// </summary>
    public int swap_res_editor_objects_location(int island_id, int instance_id1, int instance_id2)
    {
      send_swap_res_editor_objects_location(island_id, instance_id1, instance_id2);
      return recv_swap_res_editor_objects_location();
    }

    public void send_swap_res_editor_objects_location(int island_id, int instance_id1, int instance_id2)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("swap_res_editor_objects_location", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      swap_res_editor_objects_location_args args = new swap_res_editor_objects_location_args();
      args.Island_id = island_id;
      args.Instance_id1 = instance_id1;
      args.Instance_id2 = instance_id2;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public int recv_swap_res_editor_objects_location()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      swap_res_editor_objects_location_result result = new swap_res_editor_objects_location_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success)
      {
        return result.Success;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "swap_res_editor_objects_location failed: unknown result");
    }

    /// <summary>
    /// Takes no arguments and returns a player_world struct, or throws err if the server set it.
    /// </summary>
    public player_world get_world_data()
    {
      send_get_world_data();
      return recv_get_world_data();
    }

    public void send_get_world_data()
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("get_world_data", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      get_world_data_args args = new get_world_data_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public player_world recv_get_world_data()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_world_data_result result = new get_world_data_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success)
      {
        return result.Success;
      }
      if (result.__isset.err) {
        throw result.Err;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "get_world_data failed: unknown result");
    }

    /// <summary>
    /// Sends one island_id and returns that island_data, or throws err.
    /// </summary>
    public island_data get_island_data(int island_id)
    {
      send_get_island_data(island_id);
      return recv_get_island_data();
    }

    public void send_get_island_data(int island_id)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("get_island_data", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      get_island_data_args args = new get_island_data_args();
      args.Island_id = island_id;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public island_data recv_get_island_data()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      get_island_data_result result = new get_island_data_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success)
      {
        return result.Success;
      }
      if (result.__isset.err) {
        throw result.Err;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "get_island_data failed: unknown result");
    }

    /// <summary>
    /// Returns a list of island_data; two error fields, err1 then err2, are checked after success.
    /// </summary>
    public List<island_data> refresh_world()
    {
      send_refresh_world();
      return recv_refresh_world();
    }

    public void send_refresh_world()
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("refresh_world", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      refresh_world_args args = new refresh_world_args();
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public List<island_data> recv_refresh_world()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      refresh_world_result result = new refresh_world_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success)
      {
        return result.Success;
      }
      if (result.__isset.err1) {
        throw result.Err1;
      }
      if (result.__isset.err2) {
        throw result.Err2;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "refresh_world failed: unknown result");
    }

    /// <summary>
    /// Same request and reply shape as get_island_data: one island id is sent, and one island_data
    /// or err comes back.
    /// </summary>
    public island_data refresh_island_data(int island_id)
    {
      send_refresh_island_data(island_id);
      return recv_refresh_island_data();
    }

    public void send_refresh_island_data(int island_id)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("refresh_island_data", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      refresh_island_data_args args = new refresh_island_data_args();
      args.Island_id = island_id;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public island_data recv_refresh_island_data()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      refresh_island_data_result result = new refresh_island_data_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success)
      {
        return result.Success;
      }
      if (result.__isset.err) {
        throw result.Err;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "refresh_island_data failed: unknown result");
    }

    /// <summary>
    /// Same shape again under its own message name, so the server tells these three island calls
    /// apart only by that name.
    /// </summary>
    public island_data change_island_data(int island_id)
    {
      send_change_island_data(island_id);
      return recv_change_island_data();
    }

    public void send_change_island_data(int island_id)
    {
      oprot_.WriteMessageBegin(new Thrift.Protocol.TMessage("change_island_data", Thrift.Protocol.TMessageType.Call, seqid_ += 1));
      change_island_data_args args = new change_island_data_args();
      args.Island_id = island_id;
      args.Write(oprot_);
      oprot_.WriteMessageEnd();
      oprot_.Transport.Flush();
    }

    public island_data recv_change_island_data()
    {
      Thrift.Protocol.TMessage msg = iprot_.ReadMessageBegin();
      if (msg.Type == Thrift.Protocol.TMessageType.Exception) {
        Thrift.TApplicationException x = Thrift.TApplicationException.Read(iprot_);
        iprot_.ReadMessageEnd();
        throw x;
      }
      change_island_data_result result = new change_island_data_result();
      result.Read(iprot_);
      iprot_.ReadMessageEnd();
      if (result.__isset.success)
      {
        return result.Success;
      }
      if (result.__isset.err) {
        throw result.Err;
      }
      throw new Thrift.TApplicationException(Thrift.TApplicationException.ExceptionType.MissingResult, "change_island_data failed: unknown result");
    }

    /// <summary>
    /// Follows the same pairing as the other two-way calls: one send, then one blocking receive,
    /// returning an enemy_activity_bag.
    /// </summary>
    public enemy_activity_bag get_enemy_activities()
    {
      send_get_enemy_activities();
      return recv_get_enemy_activities();
    }

  }
}
