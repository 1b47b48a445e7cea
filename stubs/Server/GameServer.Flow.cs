// Stand-in game server: the battle's end and its records. A battle the world part started (start_battle), or a tutorial
// level's that the guide started itself, is settled here: a win takes the island's loot (up to the storage capacity;
// from another player's castle what its owner holds) and empties the island; a battle against another player's castle
// goes into that player's military log; the attacker's fallen units go to the city part (ForcesLost), but for a lost
// tutorial level's. Reports are kept as the client uploads them, the statistics as sent.
// A day after the account began, raiders attack the city once ("castle attacked"): until then get_mock_battle
// plans it, afterwards it hands over the battle for the client to compute in the background and report; the
// settled attack goes into the player's military log with its report.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Server;

public partial class GameServer
{
    public sealed class BattleRecords
    {
        public readonly Dictionary<long, byte[]> Reports = new();
        public readonly List<battle_result> Results = new();
        public readonly List<player_battle_info> Statistics = new();
        public readonly Dictionary<long, short> RecommendOpens = new();
        public bool MockSettled;
    }

    /// <summary>Hours after the account began when raiders attack the city.</summary>
    public const int MockAttackHours = 24;

    private readonly Dictionary<long, BattleRecords> battleRecords = new();

    public BattleRecords Battles()
    {
        PlayerState p = LoggedIn();
        lock (battleRecords)
        {
            if (!battleRecords.TryGetValue(p.Id, out BattleRecords r))
                battleRecords[p.Id] = r = new BattleRecords();
            return r;
        }
    }

    /// <summary>The attacker's units that fell in a settled battle (the city part takes them off its camps).</summary>
    partial void ForcesLost(List<force> lost);

    /// <summary>
    /// Settles a battle this player started (or the guide, battle 0 of a tutorial level): 1 when accepted, 0 for a
    /// battle the server does not know (already settled, or never started).
    /// </summary>
    public override int finish_battle(battle_result battle_result)
    {
        PlayerState p = LoggedIn();
        WorldState w = World();
        if (battle_result != null && battle_result.Battle_id == MockBattleId(p) && !Battles().MockSettled)
        {
            Battles().MockSettled = true;
            Battles().Results.Add(battle_result);
            player raider = MockRaider(p);
            RecordDefence(p.Id, battle_result.Battle_id, raider.Name, raider.Level, raider.Pk, battle_result.Is_attacker_won == 1, new cost());
            return 1;
        }
        if (battle_result != null && battle_result.Battle_id == 0 && TutorialLevel(battle_result.Defender_id))
            return GuideBattle(p, battle_result);
        if (battle_result == null || !w.Battles.TryGetValue(battle_result.Battle_id, out int island_id) || island_id != battle_result.Island_id)
            return 0;
        w.Battles.Remove(battle_result.Battle_id);
        island_data island = Island(island_id);
        PlayerState defender = island.Enemy_type == enemy_type.Pvp ? Players.FirstOrDefault(o => o.Id == island.Level_player_id) : null;
        var loot = new cost { Gold = island.Gold, Wood = island.Wood, Stone = island.Stone };
        if (defender != null)
            loot = new cost { Gold = Math.Min(loot.Gold, defender.Gold), Wood = Math.Min(loot.Wood, defender.Wood), Stone = Math.Min(loot.Stone, defender.Stone) };
        if (battle_result.Is_attacker_won == 1)
        {
            Earn(p, loot);
            p.Pk += island.Pk;
            EmptyIsland(island_id);
            if (defender != null)
                Pay(defender, loot);
        }
        if (defender != null)
            RecordDefence(defender.Id, battle_result.Battle_id, p.Name, p.Level, p.Pk, battle_result.Is_attacker_won == 1, loot);
        if (battle_result.Attacker_loses != null && battle_result.Attacker_loses.Own_forces != null
            && (battle_result.Is_attacker_won == 1 || !TutorialLevel(island.Level_player_id)))
            ForcesLost(battle_result.Attacker_loses.Own_forces.ToList());
        Battles().Results.Add(battle_result);
        return 1;
    }

    /// <summary>
    /// The tutorial's levels (2001 to 2006, the client's Level_Static). The guide plays a lost one again
    /// (GuideFinishBattleTask), with no step to recruit, so its loss costs no troops.
    /// </summary>
    private static bool TutorialLevel(long level) => level >= 2001 && level <= 2006;

