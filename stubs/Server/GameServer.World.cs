// Stand-in game server: the world planet. Each player's world is made from the tables world_map (a tile's grid_type
// 1..7 is the enemy type of the island standing there, 99 the home), world_fog (free fogs are open, the others are
// bought) and level / res_point / mercenary / reinforcement / level_exp; islands stand under every fog from the start, a
// closed fog hiding its own (the game draws what the world sends and only reveals a fog's tiles once bought). The battle
// features' levels (level_type 0 with a map of their own) stand on the creeps islands after the first, in the order of
// world_fog's tiles; a PvP island is another player's castle, or a raider's laid out from the city table.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Server;

public partial class GameServer
{
    /// <summary>A player's world as the server keeps it.</summary>
    public sealed class WorldState
    {
        public readonly HashSet<int> Fogs = new();
        public readonly Dictionary<int, island_data> Islands = new();
        /// <summary>Emptied islands and when they get a new occupant.</summary>
        public readonly Dictionary<int, DateTime> Respawn = new();
        public readonly Dictionary<int, int> Generation = new();
        public readonly List<island_refresh_record> Records = new();
        public readonly Dictionary<int, List<editor_object>> ResPointObjects = new();
        /// <summary>A resource island's objects (instance to object id) as the player last saw them.</summary>
        public readonly Dictionary<int, Dictionary<int, int>> ResPointSeen = new();
        public readonly Dictionary<long, int> Battles = new();
        public List<force> Mercenaries = new();
        public int MercenaryRefreshes = 3;
        public explore_reward Explore;
    }

    public const int IslandRespawnMinutes = 10;
    public const int ChangeHours = 1;
    public const int ExploreHours = 6;
    public const int ExploreDiamondsPerFog = 5;

    private readonly Dictionary<long, WorldState> worlds = new();
    private long nextBattleId = 1;

    /// <summary>The calling player's world, made on first use.</summary>
    public WorldState World()
    {
        PlayerState p = LoggedIn();
        lock (worlds)
        {
            if (!worlds.TryGetValue(p.Id, out WorldState w))
            {
                w = new WorldState();
                worlds[p.Id] = w;
                foreach (JsonElement fog in Tables.Rows("world_fog"))
                {
                    if (fog.Int("gold") == 0)
                        w.Fogs.Add(fog.Int("fog_id"));
                    Populate(w, fog);
                }
                w.Explore = new explore_reward { Enable = true, Award_time = Date(p.CreatedAt), Diamonds = ExploreDiamondsPerFog * w.Fogs.Count };
                w.Mercenaries = PickMercenaries(p);
            }
            TutorialIsland(w, p);
            return w;
        }
    }

    /// <summary>
    /// The tutorial's enemy on tile 363 from its world fights on (guide task 200700) until the last is won (step
    /// 201199): the tutorial levels 2002, 2003 and 2004 in turn; then 2006, fought with the player's own troops, once the
    /// balloon is built (201804) until it is won (201969).
    /// </summary>
    private void TutorialIsland(WorldState w, PlayerState p)
    {
        int level = p.GuideMainStep < 200700 ? 0 : p.GuideSubStep < 200899 ? 2002 : p.GuideSubStep < 201099 ? 2003 : p.GuideSubStep < 201199 ? 2004
            : p.GuideSubStep >= 201804 && p.GuideSubStep < 201969 ? 2006 : 0;
        if (level == 0 || w.Islands.TryGetValue(363, out island_data i) && i.Level_player_id == level)
            return;
        w.Islands[363] = NewIsland(w, 363, enemy_type.Creeps);
        w.Islands[363].Level_player_id = level;
    }

    private static datetime Date(DateTime t) =>
        new() { Year = t.Year, Month = t.Month, Day = t.Day, Hour = t.Hour, Minute = t.Minute, Second = t.Second };

