/*
 * Checks the Thrift layer the game talks through. Generated structs are written with the binary
 * protocol and read back unchanged, a client call goes through ZentafenRpc.Processor to a proxy
 * implementation and back, and the processor answers an unknown method name with an application
 * exception. Every hop writes into one TMemoryBuffer and then reads from a new TMemoryBuffer over
 * that buffer's bytes, so the reader starts at the first byte. FakeIface answers by method name.
 */
using System.Collections.Generic;
using System.Reflection;
using Thrift;
using Thrift.Protocol;
using Thrift.Transport;
using Xunit;

// The game keeps its state in statics (singletons, the engine's world, the channel's keys): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The RPC struct codec and the generated client/processor codec.
public class RpcCodecTests
{
    [Fact]
    public void StructsRoundTripThroughTheBinaryProtocol()
    {
        var world = new player_world { Datas = new List<island_data> { new island_data { Island_id = 7, Level_player_id = 1L << 40, Enemy_type = enemy_type.Boss, Name = "isle" } } };
        var back = TMemoryBuffer.DeSerialize<player_world>(TMemoryBuffer.Serialize(world));
        // Equal ToString output compares every field the struct prints, nested list entries
        // included; the next two asserts check the string and a value above 32 bits directly.
        Assert.Equal(world.ToString(), back.ToString());
        Assert.Equal("isle", back.Datas[0].Name);
        Assert.Equal(1L << 40, back.Datas[0].Level_player_id);

        var building = new production_building { Hole_id = 3, Finish_time = new datetime { Year = 2024, Month = 5, Second = 59 }, Temp_depot = -12 };
        var building2 = TMemoryBuffer.DeSerialize<production_building>(TMemoryBuffer.Serialize(building));
        Assert.Equal(building.ToString(), building2.ToString());
        // settle_time was never assigned, so its isset flag must still be false after the round
        // trip.
        Assert.False(building2.__isset.settle_time);

        var achievements = new achievement_list { Achievements = new List<achievement> { new achievement { Type = 4, Is_take_list = new List<short> { 1, 0, -1 } } } };
        var achievements2 = TMemoryBuffer.DeSerialize<achievement_list>(TMemoryBuffer.Serialize(achievements));
        Assert.Equal(new List<short> { 1, 0, -1 }, achievements2.Achievements[0].Is_take_list);
    }

    [Fact]
    public void CallGoesThroughClientProcessorAndBack()
    {
        var request = new TMemoryBuffer();
        // A client given only an output protocol can send but not receive; the reader further down
        // is built the other way round to take the reply.
        var client = new ZentafenRpc.Client(null, new TBinaryProtocol(request));
        var processor = new ZentafenRpc.Processor(FakeIface.Create());

        client.send_get_island_data(42);
        var reply = new TMemoryBuffer();
        processor.Process(new TBinaryProtocol(new TMemoryBuffer(request.GetBuffer())), new TBinaryProtocol(reply));
        var island = new ZentafenRpc.Client(new TBinaryProtocol(new TMemoryBuffer(reply.GetBuffer())), null).recv_get_island_data();
        Assert.Equal(42, island.Island_id);
        Assert.Equal("island 42", island.Name);

        request = new TMemoryBuffer();
        new ZentafenRpc.Client(null, new TBinaryProtocol(request)).send_start_battle(5, 6, new attacker_forces(), false);
        reply = new TMemoryBuffer();
        processor.Process(new TBinaryProtocol(new TMemoryBuffer(request.GetBuffer())), new TBinaryProtocol(reply));
        var reader = new ZentafenRpc.Client(new TBinaryProtocol(new TMemoryBuffer(reply.GetBuffer())), null);
        // FakeIface throws battle_exception for start_battle. The processor writes it as the
        // call's declared exception, and recv_start_battle throws it again on the client side with
        // its error code intact.
        var error = Assert.Throws<battle_exception>(() => reader.recv_start_battle());
        Assert.Equal(battle_exception_errcode.DEFENDER_ONLINE, error.Error_code);
    }

    [Fact]
    public void UnknownMethodIsAnsweredWithAnApplicationException()
    {
        var request = new TMemoryBuffer();
        var oprot = new TBinaryProtocol(request);
        // Writes a call header for a name the processor has no handler for, with sequence id 9,
        // followed by an argument struct, so the message body is complete for the processor to
        // read past.
        oprot.WriteMessageBegin(new TMessage("no_such_call", TMessageType.Call, 9));
        new ZentafenRpc.get_player_args().Write(oprot);
        var reply = new TMemoryBuffer();
        new ZentafenRpc.Processor(FakeIface.Create()).Process(new TBinaryProtocol(new TMemoryBuffer(request.GetBuffer())), new TBinaryProtocol(reply));
        var error = Assert.Throws<TApplicationException>(() => new ZentafenRpc.Client(new TBinaryProtocol(new TMemoryBuffer(reply.GetBuffer())), null).recv_get_player());
        Assert.Equal(TApplicationException.ExceptionType.UnknownMethod, error.Type);
    }
}

/// <summary>A small game-logic stand-in behind ZentafenRpc.Iface: answers the few calls the tests make.</summary>
public class FakeIface : DispatchProxy
{
    /// <summary>
    /// Builds an object implementing ZentafenRpc.Iface whose every method call lands in Invoke
    /// below.
    /// </summary>
    public static ZentafenRpc.Iface Create() => Create<ZentafenRpc.Iface, FakeIface>();

    /// <summary>
    /// Picks the answer by method name alone; any call not listed throws NotSupportedException, so
    /// a test that reaches an unexpected call fails.
    /// </summary>
    protected override object Invoke(MethodInfo method, object[] args) => method.Name switch
    {
        "get_island_data" => new island_data { Island_id = (int)args[0], Name = "island " + args[0] },
        "start_battle" => throw new battle_exception { Error_code = battle_exception_errcode.DEFENDER_ONLINE },
        "get_server_time_tick" => 636000000000000000L,
        _ => throw new System.NotSupportedException(method.Name),
    };
}
