// Stand-in game server: the game logic behind ZentafenRpc.Iface, computed from an in-memory world. This file holds
// the accounts, login and session, the clock and the version check; each area of the game adds its calls in its own
// partial file GameServer.<Area>.cs. A connection's calls run on that connection's thread, so the player logged in
// on it is kept per thread; outside a connection (tests) Player is the last one logged in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server;

public partial class GameServer : ServerBase
{
    /// <summary>Resource version the server offers (check_resource_version) and the protocol version login requires.</summary>
    public int ResourceVersion = 1;
    public string ResourceUrl = "";
    public int ProtocolVersion = 1;
    /// <summary>Added to the machine's clock: the server's time (tests move it).</summary>
    public TimeSpan ClockOffset = TimeSpan.Zero;

    private readonly Dictionary<string, PlayerState> accounts = new();
    private readonly object gate = new();
    private long nextPlayerId = 10001;
    private PlayerState lastLoggedIn;
    [ThreadStatic] private static PlayerState session;

    public DateTime Now => DateTime.UtcNow + ClockOffset;

    /// <summary>The player of the calling connection.</summary>
    public PlayerState Player => session ?? lastLoggedIn;

    public IReadOnlyCollection<PlayerState> Players
    {
        get { lock (gate) return accounts.Values.ToList(); }
    }

    public override long get_server_time_tick() => (long)(Now - DateTime.UnixEpoch).TotalMilliseconds;

    public override check_resource_version_res check_resource_version(int client_version) =>
        new() { Version = Math.Max(ResourceVersion, client_version), Url = ResourceUrl };

    /// <summary>
    /// The account is the device id (or an account name) with an optional password: an unknown account gets a new
    /// player, a known one its own player back. A missing or malformed id is refused, as is an old protocol. The player's
    /// connection from before (another device) is told so.
    /// </summary>
    public override long login(int pro_ver, string account, string password)
    {
        if (string.IsNullOrWhiteSpace(account) || account.Length > 64 || account.Any(char.IsControl))
            throw new account_exception { Msg = "malformed account" };
        if (pro_ver != ProtocolVersion)
            throw new version_exception { Msg = "protocol " + pro_ver + " is not " + ProtocolVersion };
        PlayerState p;
        lock (gate)
        {
            if (!accounts.TryGetValue(account, out p))
            {
                p = new PlayerState { Id = nextPlayerId++, Account = account, CreatedAt = Now };
                p.Name = "Lord" + p.Id;
                accounts[account] = p;
            }
            p.Online = true;
            p.LastHeartbeat = Now;
            session = lastLoggedIn = p;
        }
        Notifier?.LoggedIn(p.Id, account);
        return p.Id;
    }

    public override void logout()
    {
        if (Player != null) Player.Online = false;
        session = null;
    }

    public override void heartbeat()
    {
        if (Player != null) Player.LastHeartbeat = Now;
    }

    public override player get_player() => LoggedIn().ToPlayer();

    public override resource_capacity get_resource_capacity()
    {
        PlayerState p = LoggedIn();
        return new resource_capacity { Gold = p.GoldCapacity, Wood = p.WoodCapacity, Stone = p.StoneCapacity };
    }

    /// <summary>The caller's player; a call before login is refused.</summary>
    public PlayerState LoggedIn() => Player ?? throw new raw_exception { Msg = "not logged in" };
}