    private static DateTime Time(datetime d) =>
        d.Year == 0 ? DateTime.MinValue : new DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second);

    /// <summary>Puts an island on every island tile of the fog.</summary>
    private void Populate(WorldState w, JsonElement fog)
    {
        foreach (int tile in fog.Ints("grid_id"))
        {
            JsonElement? row = Tables.Row("world_map", tile);
            int kind = row?.Int("grid_type") ?? 0;
            if (kind >= 1 && kind <= 7)
                w.Islands[tile] = NewIsland(w, tile, (enemy_type)kind);
        }
    }

    /// <summary>
    /// A fresh occupant for the tile: each new one (Generation) takes the next matching table row, so a changed or
    /// respawned island differs from the last.
    /// </summary>
    private island_data NewIsland(WorldState w, int tile, enemy_type type)
    {
        PlayerState p = LoggedIn();
        int gen = w.Generation.TryGetValue(tile, out int g) ? g + 1 : 0;
        w.Generation[tile] = gen;
        var island = new island_data { Island_id = tile, Enemy_type = type, Level = p.Level, Name = "", Refresh_time = new datetime() };
        switch (type)
        {
            case enemy_type.Creeps:
            case enemy_type.Boss:
            case enemy_type.Activity:
                int levelType = type == enemy_type.Creeps ? 1 : type == enemy_type.Boss ? 2 : 4;
                List<JsonElement> levels = Tables.Rows("level").Where(l => l.Int("level_type") == levelType).ToList();
                JsonElement level = Feature(tile) ?? levels[(tile + gen) % levels.Count];
                island.Level_player_id = level.Int("id");
                island.Level = level.Int("level");
                island.Gold = level.Int("gold_award");
                island.Wood = level.Int("wood_award");
                island.Stone = level.Int("stone_award");
                island.Pk = 2 * island.Level;
                if (type == enemy_type.Activity)
                    island.Refresh_time = Date(Now.AddMinutes(30));
                break;
            case enemy_type.Pvp:
                List<PlayerState> others = Players.Where(o => o.Id != p.Id).OrderBy(o => o.Id).ToList();
                PlayerState other = gen % (others.Count + 1) < others.Count ? others[gen % (others.Count + 1)] : null;
                island.Level_player_id = other?.Id ?? 900000 + tile * 10 + gen % 10;
                island.Name = other?.Name ?? "Raider" + (tile * 10 + gen % 10);
                island.Level = other?.Level ?? Math.Max(1, p.Level + gen % 3 - 1);
                island.Gold = 300 * island.Level;
                island.Wood = 200 * island.Level;
                island.Stone = 100 * island.Level;
                island.Pk = 5 + island.Level;
                island.Refresh_time = Date(Now.AddHours(ChangeHours));
                break;
            case enemy_type.ResourcePoint:
            case enemy_type.ResourcePointOwn:
                List<JsonElement> points = Tables.Rows("res_point");
                island.Ext_id = points[(tile + gen) % points.Count].Int("type");
                island.Level_player_id = 800000 + tile;
                island.Level = 1 + gen % 3;
                island.Refresh_time = Date(Now.AddHours(ChangeHours));
                break;
            case enemy_type.TreasureCase:
                island.Level_player_id = 1;
                island.Level = 1 + tile % 4;
                break;
        }
        return island;
    }

    /// <summary>
    /// The battle feature's level a creeps tile holds: the features (level_type 0 with a map of their own) in id order go
    /// to the creeps tiles of world_fog after its first.
    /// </summary>
    private static JsonElement? Feature(int tile)
    {
        List<int> creeps = Tables.Rows("world_fog").SelectMany(f => f.Ints("grid_id"))
            .Where(t => Tables.Row("world_map", t)?.Int("grid_type") == (int)enemy_type.Creeps).ToList();
        List<JsonElement> features = Tables.Rows("level").Where(l => l.Int("level_type") == 0 && l.Int("map_tplt_id") == l.Int("id")).ToList();
        int i = creeps.IndexOf(tile) - 1;
        return i >= 0 && i < features.Count ? features[i] : null;
    }

    private island_data Island(int island_id) =>
        World().Islands.TryGetValue(island_id, out island_data i) ? i : throw new refresh_island_exception { Error_code = 1 };

    /// <summary>
    /// Empties a beaten or opened island; it gets a new occupant IslandRespawnMinutes later. A beaten resource island
    /// becomes the player's own instead (its carrier brings its produce to the city).
    /// </summary>
    public void EmptyIsland(int island_id)
    {
        WorldState w = World();
        if (Island(island_id).Enemy_type == enemy_type.ResourcePoint)
        {
            Island(island_id).Enemy_type = enemy_type.ResourcePointOwn;
            return;
        }
        Island(island_id).Level_player_id = 0;
        w.Respawn[island_id] = Now.AddMinutes(IslandRespawnMinutes);
    }

    private void Record(WorldState w, island_data island) =>
        w.Records.Add(new island_refresh_record { Island_id = island.Island_id, Enemy_type = island.Enemy_type, Refreshed_time = Date(Now) });

    public override player_world get_world_data() => new() { Datas = World().Islands.Values.ToList() };

    public override island_data get_island_data(int island_id) => Island(island_id);

    /// <summary>
    /// The emptied islands whose time has come get their new occupant; each but an event island takes a cup off the
    /// player (as the client counts them). A chest comes back quietly, in the next world data.
    /// </summary>
    public override List<island_data> refresh_world()
    {
        WorldState w = World();
        var refreshed = new List<island_data>();
        foreach (int id in w.Respawn.Where(r => r.Value <= Now).Select(r => r.Key).ToList())
        {
            w.Respawn.Remove(id);
            island_data island = w.Islands[id] = NewIsland(w, id, w.Islands[id].Enemy_type);
            if (island.Enemy_type == enemy_type.TreasureCase)
                continue;
            Record(w, island);
            refreshed.Add(island);
            if (island.Enemy_type != enemy_type.Activity)
                LoggedIn().Pk--;
        }
        return refreshed;
    }

    /// <summary>An activity island past its refresh time gets a new level.</summary>
    public override island_data refresh_island_data(int island_id)
    {
        WorldState w = World();
        island_data island = Island(island_id);
        if (island.Enemy_type != enemy_type.Activity || Time(island.Refresh_time) > Now)
            throw new refresh_island_exception { Error_code = 2 };
        island = w.Islands[island_id] = NewIsland(w, island_id, island.Enemy_type);
        Record(w, island);
        return island;
    }

    /// <summary>A player or resource-point island may be swapped for another once its refresh time has passed.</summary>
    public override island_data change_island_data(int island_id)
    {
        WorldState w = World();
        island_data island = Island(island_id);
        if ((island.Enemy_type != enemy_type.Pvp && island.Enemy_type != enemy_type.ResourcePoint) || Time(island.Refresh_time) > Now)
            throw new refresh_island_exception { Error_code = 2 };
        island = w.Islands[island_id] = NewIsland(w, island_id, island.Enemy_type);
        Record(w, island);
        return island;
    }

    /// <summary>The military log: a day's count of the castle's scoutings, attacks and falls, each defence, the refreshes.</summary>
    public override enemy_activity_bag get_enemy_activities()
    {
        WorldState w = World();
        List<battle_info> defences = Defences();
        List<DateTime> spied = Spied();
        List<enemy_activity_daily> days = defences.Select(d => Time(d.Create_time).Date).Concat(spied.Select(t => t.Date)).Distinct()
            .Select(day => new enemy_activity_daily
            {
                Report_time = Date(day), Spied_times = spied.Count(t => t.Date == day),
                Attacked_times = defences.Count(d => Time(d.Create_time).Date == day),
                Lost_times = defences.Count(d => Time(d.Create_time).Date == day && d.Is_attacker_won == 1),
            }).ToList();
        return new enemy_activity_bag { Dailies = days, Battle_infos = defences, Island_refresh_records = w.Records.ToList() };
    }

    public override unread_enemy_activity_data get_unread_enemy_activities_count(datetime last_read_time)
    {
        List<island_refresh_record> fresh = World().Records.Where(r => Time(r.Refreshed_time) > Time(last_read_time)).ToList();
        int Count(params enemy_type[] types) => fresh.Count(r => types.Contains(r.Enemy_type));
        (int lost, int held) = DefenceCounts(Time(last_read_time));
        return new unread_enemy_activity_data
        {
            Defence_castle_failure_count = lost, Defence_castle_success_count = held,
            Island_pve_count = Count(enemy_type.Creeps), Island_boss_count = Count(enemy_type.Boss),
            Island_active_count = Count(enemy_type.Activity), Island_pvp_count = Count(enemy_type.Pvp, enemy_type.ResourcePoint),
        };
    }

    public override List<int> get_world_fog_info() => World().Fogs.OrderBy(f => f).ToList();

    /// <summary>Buys a fog: the expected gold must be the fog's price and the player must hold it.</summary>
    public override open_world_fog_data open_world_fog(int fog_id, cost expect_cost)
    {
        WorldState w = World();
        PlayerState p = LoggedIn();
        JsonElement fog = Tables.Row("world_fog", fog_id) ?? throw new world_fog_exception { Error_code = 1 };
        int gold = fog.Int("gold");
        if (gold == 0 || w.Fogs.Contains(fog_id))
            throw new world_fog_exception { Error_code = 2 };
        if (expect_cost == null || expect_cost.Gold != gold)
            throw new world_fog_exception { Error_code = 3 };
        if (p.Gold < gold)
            throw new world_fog_exception { Error_code = 4 };
        p.Gold -= gold;
        w.Fogs.Add(fog_id);
        w.Explore.Diamonds = ExploreDiamondsPerFog * w.Fogs.Count;
        Notifier?.PushTo(p.Id, new new_explore_data_notify { Reward_data = w.Explore });
        return new open_world_fog_data { Fog_id = fog_id, Cost = new cost { Gold = gold } };
    }

    /// <summary>A chest gives its diamonds once; the tile gets a new chest later.</summary>
    public override int open_treasure_case(int island_id)
    {
        island_data island = Island(island_id);
        if (island.Enemy_type != enemy_type.TreasureCase || island.Level_player_id == 0)
            throw new refresh_island_exception { Error_code = 3 };
        int diamonds = 2 * island.Level + 1;
        LoggedIn().Diamond += diamonds;
        EmptyIsland(island_id);
        return diamonds;
    }

    public override explore_reward get_explore_reward() => World().Explore;

    /// <summary>
    /// The due exploring reward, ExploreDiamondsPerFog for each open fog (the explored world): the client must expect its
    /// diamonds; the next one comes ExploreHours later.
    /// </summary>
    public override int take_explore_reward(datetime client_now, int expect_diamonds)
    {
        explore_reward reward = World().Explore;
        if (!reward.Enable || Time(reward.Award_time) > Now)
            throw new take_explore_reward_exception { Error_code = 1 };
        if (expect_diamonds != reward.Diamonds)
            throw new take_explore_reward_exception { Error_code = 2 };
        LoggedIn().Diamond += reward.Diamonds;
        reward.Award_time = Date(Now.AddHours(ExploreHours));
        return expect_diamonds;
    }

    /// <summary>Own units are the city's (the city part adds them); the offered mercenaries and a reinforcement of the player's level.</summary>
    public override attacker_forces get_forces()
    {
        PlayerState p = LoggedIn();
        var own = new List<force>();
        CityForces(own);
        JsonElement? friend = Tables.Rows("reinforcement").Where(r => r.Int("friend_level") <= p.Level)
            .Select(r => (JsonElement?)r).LastOrDefault();
        var support = new List<force>();
        if (friend != null)
            support.Add(new force { Army_object_id = (int)editor_object_type.ARMY * ObjectTypeCast + friend.Value.Int("npc_template_id"), Ext_id = friend.Value.Int("reinforcement_id"), Force_class = force_class.SUPPORT });
        return new attacker_forces { Own_forces = own, Mercenaries = World().Mercenaries.ToList(), Support = support };
    }

    /// <summary>The player's own units for an attack.</summary>
    partial void CityForces(List<force> own);

    /// <summary>Three mercenaries of the player's level, drawn by weight.</summary>
    private List<force> PickMercenaries(PlayerState p)
    {
        var pool = Tables.Rows("mercenary").Where(m => m.Int("level_min") <= p.Level && p.Level <= m.Int("level_max")).ToList();
        var random = new Random();
        var picked = new List<force>();
        for (int i = 0; i < 3 && pool.Count > 0; i++)
        {
            int roll = random.Next(pool.Sum(m => m.Int("random_weight")));
            JsonElement m = pool.First(x => (roll -= x.Int("random_weight")) < 0);
            picked.Add(new force { Army_object_id = (int)editor_object_type.ARMY * ObjectTypeCast + m.Int("npc_template_id"), Ext_id = m.Int("mercenary_id"), Force_class = force_class.MERCENARY });
        }
        return picked;
    }

    public override int get_mercenary_refresh_count() => World().MercenaryRefreshes;

    public const int MercenaryRefreshDiamonds = 10;

    /// <summary>A free refresh while some are left, else one paid with diamonds.</summary>
    public override refresh_mercenaries_res refresh_mercenaries(bool use_diamond)
    {
        WorldState w = World();
        PlayerState p = LoggedIn();
        int cost = 0;
        if (w.MercenaryRefreshes > 0 && !use_diamond)
            w.MercenaryRefreshes--;
        else if (use_diamond && p.Diamond >= MercenaryRefreshDiamonds)
            p.Diamond -= cost = MercenaryRefreshDiamonds;
        else
            throw new raw_exception { Msg = "no mercenary refresh left" };
        w.Mercenaries = PickMercenaries(p);
        return new refresh_mercenaries_res { Mercenaries = w.Mercenaries.ToList(), Cost_diamond = cost };
    }

    /// <summary>The gold an attack costs at the player's level (level_exp).</summary>
    public int AttackCost(PlayerState p) => Tables.Row("level_exp", p.Level)?.Int("attack_cost") ?? 0;

    /// <summary>
    /// Starts an attack on the island's current occupant: its gold cost is paid, a shortfall in diamonds when the client
    /// allows it (at the client's rate: 2000 + 20 a level gold a diamond).
    /// </summary>
    public override start_battle_res start_battle(long defender_id, int island_id, attacker_forces attacker_forces, bool use_xdiamond)
    {
        WorldState w = World();
        PlayerState p = LoggedIn();
        island_data island = Island(island_id);
        if (island.Level_player_id == 0 || island.Level_player_id != defender_id)
            throw new refresh_island_exception { Error_code = 4 };
        int gold = AttackCost(p), xdiamond = 0;
        if (gold > p.Gold)
        {
            int shortfall = gold - p.Gold;
            xdiamond = (int)Math.Ceiling(shortfall / (float)(2000 + p.Level * 20 + (int)Math.Ceiling(shortfall * 5f / 10000f)));
            if (!use_xdiamond || xdiamond > p.Diamond)
                throw new battle_exception { Error_code = battle_exception_errcode.ATTACK_NOT_AVAILABLE };
            gold = p.Gold;
        }
        p.Gold -= gold;
        p.Diamond -= xdiamond;
        long battle = nextBattleId++;
        w.Battles[battle] = island_id;
        return new start_battle_res { Battle_id = battle, Cost_gold = gold, Cost_diamond = 0, Xcost_diamond = xdiamond };
    }

    /// <summary>
    /// The player's tactics: each tactics research (research object_type 3, its object_id the tactics type) done to a
    /// level brings that level's tactics row value.
    /// </summary>
    public override List<tactics_data> get_tactics() => City().Research.Values
        .Select(r => (r.Level, Row: Tables.Row("research", r.Research_type))).Where(r => r.Level > 0 && r.Row?.Int("object_type") == 3)
        .Select(r => new tactics_data { Tactics_type = (sbyte)r.Row.Value.Int("object_id"),
            Tactics_value = Tables.Row("tactics", r.Row.Value.Int("object_id") * 100 + r.Level).Value.Int("tactics_value") }).ToList();

    public override pve_battle_data get_pve_battle_data(int level_id, int island_id)
    {
        JsonElement level = Tables.Row("level", level_id) ?? throw new refresh_island_exception { Error_code = 5 };
        return new pve_battle_data
        {
            Attacker_tactics = get_tactics(), Attacker_addition = new attacker_addition(), Defender_addition = new defender_addition(),
            Auto_fight_level = level.Int("level"), Reward_pk = Island(island_id).Pk,
        };
    }

    /// <summary>
    /// A castle visit (island 0), or the castle of a PvP island: another player's city as it stands (its scouting, before
    /// the battle starts, the player is told of), or a raider's.
    /// </summary>
    public override pvp_battle_data get_pvp_battle_data(long defender_id, int island_id)
    {
        if (island_id == 0)
            return Visit(defender_id);
        PlayerState defender = Players.FirstOrDefault(o => o.Id == defender_id);
        if (defender != null && Island(island_id).Level_player_id == defender_id && !World().Battles.ContainsValue(island_id))
            Spy(defender);
        CityState castle = defender != null ? CityOf(defender) : RaiderCity();
        return Defender(defender_id, island_id, castle.Objects.Values.ToList(), GarrisonForces(castle));
    }

    public override pvp_battle_data get_pvr_battle_data(long resource_point_id, int island_id) =>
        Defender(resource_point_id, island_id, ResPoint(island_id), new());

    private pvp_battle_data Defender(long defender_id, int island_id, List<editor_object> objects, List<force> garrisons)
    {
        island_data island = Island(island_id);
        if (island.Level_player_id != defender_id)
            throw new refresh_island_exception { Error_code = 4 };
        return new pvp_battle_data
        {
            Defender_editor_objects = new player_editor_objects { Player_id = defender_id, Objects = objects.ToList() },
            Defender_forces = new defender_forces { Own_forces = new(), Garrison_forces = garrisons },
            Attacker_tactics = get_tactics(), Defender_tactics = new(), Attacker_addition = new attacker_addition(),
            Defender_addition = new defender_addition(), Constructing_buildings = new(), Auto_fight_level = island.Level, Reward_pk = island.Pk,
            Defender_level = island.Level,
        };
    }

    private List<editor_object> ResPoint(int island_id)
    {
        WorldState w = World();
        if (!w.ResPointObjects.TryGetValue(island_id, out List<editor_object> objects))
            w.ResPointObjects[island_id] = objects = new List<editor_object>();
        return objects;
    }

    public override player_editor_objects get_res_point_editor_objects(int IslandID)
    {
        Island(IslandID);
        return new player_editor_objects { Player_id = LoggedIn().Id, Objects = ResPoint(IslandID).ToList() };
    }

    /// <summary>What stands on the resource island that was not there, or stood a level lower, at the player's last look.</summary>
    public override List<res_point_upgrade_item> get_res_point_upgrade_info(int IslandID)
    {
        Island(IslandID);
        WorldState w = World();
        Dictionary<int, int> seen = w.ResPointSeen.TryGetValue(IslandID, out var s) ? s : new();
        List<res_point_upgrade_item> changed = ResPoint(IslandID).Where(o => !seen.TryGetValue(o.Instance_id, out int before) || before != o.Object_id)
            .Select(o => new res_point_upgrade_item { Instance_id = o.Instance_id, Object_id = o.Object_id,
                Type = seen.ContainsKey(o.Instance_id) ? res_point_item_upgrade_type.UPGRADE : res_point_item_upgrade_type.ADD }).ToList();
        w.ResPointSeen[IslandID] = ResPoint(IslandID).ToDictionary(o => o.Instance_id, o => o.Object_id);
        return changed;
    }

    public override int save_res_point_editor_objects(int island_id, List<editor_object> editor_objects)
    {
        if (Island(island_id).Enemy_type != enemy_type.ResourcePointOwn)
            throw new building_exception { Error_code = building_exception_errcode.OTHERS };
        List<editor_object> objects = ResPoint(island_id);
        foreach (editor_object o in editor_objects)
        {
            objects.RemoveAll(x => x.Instance_id == o.Instance_id);
            objects.Add(o);
        }
        return objects.Count;
    }

    public override int swap_res_editor_objects_location(int island_id, int instance_id1, int instance_id2)
    {
        List<editor_object> objects = ResPoint(island_id);
        editor_object a = objects.FirstOrDefault(o => o.Instance_id == instance_id1), b = objects.FirstOrDefault(o => o.Instance_id == instance_id2);
        if (a == null || b == null)
            return 0;
        (a.Grid_x, b.Grid_x, a.Grid_y, b.Grid_y) = (b.Grid_x, a.Grid_x, b.Grid_y, a.Grid_y);
        return 1;
    }
}