    /// <summary>
    /// A tutorial level's battle the guide started itself (battle 0, on the level's own troops): a win pays what its
    /// result screen shows, the level's award and the attack's cost, once.
    /// </summary>
    private int GuideBattle(PlayerState p, battle_result battle_result)
    {
        if (Battles().Results.Any(b => b.Battle_id == 0 && b.Defender_id == battle_result.Defender_id && b.Is_attacker_won == 1))
            return 0;
        if (battle_result.Is_attacker_won == 1)
        {
            var level = Tables.Row("level", (int)battle_result.Defender_id).Value;
            Earn(p, new cost { Gold = level.Int("gold_award") + AttackCost(p), Wood = level.Int("wood_award"), Stone = level.Int("stone_award") });
        }
        Battles().Results.Add(battle_result);
        return 1;
    }

    /// <summary>Adds a gain to the player's stock: each resource up to its storage capacity, the diamonds whole.</summary>
    private static void Earn(PlayerState p, cost gain)
    {
        p.Gold = Math.Min(p.GoldCapacity, p.Gold + gain.Gold);
        p.Wood = Math.Min(p.WoodCapacity, p.Wood + gain.Wood);
        p.Stone = Math.Min(p.StoneCapacity, p.Stone + gain.Stone);
        p.Diamond += gain.Diamond;
    }

    public override void send_battle_info(player_battle_info battle_info) => Battles().Statistics.Add(battle_info);

    public override void send_pve_open_recommend_time(long pve_id, short open_recommend_time) =>
        Battles().RecommendOpens[pve_id] = open_recommend_time;

    /// <summary>Keeps the report of a battle this player fought (its id is the battle's).</summary>
    public override int save_battle_report(long report_id, byte[] content, string report_version)
    {
        BattleRecords r = Battles();
        if (content == null || content.Length == 0 || !r.Results.Any(b => b.Battle_id == report_id))
            throw new battle_exception { Error_code = battle_exception_errcode.OTHERS };
        r.Reports[report_id] = content;
        return 1;
    }

    /// <summary>A kept report, as uploaded (the client checks its version).</summary>
    public override byte[] get_battle_report(long report_id, string report_version)
    {
        lock (battleRecords)
        {
            foreach (BattleRecords r in battleRecords.Values)
                if (r.Reports.TryGetValue(report_id, out byte[] content))
                    return content;
        }
        throw new battle_exception { Error_code = battle_exception_errcode.OTHERS };
    }

    /// <summary>The id of the player's "castle attacked" battle (one per player).</summary>
    public static long MockBattleId(PlayerState p) => 700000000L + p.Id;

    private static player MockRaider(PlayerState p)
    {
        int level = Math.Clamp(p.Level, 1, 3);
        return new player { Player_id = 900000 + p.Id, Name = "Raider" + p.Id % 1000, Level = level, Pk = 5 * level };
    }

    /// <summary>
    /// The raiders' attack on the city: planned while it lies ahead, handed over (with the city as it stands and the
    /// raiders' forces) once it is due and until the client has reported it.
    /// </summary>
    public override mock_battle get_mock_battle()
    {
        PlayerState p = LoggedIn();
        var result = new mock_battle { Data_list = new(), Plan_list = new() };
        if (Battles().MockSettled)
            return result;
        DateTime due = p.CreatedAt.AddHours(MockAttackHours);
        if (Now < due)
        {
            result.Plan_list.Add(new mock_battle_plan { Battle_id = MockBattleId(p), Battle_type = mock_battle_type.FIRST_LOGIN, Start_time = Date(due) });
            return result;
        }
        int level = MockRaider(p).Level;
        var raiders = new List<force>();
        foreach (int armyType in new[] { 1, 2, 3 })
            raiders.Add(new force { Army_object_id = 100000000 + armyType * 100 + level, Anger_id = armyType * 100 + level, Force_class = force_class.OWN_FORCE });
        result.Data_list.Add(new mock_battle_data
        {
            Battle_id = MockBattleId(p), Battle_type = mock_battle_type.FIRST_LOGIN, Start_time = Date(due),
            Attacker_info = MockRaider(p),
            Battle_data = new pvp_battle_data
            {
                Defender_editor_objects = get_player_editor_objects(),
                Defender_forces = new defender_forces { Own_forces = new(), Garrison_forces = GarrisonForces(City()) },
                Attacker_tactics = new(), Defender_tactics = get_tactics(), Attacker_addition = new attacker_addition(),
                Defender_addition = new defender_addition(), Constructing_buildings = new(), Auto_fight_level = 0, Reward_pk = 0,
            },
            Forces = new attacker_forces { Own_forces = raiders, Mercenaries = new(), Support = new() },
        });
        return result;
    }
}
