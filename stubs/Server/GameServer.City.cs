// Stand-in game server: the home city. Each player's city is made from the tables city (build slots), building,
// block_type, army / army_type, research / research_upgrade, todolist and achievement, laid on the map template
// battlefield. Every price is worked out from the player as the client works it out (see ResourceConvert), so the
// client's own check of each reply holds; work whose time is up is finished when the player's city is next looked at.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Server;

public partial class GameServer
{
    /// <summary>
    /// Keeps every player's city in memory and answers the city requests against it: buildings and
    /// their running work, map objects, trees and rocks, attack and defence camps, research,
    /// production depots, to-do tasks and achievements. Each request reaches its city through
    /// City(), which makes the city on first use and then, under the cities lock, completes every
    /// construction, upgrade, research and recruit whose finish time has passed and recomputes
    /// storage capacity. Completing work calls CityEvent, which moves to-do tasks and achievements
    /// and pushes notices when Notifier is set. Prices come from shared formulas for resources and
    /// time in diamonds, and times the client sends are used only within ClockTolerance of the
    /// server clock. Checks mostly run before any stock or diamonds are taken, and a failed one
    /// throws the exception type of its area.
    /// </summary>
    public sealed class CityBuilding
    {
        /// <summary>
        /// Building id: the building type times 100 plus its level, so Id / 100 gives the type and
        /// Id % 100 the level (type 4 at level 3 is 403).
        /// </summary>
        public int Id;
        /// <summary>
        /// End of the running work; for an idle building, the time its last work ended or was
        /// cancelled.
        /// </summary>
        public DateTime Finish;
        /// <summary>building_time_type, or Idle.</summary>
        public int Work = Idle;
        /// <summary>
        /// Every check for running work compares Work with this value, so it must differ from
        /// Constructing and Upgrading.
        /// </summary>
        public const int Idle = 2;
    }

    /// <summary>
    /// Resources produced but not yet reaped: Temp holds the amount counted up to Settle, and
    /// production after Settle is added when the depot is next settled or reaped.
    /// </summary>
    public sealed class Depot
    {
        public DateTime Settle;
        public int Temp;
    }

    /// <summary>A player's city as the server keeps it.</summary>
    public sealed class CityState
    {
        /// <summary>
        /// Keyed by hole id (the build slot). The same number is the instance id of the building's
        /// object in Objects, which is how cancelling a construction removes both.
        /// </summary>
        public readonly Dictionary<int, CityBuilding> Buildings = new();
        /// <summary>
        /// Map objects by instance id: buildings under their hole id, blocks under their block
        /// number plus the resource-block base.
        /// </summary>
        public readonly Dictionary<int, editor_object> Objects = new();
        /// <summary>
        /// Block number (1, 2, ...) to block type; an entry goes when its block is reaped.
        /// </summary>
        public readonly Dictionary<int, int> Blocks = new();
        /// <summary>
        /// Attack camps by hole, made by Built when a camp building finishes.
        /// </summary>
        public readonly Dictionary<int, attack_camp> Camps = new();
        /// <summary>The troops a camp last finished recruiting, by hole.</summary>
        public readonly Dictionary<int, int> LastArmy = new();
        /// <summary>
        /// Defence camp hole to the army id it holds.
        /// </summary>
        public readonly Dictionary<int, int> Garrisons = new();
        /// <summary>
        /// Keyed by research type.
        /// </summary>
        public readonly Dictionary<int, research_data> Research = new();
        /// <summary>
        /// Depots of the producing buildings, by hole.
        /// </summary>
        public readonly Dictionary<int, Depot> Producers = new();
        /// <summary>
        /// One depot per resource type, made the first time its carrier is looked at.
        /// </summary>
        public readonly Dictionary<resource_type, Depot> Carriers = new();
        public readonly Dictionary<int, todo_item> Todos = new();
        public readonly Dictionary<int, achievement> Achievements = new();
        /// <summary>
        /// MinValue never shares a date with the server clock, so a new city can take its first
        /// daily reward at once.
        /// </summary>
        public DateTime DailyTaken = DateTime.MinValue;
    }

    /// <summary>
    /// Object ids are the editor object type times this plus the id within the type, so building
    /// 403 as a map object is BUILDING * 100000000 + 403.
    /// </summary>
    public const int ObjectTypeCast = 100000000;
    public const int Constructing = (int)building_time_type.CONSTRUCTING;
    public const int Upgrading = (int)building_time_type.UPGRADING;
    /// <summary>The buildings a new city starts with, by building type: two barracks, for the tutorial's two recruits.</summary>
    public static readonly int[] StartBuildings = { 1, 2, 4, 10, 10 };
    /// <summary>How far apart the client's clock and the server's may be for a time the client sends.</summary>
    public static readonly TimeSpan ClockTolerance = TimeSpan.FromSeconds(60);
    /// <summary>The finish time of a research not running (the client's TimeUtil.FinishTime).</summary>
    public static readonly DateTime NoTime = new(1900, 1, 1);

    /// <summary>
    /// Keyed by player id and locked both where a city is made and while City() settles it.
    /// </summary>
    private readonly Dictionary<long, CityState> cities = new();

    /// <summary>Where pushes go (the server the host runs); null sends none.</summary>
    public RpcServer Notifier;

    /// <summary>The calling player's city, made on first use; work whose time is up is finished first.</summary>
    public CityState City()
    {
        PlayerState p = LoggedIn();
        CityState c = CityOf(p);
        // CityOf releases its own lock before this one is taken, so settling and capacity run
        // under a second hold of the same lock.
        lock (cities)
        {
            // Settle runs before UpdateCapacity because a finished construction or upgrade changes
            // what the buildings store.
            Settle(p, c, Now);
            UpdateCapacity(p, c);
            return c;
        }
    }

    /// <summary>A new city: the StartBuildings (in the first slots of their type), or every slot of castle level 1 for a raider's castle.</summary>
    private CityState NewCity(bool raider = false)
    {
        var c = new CityState();
        JsonElement template = Template();
        // Birth-place hexes, and below every build slot's position, are kept out of the free hexes
        // that blocks are placed on.
        var used = new HashSet<(int, int)>(template.GetProperty("birth_place").EnumerateArray().Select(e => (e.Int("x"), e.Int("y"))));
        // A raider's castle fills every slot of castle level 1 or lower. A player's city takes,
        // for each type in StartBuildings, as many slots of that type as the type appears there,
        // lowest hole ids first; type 10, listed twice, gets the two lowest type-10 slots.
        IEnumerable<JsonElement> slots = raider ? Tables.Rows("city").Where(r => r.Int("stronghold_level") <= 1)
            : StartBuildings.GroupBy(type => type).SelectMany(type => Tables.Rows("city").Where(r => r.Int("building_type") == type.Key)
                .OrderBy(r => r.Int("hole_id")).Take(type.Count()));
        foreach (JsonElement slot in slots)
        {
            // New buildings start at level 1: type 10 gives id 1001.
            int hole = slot.Int("hole_id"), id = slot.Int("building_type") * 100 + 1;
            // Finish is now and Work stays Idle, so the building counts as finished from the
            // start.
            c.Buildings[hole] = new CityBuilding { Id = id, Finish = Now };
            AddObject(c, hole, (int)editor_object_type.BUILDING * ObjectTypeCast + id, slot.Int("init_X"), slot.Int("init_Y"));
            used.Add((slot.Int("init_X"), slot.Int("init_Y")));
            // Starts the camp, defence camp or production that the building's type has, counted
            // from now.
            Built(c, hole, id, Now);
        }
        // Every slot, built or not, is marked used so no block lands on a site that can be built
        // later.
        foreach (JsonElement slot in Tables.Rows("city"))
            used.Add((slot.Int("init_X"), slot.Int("init_Y")));
        // Free hexes are template cells without an o_id that no slot or birth place uses, kept in
        // template order.
        var free = template.GetProperty("data").EnumerateArray().Where(e => !e.TryGetProperty("o_id", out _))
            .Select(e => (e.Int("x"), e.Int("y"))).Where(xy => !used.Contains(xy)).ToList();
        List<JsonElement> blocks = Tables.Rows("block_type");
        // The i-th block_type row goes on the i-th free hex until rows or hexes run out, and block
        // numbers start at 1.
        for (int i = 0; i < blocks.Count && i < free.Count; i++)
        {
            c.Blocks[i + 1] = blocks[i].Int("block_type");
            AddObject(c, i + 1 + zentafenConstants.resource_block_instanceid_base, blocks[i].Int("o_id"), free[i].Item1, free[i].Item2);
        }
        // Research rows of object type 1 or 4 start at level 1 and not running; other research
        // types are made when first asked for, by Research.
        foreach (JsonElement r in Tables.Rows("research").Where(r => r.Int("object_type") is 1 or 4))
            c.Research[r.Int("research_type")] = new research_data { Research_type = r.Int("research_type"), Level = 1, Finish_time = Date(NoTime) };
        return c;
    }

    /// <summary>A player's city as it stands, made on first use.</summary>
    private CityState CityOf(PlayerState p)
    {
        lock (cities)
        {
            // Only the first call for a player makes the city; later calls return the same object.
            if (!cities.TryGetValue(p.Id, out CityState c))
                cities[p.Id] = c = NewCity();
            return c;
        }
    }

    /// <summary>A raider's castle: each building of castle level 1 in its slot (towers and walls too), the defence camp manned.</summary>
    private CityState RaiderCity() => NewCity(true);

    /// <summary>Each defence camp's troop stands on its camp's hex, where the camp (building type 29) sends it out.</summary>
    private static List<force> GarrisonForces(CityState c) => c.Garrisons.Select(g => new force { Army_object_id = ObjectTypeCast + g.Value,
        Anger_id = g.Value, Grid_x = c.Objects[g.Key].Grid_x, Grid_y = c.Objects[g.Key].Grid_y, Ext_id = g.Key }).ToList();

    /// <summary>
    /// Reads and parses the template file anew on each call; it is only used when a city is made.
    /// </summary>
    private static JsonElement Template() =>
        JsonDocument.Parse(File.ReadAllText(Path.Combine(UnityEngine.StandIn.Engine.ResourcesRoot, "Config/ConfigData/battlefield.json"))).RootElement;

    /// <summary>
    /// Replaces any object already stored under the instance id.
    /// </summary>
    private static void AddObject(CityState c, int instance, int object_id, int x, int y) =>
        c.Objects[instance] = new editor_object { Object_id = object_id, Instance_id = instance, Grid_x = x, Grid_y = y };

    // ---- work that finishes ----

    /// <summary>Finishes the constructions, upgrades, researches and recruits whose time is up.</summary>
    private void Settle(PlayerState p, CityState c, DateTime now)
    {
        // Buildings come first, so a camp building completed here already has its camp in Camps
        // when recruits are checked below.
        foreach (var (hole, b) in c.Buildings.ToList())
            if (b.Work != CityBuilding.Idle && b.Finish <= now)
                Complete(p, c, hole, b);
        // Researching compares Finish_time with NoTime, so a research that is not running is never
        // completed here.
        foreach (research_data r in c.Research.Values)
            if (Researching(r) && Time(r.Finish_time) <= now)
                CompleteResearch(p, c, r);
        // Only RECRUITING camps whose finish time has passed become FULL.
        foreach (attack_camp camp in c.Camps.Values)
            if (camp.Status == camp_status.RECRUITING && Time(camp.Finish_time) <= now)
                CompleteRecruit(p, c, camp);
    }

    /// <summary>
    /// Finishes a building's running work at its Finish time. Called by Settle and by the speed-up
    /// and immediate paths, which set Finish first.
    /// </summary>
    private void Complete(PlayerState p, CityState c, int hole, CityBuilding b)
    {
        // An upgrade first settles production at the old level up to the finish, then raises the
        // level and the map object's id by one (403 becomes 404).
        if (b.Work == Upgrading)
        {
            SettleProducer(c, hole, b, b.Finish);
            b.Id++;
            c.Objects[hole].Object_id = (int)editor_object_type.BUILDING * ObjectTypeCast + b.Id;
        }
        // Read before Work is reset, because only a finished construction starts its type's camp,
        // defence camp or production.
        bool built = b.Work == Constructing;
        b.Work = CityBuilding.Idle;
        // Experience comes from the row of the building as it now stands, which after an upgrade
        // is the new level.
        p.Experience += Row("building", b.Id).Int("award_exp");
        if (built)
            Built(c, hole, b.Id, b.Finish);
        UpdateCapacity(p, c);
        // Kind 1 tells the to-do tasks and achievements that a building finished.
        CityEvent(c, 1);
    }

    /// <summary>A finished building starts what its type does: a camp, a defence camp, production.</summary>
    private static void Built(CityState c, int hole, int id, DateTime at)
    {
        // Only the type matters here; the level in the id is dropped.
        int type = id / 100;
        // A camp starts NEW with its finish time at the given time, a defence camp holds the
        // ZHENCHABING troop type at level 1, and a producer counts from the given time.
        if (type == (int)building_type.YUANZHENGYINGDI)
            c.Camps[hole] = new attack_camp { Hole_id = hole, Status = camp_status.NEW, Finish_time = Date(at) };
        else if (type == (int)building_type.SHOUBEIYINGDI)
            c.Garrisons[hole] = (int)army_type.ZHENCHABING * 100 + 1;
        else if (IsProducer(type))
            c.Producers[hole] = new Depot { Settle = at };
    }

    private static bool IsProducer(int type) =>
        type == (int)building_type.MINFANG || type == (int)building_type.JUMUCHANG || type == (int)building_type.CAISHICHANG;

    /// <summary>Capacity is what the finished buildings store (the client sums the same).</summary>
    private static void UpdateCapacity(PlayerState p, CityState c)
    {
        // Buildings under construction store nothing, while upgrading ones count at their current
        // level; Row throws for an id with no row.
        var built = c.Buildings.Values.Where(b => b.Work != Constructing).Select(b => Row("building", b.Id)).ToList();
        p.GoldCapacity = built.Sum(r => r.Int("gold_store"));
        p.WoodCapacity = built.Sum(r => r.Int("wood_store"));
        p.StoneCapacity = built.Sum(r => r.Int("stone_store"));
    }

    /// <summary>
    /// A missing row becomes a building_exception for every caller, Settle included.
    /// </summary>
    private static JsonElement Row(string table, int key) =>
        Tables.Row(table, key) ?? throw new building_exception { Error_code = building_exception_errcode.OTHERS };

    /// <summary>The client's clock within ClockTolerance of the server's, else the server's.</summary>
    private DateTime ClientTime(datetime t)
    {
        DateTime c = Time(t);
        // With a tolerance of 60 s, a client time 30 s ahead is used as sent, and one 2 minutes
        // behind is replaced by Now.
        return (c - Now).Duration() <= ClockTolerance ? c : Now;
    }

    // ---- prices, as the client's ResourceConvert works them out ----

    private static int Res(PlayerState p, resource_type t) => t == resource_type.GOLD ? p.Gold : t == resource_type.WOOD ? p.Wood : p.Stone;
    /// <summary>
    /// As with Res, any type other than gold or wood reads the stone capacity.
    /// </summary>
    private static int Cap(PlayerState p, resource_type t) => t == resource_type.GOLD ? p.GoldCapacity : t == resource_type.WOOD ? p.WoodCapacity : p.StoneCapacity;

    /// <summary>
    /// Units of the resource one diamond buys. It rises with the player's level and, per 10000
    /// lacking, by 5 for gold and by 2 otherwise; gold at level 10 lacking 3000 gives 2000 + 200 +
    /// ceil(1.5) = 2202.
    /// </summary>
    private static int PerDiamond(PlayerState p, resource_type t, int lack) => t switch
    {
        resource_type.GOLD => 2000 + p.Level * 20 + (int)Math.Ceiling(lack * 5f / 10000f),
        resource_type.WOOD => 1000 + p.Level * 10 + (int)Math.Ceiling(lack * 2f / 10000f),
        _ => p.Level * 30 + (int)Math.Ceiling(lack * 2f / 10000f),
    };

    public static int ResourceToDiamondsInBuilding(PlayerState p, resource_type t, int amount, bool compare = true)
    {
        // With compare false the whole amount counts as lacking and the stock is ignored.
        int lack = compare ? amount - Res(p, t) : amount;
        // Enough in stock costs no diamonds.
        if (lack < 0) return 0;
        // A price above capacity also charges the part over capacity. Wood 5000 with 2000 in
        // stock, capacity 4000 and level 10 gives lack 3000, real 1000 + 3000 = 4000 and rate 1000
        // + 100 + ceil(0.6) = 1101, so ceil(3.63) = 4 diamonds.
        int real = amount > Cap(p, t) ? amount - Cap(p, t) + lack : lack;
        return (int)Math.Ceiling(real / (float)PerDiamond(p, t, lack));
    }

    /// <summary>
    /// Has no early return for enough gold; PayRecruit calls it only when gold is lacking.
    /// </summary>
    public static int ResourceToDiamondsInRecruit(PlayerState p, int gold)
    {
        int lack = gold - p.Gold;
        int real = gold > p.GoldCapacity ? gold - p.GoldCapacity + lack : lack;
        // The building price for gold times 2.5: lack 3000 at level 10 with capacity 10000 gives
        // ceil(3000 / 2202 * 2.5) = 4.
        return (int)Math.Ceiling(real / (float)PerDiamond(p, resource_type.GOLD, lack) * 2.5f);
    }

    /// <summary>
    /// Minutes left over 7, raised by the share of the total still left: 30 of 60 minutes gives
    /// ceil(30/7 * 1.5) = 7. Paying the whole time (mins equal to total) doubles the plain rate: 60
    /// minutes cost ceil(60/7 * 2) = 18.
    /// </summary>
    public static int TimeToDiamondsInBuilding(int mins, int total) => (int)Math.Ceiling(mins / 7f * (1 + mins / (float)total));

    /// <summary>
    /// Minutes over 2 with the same raise; a total of zero or less costs nothing.
    /// </summary>
    public static int TimeToDiamondsInRecruit(int mins, int total) =>
        total <= 0 ? 0 : (int)Math.Ceiling(mins / 2f * (1 + mins / (float)total));

    /// <summary>
    /// Rounds up to whole minutes: 61 seconds is 2, 60 is 1 and 0 is 0.
    /// </summary>
    private static int Minutes(double seconds) => (int)Math.Ceiling((float)(seconds / 60.0));

    /// <summary>Adds a gain as the client's capped setters do: never past the capacity, never below the stock.</summary>
    private static int AddCapped(int cur, int add, int cap) =>
        cur + add > cur && cap > 0 && cur + add > cap ? Math.Max(cur, cap) : cur + add;

    /// <summary>
    /// Gold, wood and stone stop at capacity through AddCapped. With a capacity of 1000, 900 + 300
    /// gives 1000, while 1200 + 300 stays 1200; a capacity of 0 caps nothing. Diamonds have no cap,
    /// and other types are ignored.
    /// </summary>
    private static void Gain(PlayerState p, resource_type t, int amount)
    {
        if (t == resource_type.GOLD) p.Gold = AddCapped(p.Gold, amount, p.GoldCapacity);
        else if (t == resource_type.WOOD) p.Wood = AddCapped(p.Wood, amount, p.WoodCapacity);
        else if (t == resource_type.STONE) p.Stone = AddCapped(p.Stone, amount, p.StoneCapacity);
        else if (t == resource_type.DIAMOND) p.Diamond += amount;
    }

    /// <summary>Wood and stone of a build taken from stock; what is lacking is paid in diamonds.</summary>
    private static cost BuildCost(PlayerState p, int building_id)
    {
        JsonElement row = Row("building", building_id);
        int wood = row.Int("wood_cost"), stone = row.Int("stone_cost");
        // Stock pays as much as it holds, and the diamond price is worked on the whole cost
        // against that stock.
        var pay = new cost { Wood = Math.Min(wood, p.Wood), Stone = Math.Min(stone, p.Stone) };
        if (wood > p.Wood) pay.Diamond += ResourceToDiamondsInBuilding(p, resource_type.WOOD, wood);
        if (stone > p.Stone) pay.Diamond += ResourceToDiamondsInBuilding(p, resource_type.STONE, stone);
        // Thrown before anything is taken, so a refused build leaves the player's stock as it was.
        if (pay.Diamond > p.Diamond) throw new building_exception { Error_code = building_exception_errcode.OTHERS };
        return pay;
    }

    /// <summary>
    /// Subtracts with no checks; construct_building, upgrade_building and start_research check the
    /// price first.
    /// </summary>
    private static void Pay(PlayerState p, cost pay)
    {
        p.Gold -= pay.Gold;
        p.Wood -= pay.Wood;
        p.Stone -= pay.Stone;
        p.Diamond -= pay.Diamond;
    }

    // ---- buildings ----

    public override city_data get_city_data() => new()
    {
        Buildings = City().Buildings.Select(kv => new building_data
        {
            Hole_id = kv.Key, Building_id = kv.Value.Id, Finish_time = Date(kv.Value.Finish), Time_type = (building_time_type)kv.Value.Work,
        }).ToList(),
    };

    /// <summary>
    /// An empty slot throws.
    /// </summary>
    private CityBuilding Building(CityState c, int hole) =>
        c.Buildings.TryGetValue(hole, out CityBuilding b) ? b : throw new building_exception { Error_code = building_exception_errcode.OTHERS };

    /// <summary>
    /// The highest level among type-1 buildings, 0 when there is none; a castle still under
    /// construction counts too.
    /// </summary>
    private static int CastleLevel(CityState c) => c.Buildings.Values.Where(b => b.Id / 100 == 1).Select(b => b.Id % 100).DefaultIfEmpty(0).Max();

    /// <summary>One worker: nothing may start while another building is being built or upgraded.</summary>
    private static void WorkerFree(CityState c)
    {
        // Any building with running work blocks, the one asked about included.
        if (c.Buildings.Values.Any(b => b.Work != CityBuilding.Idle))
            throw new building_exception { Error_code = building_exception_errcode.OTHERS };
    }

    public override construct_building_data construct_building(int hole_id, int grid_x, int grid_y, datetime now, cost expect_cost)
    {
        PlayerState p = LoggedIn();
        CityState c = City();
        // The slot must exist, be empty and be unlocked by the castle's level.
        JsonElement slot = Tables.Row("city", hole_id) ?? throw new building_exception { Error_code = building_exception_errcode.OTHERS };
        if (c.Buildings.ContainsKey(hole_id) || slot.Int("stronghold_level") > CastleLevel(c))
            throw new building_exception { Error_code = building_exception_errcode.OTHERS };
        WorkerFree(c);
        // A construction is always of level 1 of the slot's type.
        int id = slot.Int("building_type") * 100 + 1;
        // Priced and paid before the building is placed; a building_exception from BuildCost takes
        // nothing.
        cost pay = BuildCost(p, id);
        Pay(p, pay);
        // The build time counts from the client's time within tolerance, so its finish matches the
        // one the client shows.
        DateTime start = ClientTime(now);
        c.Buildings[hole_id] = new CityBuilding { Id = id, Work = Constructing, Finish = start.AddSeconds(Row("building", id).Int("build_time")) };
        // The map object takes the grid position the client sends, not the slot's init position
        // used for new cities.
        AddObject(c, hole_id, (int)editor_object_type.BUILDING * ObjectTypeCast + id, grid_x, grid_y);
        return new construct_building_data
        {
            Dec_wood = pay.Wood, Dec_stone = pay.Stone, Dec_diamond = pay.Diamond, Finish_time = Date(c.Buildings[hole_id].Finish),
        };
    }

    public override upgrade_building_data upgrade_building(int hole_id, datetime now, cost expect_cost)
    {
        PlayerState p = LoggedIn();
        CityState c = City();
        CityBuilding b = Building(c, hole_id);
        // Row throws when the next level has no row, so a building at its top level can't be
        // upgraded.
        JsonElement next = Row("building", b.Id + 1);
        // The next level must be allowed both by the castle's level and by the player's level.
        if (b.Work != CityBuilding.Idle || next.Int("stronghold_level") > CastleLevel(c) || next.Int("player_level") > p.Level)
            throw new building_exception { Error_code = building_exception_errcode.OTHERS };
        WorkerFree(c);
        cost pay = BuildCost(p, b.Id + 1);
        Pay(p, pay);
        b.Work = Upgrading;
        // The finish counts from the client's time within tolerance, with the next level's build
        // time.
        b.Finish = ClientTime(now).AddSeconds(next.Int("build_time"));
        return new upgrade_building_data { Dec_wood = pay.Wood, Dec_stone = pay.Stone, Dec_diamond = pay.Diamond, Finish_time = Date(b.Finish) };
    }

    /// <summary>Diamonds and experience of finishing a building's work now: the remaining of its minutes.</summary>
    private (int diamonds, int exp) Rush(PlayerState p, CityBuilding b, DateTime now)
    {
        // Priced on the level being reached: the next one for an upgrade, and the current one for
        // a construction, whose Id already is its target.
        int reach = b.Work == Upgrading ? b.Id + 1 : b.Id;
        JsonElement row = Row("building", reach);
        // Remaining minutes are rounded up, and work already past its finish costs nothing.
        int remain = Minutes((b.Finish - now).TotalSeconds);
        int diamonds = remain > 0 ? TimeToDiamondsInBuilding(remain, Minutes(row.Int("build_time"))) : 0;
        if (diamonds > p.Diamond)
            throw new building_exception { Error_code = building_exception_errcode.OTHERS };
        return (diamonds, row.Int("award_exp"));
    }

    public override speedup_building_data speedup_upgrade_building(int hole_id, datetime now, cost expect_cost)
    {
        var (diamonds, exp) = SpeedUp(hole_id, Upgrading, now);
        return new speedup_building_data { Dec_diamond = diamonds, Award_exp = exp };
    }

    public override completed_immediately_data speedup_construct_building(int HoleID, datetime now, cost expect_cost)
    {
        var (diamonds, exp) = SpeedUp(HoleID, Constructing, now);
        return new completed_immediately_data { Dec_diamond = diamonds, Award_exp = exp };
    }

    /// <summary>Finishes the hole's work of the given kind now, for the diamonds of its remaining minutes.</summary>
    private (int diamonds, int exp) SpeedUp(int hole, int work, datetime now)
    {
        PlayerState p = LoggedIn();
        CityState c = City();
        CityBuilding b = Building(c, hole);
        // The work must be of the asked kind, so a construction can't be rushed through the
        // upgrade request or the other way round.
        if (b.Work != work)
            throw new building_exception { Error_code = building_exception_errcode.OTHERS };
        DateTime at = ClientTime(now);
        var (diamonds, exp) = Rush(p, b, at);
        p.Diamond -= diamonds;
        // Finish is moved to the request time before Complete, so an upgraded producer is settled
        // up to now.
        b.Finish = at;
        Complete(p, c, hole, b);
        return (diamonds, exp);
    }

    /// <summary>The next level at once: the lacking wood and stone and the whole build time, in diamonds.</summary>
    public override immediately_upgrade_building_data immediately_upgrade_building(int hole_id, cost expect_cost)
    {
        PlayerState p = LoggedIn();
        CityState c = City();
        CityBuilding b = Building(c, hole_id);
        // Only an idle building can skip to its next level.
        if (b.Work != CityBuilding.Idle)
            throw new building_exception { Error_code = building_exception_errcode.OTHERS };
        JsonElement next = Row("building", b.Id + 1);
        int diamonds = 0;
        // Wood and stone are priced against stock but no stock is taken; only the missing part
        // costs diamonds.
        if (next.Int("wood_cost") > 0) diamonds += ResourceToDiamondsInBuilding(p, resource_type.WOOD, next.Int("wood_cost"));
        if (next.Int("stone_cost") > 0) diamonds += ResourceToDiamondsInBuilding(p, resource_type.STONE, next.Int("stone_cost"));
        int mins = Minutes(next.Int("build_time"));
        // The whole build time at the full-time rate (mins equal to total).
        if (next.Int("build_time") > 0) diamonds += TimeToDiamondsInBuilding(mins, mins);
        if (diamonds > p.Diamond)
            throw new building_exception { Error_code = building_exception_errcode.OTHERS };
        p.Diamond -= diamonds;
        // Marked as an upgrade ending now, so Complete settles production, raises the level and
        // awards experience.
        b.Work = Upgrading;
        b.Finish = Now;
        Complete(p, c, hole_id, b);
        return new immediately_upgrade_building_data { Dec_diamond = diamonds, Award_exp = next.Int("award_exp") };
    }

    public override construct_upgrade_finish_data construct_upgrade_finish(int hole_id)
    {
        PlayerState p = LoggedIn();
        CityState c = City();
        CityBuilding b = Building(c, hole_id);
        // The client's clock may run a little ahead of the server's.
        if (b.Work != CityBuilding.Idle && b.Finish <= Now + ClockTolerance)
            Complete(p, c, hole_id, b);
        // Answers with the building as it stands, whether or not it was finished by this call.
        return new construct_upgrade_finish_data { Hole_id = hole_id, Building_id = b.Id, Award_exp = Row("building", b.Id).Int("award_exp") };
    }

    /// <summary>Half the wood and stone of the work comes back.</summary>
    public override cancel_upgrade_building_data cancel_upgrade_building(int HoleID)
    {
        PlayerState p = LoggedIn();
        CityBuilding b = Building(City(), HoleID);
        if (b.Work != Upgrading)
            throw new building_exception { Error_code = building_exception_errcode.OTHERS };
        // The refund is half of the next level's wood and stone costs, rounded down (a cost of 5
        // returns 2); diamonds paid are not returned.
        JsonElement next = Row("building", b.Id + 1);
        b.Work = CityBuilding.Idle;
        // The building keeps its current level and is idle from now.
        b.Finish = Now;
        p.Wood += next.Int("wood_cost") / 2;
        p.Stone += next.Int("stone_cost") / 2;
        return new cancel_upgrade_building_data { Add_wood = next.Int("wood_cost") / 2, Add_stone = next.Int("stone_cost") / 2 };
    }

    public override cancel_construct_building_data cancel_construct_building(int HoleID)
    {
        PlayerState p = LoggedIn();
        CityState c = City();
        CityBuilding b = Building(c, HoleID);
        if (b.Work != Constructing)
            throw new building_exception { Error_code = building_exception_errcode.OTHERS };
        JsonElement row = Row("building", b.Id);
        // The slot and its map object both go, so the slot can be built on again.
        c.Buildings.Remove(HoleID);
        c.Objects.Remove(HoleID);
        p.Wood += row.Int("wood_cost") / 2;
        p.Stone += row.Int("stone_cost") / 2;
        return new cancel_construct_building_data { Add_wood = row.Int("wood_cost") / 2, Add_stone = row.Int("stone_cost") / 2 };
    }

    // ---- the city map ----

    public override player_editor_objects get_player_editor_objects() =>
        new() { Player_id = LoggedIn().Id, Objects = City().Objects.Values.ToList() };

    public override int save_editor_objects(List<editor_object> editor_objects)
    {
        CityState c = City();
        foreach (editor_object o in editor_objects)
        {
            // Each object must already exist with the same object id. Only position and direction
            // are copied, and a mismatch throws after earlier entries have been moved.
            if (!c.Objects.TryGetValue(o.Instance_id, out editor_object mine) || mine.Object_id != o.Object_id)
                throw new building_exception { Error_code = building_exception_errcode.OTHERS };
            mine.Grid_x = o.Grid_x;
            mine.Grid_y = o.Grid_y;
            mine.Direction = o.Direction;
        }
        return editor_objects.Count;
    }

    public override int swap_editor_objects_location(int instance_id1, int instance_id2)
    {
        CityState c = City();
        // Either id unknown swaps nothing and returns 0.
        if (!c.Objects.TryGetValue(instance_id1, out editor_object a) || !c.Objects.TryGetValue(instance_id2, out editor_object b))
            return 0;
        (a.Grid_x, b.Grid_x) = (b.Grid_x, a.Grid_x);
        (a.Grid_y, b.Grid_y) = (b.Grid_y, a.Grid_y);
        return 1;
    }

    // ---- production: the city's producers and the carriers of the resource islands ----

    /// <summary>Whole seconds between the two times as the client sees them (its times carry no fraction).</summary>
    private static int Produced(DateTime from, DateTime to, int speed)
    {
        // Both times go through Date and back, so fractions are dropped as on the client.
        // Production is speed per hour, floored: 5400 s at speed 100 gives floor(1.5 * 100) = 150.
        int seconds = (int)(Time(Date(to)) - Time(Date(from))).TotalSeconds;
        return seconds <= 0 ? 0 : (int)Math.Floor(seconds / 3600f * speed);
    }

    private static void SettleProducer(CityState c, int hole, CityBuilding b, DateTime at)
    {
        // Buildings that don't produce have no depot and nothing to settle.
        if (!c.Producers.TryGetValue(hole, out Depot d)) return;
        JsonElement row = Row("building", b.Id);
        resource_type t = (resource_type)row.Int("effect_sub_type");
        // Capped by what the building stores of its own resource at its current level.
        d.Temp = Math.Min(d.Temp + Produced(d.Settle, at, row.Int("effect_value")), Store(row, t));
        d.Settle = at;
    }

    private static int Store(JsonElement row, resource_type t) =>
        row.Int(t == resource_type.GOLD ? "gold_store" : t == resource_type.WOOD ? "wood_store" : "stone_store");

    /// <summary>
    /// The hole must be both in Buildings and in Producers.
    /// </summary>
    private production_building Producer(CityState c, int hole) => new()
    {
        Hole_id = hole, Building_id = c.Buildings[hole].Id, Finish_time = Date(c.Buildings[hole].Finish),
        Settle_time = Date(c.Producers[hole].Settle), Temp_depot = c.Producers[hole].Temp,
    };

    public override List<production_building> get_production_buildings()
    {
        CityState c = City();
        return c.Producers.Keys.Select(h => Producer(c, h)).ToList();
    }

    public override production_building get_production_building(int hole_id)
    {
        CityState c = City();
        return c.Producers.ContainsKey(hole_id) ? Producer(c, hole_id) : throw new production_exception { Error_code = 1 };
    }

    /// <summary>What fits the player's capacity is gained, the rest stays in the depot.</summary>
    private static (int gain, int temp) Reap(PlayerState p, resource_type t, int total)
    {
        // With 900 wood in stock, capacity 1000 and 300 reaped, 200 is over, 100 is gained and 200
        // stays in the depot.
        int over = Math.Max(0, Res(p, t) + total - Cap(p, t));
        Gain(p, t, total - over);
        return (total - over, over);
    }

    public override reap_producer_res reap_producer(int hole_id, datetime now, reap_gain expect_gain)
    {
        PlayerState p = LoggedIn();
        CityState c = City();
        if (!c.Producers.TryGetValue(hole_id, out Depot d))
            throw new production_exception { Error_code = 1 };
        JsonElement row = Row("building", c.Buildings[hole_id].Id);
        resource_type t = (resource_type)row.Int("effect_sub_type");
        DateTime at = ClientTime(now);
        // Production counts from the later of the building's Finish and the last settle, so while
        // Finish lies ahead of the request time nothing is added.
        DateTime from = c.Buildings[hole_id].Finish > d.Settle ? c.Buildings[hole_id].Finish : d.Settle;
        // The total never exceeds what the building stores at its level.
        int total = Math.Min(d.Temp + Produced(from, at, row.Int("effect_value")), Store(row, t));
        var (gain, temp) = Reap(p, t, total);
        d.Temp = temp;
        d.Settle = at;
        // Reap_offset tells how far the server's gain differs from the gain the client expected;
        // the server's figures are kept either way.
        return new reap_producer_res { Resource_type = t, Gain = gain, Temp_depot = temp, Reap_offset = gain - expect_gain.Gain };
    }

    /// <summary>A carrier brings what the player's own resource islands of its type produce.</summary>
    private resource_carrier Carrier(CityState c, resource_type t)
    {
        // Islands that count: world islands of type ResourcePointOwn with a nonzero
        // Level_player_id whose res_point row has this resource type.
        var points = World().Islands.Values.Where(i => i.Enemy_type == enemy_type.ResourcePointOwn && i.Level_player_id != 0)
            .Select(i => Tables.Row("res_point", i.Ext_id)).Where(r => r != null && r.Value.Int("res_type") == (int)t).ToList();
        // The depot is made on first look, counting from now.
        if (!c.Carriers.TryGetValue(t, out Depot d))
            c.Carriers[t] = d = new Depot { Settle = Now };
        int speed = points.Sum(r => r.Value.Int("produce_speed"));
        // Nothing is produced while the player owns no island of the type.
        if (speed == 0)
            d.Settle = Now;
        // Store_limit is eight hours of production at the current speed.
        return new resource_carrier
        {
            Resource_type = t, Temp_depot = d.Temp, Settle_time = Date(d.Settle), Speed = speed, Store_limit = speed * 8, Islands_count = points.Count,
        };
    }

    public override List<resource_carrier> get_resource_carriers()
    {
        CityState c = City();
        return new[] { resource_type.GOLD, resource_type.WOOD, resource_type.STONE }.Select(t => Carrier(c, t)).ToList();
    }

    public override resource_carrier get_resource_carrier(resource_type resource_type) => Carrier(City(), resource_type);

    public override reap_carrier_res reap_carrier(resource_type resource_type, datetime now, reap_gain expect_gain)
    {
        PlayerState p = LoggedIn();
        CityState c = City();
        // Carrier runs first so the depot exists and the speed is current.
        resource_carrier car = Carrier(c, resource_type);
        Depot d = c.Carriers[resource_type];
        DateTime at = ClientTime(now);
        // Depot and new production are capped at the store limit, then split into gain and
        // leftover by capacity.
        var (gain, temp) = Reap(p, resource_type, Math.Min(d.Temp + Produced(d.Settle, at, car.Speed), car.Store_limit));
        d.Temp = temp;
        d.Settle = at;
        return new reap_carrier_res { Resource_type = resource_type, Gain = gain, Temp_depot = temp, Reap_offset = gain - expect_gain.Gain };
    }

    // ---- trees and rocks ----

    public override List<resource_block> get_resource_blocks() =>
        City().Blocks.Select(kv => new resource_block { Block_id = kv.Key, Block_type = kv.Value }).ToList();

    /// <summary>The block's gold is paid, lacking gold in diamonds; its wood and stone are gained.</summary>
    public override reap_block_res reap_block(int editor_object_instance_id)
    {
        PlayerState p = LoggedIn();
        CityState c = City();
        // Block instance ids are the block number plus the resource-block base, as NewCity placed
        // them.
        int id = editor_object_instance_id - zentafenConstants.resource_block_instanceid_base;
        if (!c.Blocks.TryGetValue(id, out int type))
            throw new resource_block_exception { Error_code = 1 };
        JsonElement row = Tables.Row("block_type", type).Value;
        // The castle must reach the block's castle_level.
        if (row.Int("castle_level") > CastleLevel(c))
            throw new resource_block_exception { Error_code = 2 };
        int gold = row.Int("gold_cost");
        // When gold is short, the lacking part is priced in diamonds and the whole gold stock goes
        // to zero; the reply's Gold is the full price either way.
        if (gold > p.Gold)
        {
            int diamonds = ResourceToDiamondsInBuilding(p, resource_type.GOLD, gold);
            if (diamonds > p.Diamond)
                throw new resource_block_exception { Error_code = 3 };
            p.Diamond -= diamonds;
            p.Gold = 0;
        }
        else
            p.Gold -= gold;
        // Gains are capped at capacity, while the reply reports the row's full amounts.
        Gain(p, resource_type.WOOD, row.Int("wood_get"));
        Gain(p, resource_type.STONE, row.Int("stone_get"));
        // The block and its map object both go, so it can't be reaped twice.
        c.Blocks.Remove(id);
        c.Objects.Remove(editor_object_instance_id);
        CityEvent(c, 4);
        return new reap_block_res { Block_id = id, Block_type = type, Gold = gold, Wood = row.Int("wood_get"), Stone = row.Int("stone_get") };
    }

    // ---- research ----

    private static int ResearchBuilding(int research_type) => Tables.Row("research", research_type).Value.Int("building_type");

    /// <summary>The research_upgrade row of a research type at a level, or null past its top.</summary>
    private static JsonElement? Upgrade(int research_type, int level) =>
        Tables.Rows("research_upgrade").Where(r => r.Int("research_type") == research_type && r.Int("research_level") == level)
            .Select(r => (JsonElement?)r).FirstOrDefault();

    /// <summary>
    /// A research runs while its finish time lies after NoTime; finishing and cancelling set it
    /// back to NoTime.
    /// </summary>
    private static bool Researching(research_data r) => Time(r.Finish_time) > NoTime;

    private research_data Research(CityState c, int research_type)
    {
        // An unknown research type throws.
        if (Tables.Row("research", research_type) == null)
            throw new research_exception { Error_code = research_exception_errcode.OTHERS };
        // A type not yet in the city is added here, not running.
        if (!c.Research.TryGetValue(research_type, out research_data r))
            c.Research[research_type] = r = new research_data { Research_type = research_type, Finish_time = Date(NoTime) };
        return r;
    }

    /// <summary>
    /// The level rises first, so the award is read from the row of the level just reached, which
    /// must exist.
    /// </summary>
    private void CompleteResearch(PlayerState p, CityState c, research_data r)
    {
        r.Level++;
        r.Finish_time = Date(NoTime);
        p.Experience += Upgrade(r.Research_type, r.Level).Value.Int("award_exp");
        CityEvent(c, 3);
    }

    public override List<research_data> get_research() => City().Research.Values.ToList();

    public override research_data start_research(int research_type, datetime now, cost expect_cost)
    {
        PlayerState p = LoggedIn();
        CityState c = City();
        research_data r = Research(c, research_type);
        // Research building 1 is done at ZHANZHENGXUEYUAN and any other at TUSHUGUAN.
        int building = ResearchBuilding(research_type);
        JsonElement next = Upgrade(research_type, r.Level + 1) ?? throw new research_exception { Error_code = research_exception_errcode.OTHERS };
        int building_type = building == 1 ? (int)global::building_type.ZHANZHENGXUEYUAN : (int)global::building_type.TUSHUGUAN;
        CityBuilding home = c.Buildings.Values.FirstOrDefault(b => b.Id / 100 == building_type);
        // One research at a time per research building.
        bool busy = c.Research.Values.Any(o => Researching(o) && ResearchBuilding(o.Research_type) == building);
        // The building's level must reach the next level's research_institute_level.
        if (busy || home == null || home.Id % 100 < next.Int("research_institute_level"))
            throw new research_exception { Error_code = research_exception_errcode.OTHERS };
        int gold = next.Int("gold");
        // Stock pays as much gold as it holds; the lacking part is priced in diamonds on the whole
        // price.
        var pay = new cost { Gold = Math.Min(gold, p.Gold) };
        if (gold > p.Gold)
            pay.Diamond = ResourceToDiamondsInBuilding(p, resource_type.GOLD, gold);
        // Unlike building, the price must equal the client's expected cost exactly.
        if (pay.Gold != expect_cost.Gold || pay.Diamond != expect_cost.Diamond || pay.Diamond > p.Diamond)
            throw new research_exception { Error_code = research_exception_errcode.OTHERS };
        Pay(p, pay);
        // The research time counts from the client's time within tolerance.
        r.Finish_time = Date(ClientTime(now).AddSeconds(next.Int("research_time")));
        return r;
    }

    public override research_data finish_research(int research_type, datetime now)
    {
        PlayerState p = LoggedIn();
        CityState c = City();
        research_data r = Research(c, research_type);
        // Asking too early, beyond the tolerance, throws; a research that isn't running is
        // returned unchanged.
        if (Researching(r) && Time(r.Finish_time) > Now + ClockTolerance)
            throw new research_exception { Error_code = research_exception_errcode.OTHERS };
        if (Researching(r))
            CompleteResearch(p, c, r);
        return r;
    }

    public override speedup_research_data speedup_research(int research_type, datetime now, cost expect_cost)
    {
        PlayerState p = LoggedIn();
        CityState c = City();
        research_data r = Research(c, research_type);
        if (!Researching(r))
            throw new research_exception { Error_code = research_exception_errcode.OTHERS };
        // Remaining seconds from the client's time are priced against the next level's full time,
        // both in whole minutes, at the building rate.
        int total = Upgrade(research_type, r.Level + 1).Value.Int("research_time");
        int remain = (int)(Time(r.Finish_time) - ClientTime(now)).TotalSeconds;
        int diamonds = remain > 0 ? TimeToDiamondsInBuilding(Minutes(remain), Minutes(total)) : 0;
        if (diamonds > p.Diamond)
            throw new research_exception { Error_code = research_exception_errcode.OTHERS };
        p.Diamond -= diamonds;
        CompleteResearch(p, c, r);
        return new speedup_research_data
        {
            Research_type = research_type, Level = r.Level, Diamond = diamonds, Award_exp = Upgrade(research_type, r.Level).Value.Int("award_exp"),
        };
    }

    /// <summary>The next level at once: all its gold and its whole time in diamonds.</summary>
    public override immediately_finish_research_data immediately_finish_research(int research_type, datetime now, cost expect_cost)
    {
        PlayerState p = LoggedIn();
        CityState c = City();
        research_data r = Research(c, research_type);
        JsonElement next = Upgrade(research_type, r.Level + 1) ?? throw new research_exception { Error_code = research_exception_errcode.OTHERS };
        int mins = Minutes(next.Int("research_time"));
        // The gold is priced in full (compare false), so stock is neither used nor taken. 3000
        // gold at level 10 within capacity gives ceil(3000 / 2202) = 2, plus the full-time rate.
        int diamonds = ResourceToDiamondsInBuilding(p, resource_type.GOLD, next.Int("gold"), false) + TimeToDiamondsInBuilding(mins, mins);
        // A running research must be finished or sped up instead.
        if (Researching(r) || diamonds > p.Diamond)
            throw new research_exception { Error_code = research_exception_errcode.OTHERS };
        p.Diamond -= diamonds;
        CompleteResearch(p, c, r);
        return new immediately_finish_research_data
        {
            Research_type = research_type, Level = r.Level, Diamond = diamonds, Award_exp = next.Int("award_exp"),
        };
    }

    /// <summary>Half the research's gold comes back.</summary>
    public override research_data cancel_research(int research_type)
    {
        PlayerState p = LoggedIn();
        research_data r = Research(City(), research_type);
        if (!Researching(r))
            throw new research_exception { Error_code = research_exception_errcode.OTHERS };
        // Half of the next level's gold, rounded down, is added without a capacity cap.
        p.Gold += Upgrade(research_type, r.Level + 1).Value.Int("gold") / 2;
        r.Finish_time = Date(NoTime);
        return r;
    }

    // ---- recruiting ----

    /// <summary>The level of a troop type's research (object type 1: the troop's level, 4: its anger), 0 when it has none.</summary>
    private static int ResearchLevel(CityState c, int army, int objectType = 1) =>
        Tables.Rows("research").Where(r => r.Int("object_type") == objectType && r.Int("object_id") == army)
            .Select(r => c.Research.TryGetValue(r.Int("research_type"), out research_data d) ? d.Level : 0).FirstOrDefault();

    /// <summary>The army id of a troop type: type * 100 + the level its research reached.</summary>
    private static int ArmyId(CityState c, army_type type) => (int)type * 100 + ResearchLevel(c, (int)type);

    /// <summary>
    /// The gold price of an army id from the army table.
    /// </summary>
    private static int RecruitGold(int army_id) => Tables.Row("army", army_id).Value.Int("need_gold");

    /// <summary>The troops of each full attack camp go with an attack (the anger id: troop type and anger research level).</summary>
    partial void CityForces(List<force> own)
    {
        CityState c = City();
        // Only FULL camps go. The anger id keeps the troop type with the level of its
        // object-type-4 research: camp army 305 with that research at level 2 gives 302.
        foreach (attack_camp camp in c.Camps.Values.Where(k => k.Status == camp_status.FULL))
            own.Add(new force
            {
                Army_object_id = (int)editor_object_type.ARMY * ObjectTypeCast + camp.Army_id, Camp_id = camp.Hole_id,
                Ext_id = zentafenConstants.camp_army_instanceid_base + camp.Hole_id, Force_class = force_class.OWN_FORCE,
                Anger_id = camp.Army_id / 100 * 100 + ResearchLevel(c, camp.Army_id / 100, 4),
            });
    }

    /// <summary>A camp whose troops fell in an attack is empty again.</summary>
    partial void ForcesLost(List<force> lost)
    {
        CityState c = City();
        // Forces not from a camp, or from a camp no longer FULL, are skipped.
        foreach (force f in lost)
            if (c.Camps.TryGetValue(f.Camp_id, out attack_camp camp) && camp.Status == camp_status.FULL)
                camp.Status = camp_status.EMPTY;
    }

    /// <summary>
    /// A hole without an attack camp throws error 1.
    /// </summary>
    private attack_camp Camp(CityState c, int hole) =>
        c.Camps.TryGetValue(hole, out attack_camp camp) ? camp : throw new recruit_exception { Error_code = 1 };

    private void CompleteRecruit(PlayerState p, CityState c, attack_camp camp)
    {
        camp.Status = camp_status.FULL;
        // LastArmy is what recruiting again and cancelling fall back on.
        c.LastArmy[camp.Hole_id] = camp.Army_id;
        CityEvent(c, 2);
    }

    /// <summary>Gold from stock; lacking gold in diamonds at the recruiting rate.</summary>
    private static start_attack_camp_recruit_res PayRecruit(PlayerState p, int gold)
    {
        // Stock pays up to the price but never a negative amount. When gold is short, the diamond
        // price is worked on the whole price and the stock paid is taken as well.
        var res = new start_attack_camp_recruit_res { Gold = Math.Min(gold, Math.Max(0, p.Gold)) };
        if (gold > p.Gold)
            res.Diamond = ResourceToDiamondsInRecruit(p, gold);
        // Thrown before anything is taken.
        if (res.Diamond > p.Diamond)
            throw new recruit_exception { Error_code = 2 };
        p.Gold -= res.Gold;
        p.Diamond -= res.Diamond;
        return res;
    }

    private void StartRecruit(CityState c, attack_camp camp, army_type type, DateTime at)
    {
        // Troops are recruited at the level the type's research has reached now.
        camp.Army_id = ArmyId(c, type);
        camp.Status = camp_status.RECRUITING;
        // Finish is the start plus the army row's recruit_time.
        camp.Finish_time = Date(at.AddSeconds(Tables.Row("army", camp.Army_id).Value.Int("recruit_time")));
    }

    private void CheckType(CityState c, int hole, army_type type)
    {
        JsonElement? row = Tables.Row("army_type", (int)type);
        // The camp building's level must reach the type's barracks_level; a type without a row, or
        // with level 0, can't be recruited in attack camps.
        if (row == null || row.Value.Int("barracks_level") <= 0 || row.Value.Int("barracks_level") > c.Buildings[hole].Id % 100)
            throw new recruit_exception { Error_code = 3 };
    }

    public override List<attack_camp> get_attack_camps() => City().Camps.Values.ToList();

    public override start_attack_camp_recruit_res start_attack_camp_recruit(int building_hole_id, army_type army_type, datetime now, cost expect_cost)
    {
        PlayerState p = LoggedIn();
        CityState c = City();
        attack_camp camp = Camp(c, building_hole_id);
        // Only a NEW or EMPTY camp can start recruiting.
        if (camp.Status != camp_status.NEW && camp.Status != camp_status.EMPTY)
            throw new recruit_exception { Error_code = 4 };
        CheckType(c, building_hole_id, army_type);
        // Paid at the price of the army id the research now gives.
        start_attack_camp_recruit_res res = PayRecruit(p, RecruitGold(ArmyId(c, army_type)));
        StartRecruit(c, camp, army_type, ClientTime(now));
        return res;
    }

    /// <summary>A full camp recruits other troops: the gold between the two prices, or gold back when cheaper.</summary>
    public override start_attack_camp_recruit_res change_attack_camp_recruit(int building_hole_id, army_type new_army_type, datetime now, cost expect_cost)
    {
        PlayerState p = LoggedIn();
        CityState c = City();
        attack_camp camp = Camp(c, building_hole_id);
        // Only a FULL camp, and only to another troop type.
        if (camp.Status != camp_status.FULL || camp.Army_id / 100 == (int)new_army_type)
            throw new recruit_exception { Error_code = 4 };
        CheckType(c, building_hole_id, new_army_type);
        // Replacing troops at 800 gold with troops at 500 gives diff -300: 300 gold back (capped)
        // and Gold -300 in the reply. The other way round, the 300 is paid like a new recruit.
        int diff = RecruitGold(ArmyId(c, new_army_type)) - RecruitGold(camp.Army_id);
        start_attack_camp_recruit_res res;
        if (diff < 0)
        {
            Gain(p, resource_type.GOLD, -diff);
            res = new start_attack_camp_recruit_res { Gold = diff };
        }
        else
            res = PayRecruit(p, diff);
        StartRecruit(c, camp, new_army_type, ClientTime(now));
        return res;
    }

    public override speedup_attack_camp_recruit_res speedup_attack_camp_recruit(int building_hole_id, datetime now, cost expect_cost)
    {
        PlayerState p = LoggedIn();
        CityState c = City();
        attack_camp camp = Camp(c, building_hole_id);
        if (camp.Status != camp_status.RECRUITING)
            throw new recruit_exception { Error_code = 4 };
        // The remaining time is taken from the client's time within tolerance.
        int diamonds = RecruitRush(camp, ClientTime(now));
        if (diamonds > p.Diamond)
            throw new recruit_exception { Error_code = 2 };
        p.Diamond -= diamonds;
        CompleteRecruit(p, c, camp);
        return new speedup_attack_camp_recruit_res { Diamond = diamonds };
    }

    /// <summary>
    /// Remaining minutes against the army's full recruit time, at the recruit rate.
    /// </summary>
    private static int RecruitRush(attack_camp camp, DateTime now) =>
        TimeToDiamondsInRecruit(Minutes((Time(camp.Finish_time) - now).TotalSeconds),
            Minutes(Tables.Row("army", camp.Army_id).Value.Int("recruit_time")));

    /// <summary>The camp's gold comes back; it holds its last troops again, or none.</summary>
    public override cancel_attack_camp_recruit_res cancel_attack_camp_recruit(int building_hole_id)
    {
        PlayerState p = LoggedIn();
        CityState c = City();
        attack_camp camp = Camp(c, building_hole_id);
        if (camp.Status != camp_status.RECRUITING)
            throw new recruit_exception { Error_code = 4 };
        // The refund is the price of the army being recruited.
        int gold = RecruitGold(camp.Army_id);
        Gain(p, resource_type.GOLD, gold);
        bool had = c.LastArmy.TryGetValue(building_hole_id, out int last);
        // A camp that has finished a recruit before goes back to EMPTY with its last troops;
        // otherwise it goes back to NEW with none.
        camp.Status = had ? camp_status.EMPTY : camp_status.NEW;
        camp.Army_id = had ? last : 0;
        camp.Finish_time = Date(Now);
        return new cancel_attack_camp_recruit_res { Gold = gold };
    }

    public override void finish_attack_camp_recruit(int building_hole_id)
    {
        PlayerState p = LoggedIn();
        CityState c = City();
        attack_camp camp = Camp(c, building_hole_id);
        // Asking too early, beyond the tolerance, throws; a camp not recruiting is left as it is.
        if (camp.Status == camp_status.RECRUITING && Time(camp.Finish_time) > Now + ClockTolerance)
            throw new recruit_exception { Error_code = 5 };
        if (camp.Status == camp_status.RECRUITING)
            CompleteRecruit(p, c, camp);
    }

    /// <summary>Every empty camp recruits its last troops again, paid together.</summary>
    public override start_attack_camp_recruit_res start_all_attack_camp_recruit_agin(datetime now, cost expect_cost)
    {
        PlayerState p = LoggedIn();
        CityState c = City();
        // Only EMPTY camps that have recruited before; each recruits its last troop type again, at
        // the level research has reached now.
        var camps = c.Camps.Values.Where(k => k.Status == camp_status.EMPTY && c.LastArmy.ContainsKey(k.Hole_id)).ToList();
        if (camps.Count == 0)
            throw new recruit_exception { Error_code = 4 };
        // Paid as one sum, so a shortfall throws before any camp starts.
        start_attack_camp_recruit_res res = PayRecruit(p, camps.Sum(k => RecruitGold(ArmyId(c, (army_type)(c.LastArmy[k.Hole_id] / 100)))));
        foreach (attack_camp camp in camps)
            StartRecruit(c, camp, (army_type)(c.LastArmy[camp.Hole_id] / 100), ClientTime(now));
        return res;
    }

    public override speedup_attack_camp_recruit_res speedup_all_attack_camp_recruit(datetime now, cost expect_cost)
    {
        PlayerState p = LoggedIn();
        CityState c = City();
        DateTime at = ClientTime(now);
        var camps = c.Camps.Values.Where(k => k.Status == camp_status.RECRUITING).ToList();
        // The sum of every running camp's rush price at one request time.
        int diamonds = camps.Sum(k => RecruitRush(k, at));
        // No camp recruiting also throws, as error 2.
        if (camps.Count == 0 || diamonds > p.Diamond)
            throw new recruit_exception { Error_code = 2 };
        p.Diamond -= diamonds;
        foreach (attack_camp camp in camps)
            CompleteRecruit(p, c, camp);
        return new speedup_attack_camp_recruit_res { Diamond = diamonds };
    }

    public override List<garrison_camp> get_garrison_camps() =>
        City().Garrisons.Select(kv => new garrison_camp { Hole_id = kv.Key, Army_id = kv.Value }).ToList();

    public override start_garrison_camp_recruit_res start_garrison_camp_recruit(int building_hole_id, army_type army_type)
    {
        CityState c = City();
        JsonElement? row = Tables.Row("army_type", (int)army_type);
        // Changing a defence camp's troops is free, but the camp's level must reach the type's
        // garrison_level.
        if (!c.Garrisons.ContainsKey(building_hole_id) || row == null || row.Value.Int("garrison_level") <= 0
            || row.Value.Int("garrison_level") > c.Buildings[building_hole_id].Id % 100)
            throw new recruit_exception { Error_code = 3 };
        // The new army id carries the type's current research level.
        c.Garrisons[building_hole_id] = ArmyId(c, army_type);
        return new start_garrison_camp_recruit_res { Hole_id = building_hole_id, Army_id = c.Garrisons[building_hole_id] };
    }

    // ---- the player's name ----

    public override bool set_player_name(string new_player_name)
    {
        PlayerState p = LoggedIn();
        // The name is trimmed first; null counts as empty.
        string name = (new_player_name ?? "").Trim();
        // Must be 1 to 16 characters with no control characters.
        if (name.Length == 0 || name.Length > 16 || name.Any(char.IsControl))
            throw new set_player_name_exception { Error_code = 1 };
        // A name another player already has returns false, while the player's own current name is
        // accepted again.
        if (Players.Any(o => o != p && o.Name == name))
            return false;
        p.Name = name;
        return true;
    }

    // ---- to-do list and achievements ----

    /// <summary>
    /// Something counted happened (1 a building finished, 2 troops recruited, 3 a research level, 4 a block reaped):
    /// the to-do tasks and achievements of that kind move on, and the client is told.
    /// </summary>
    private void CityEvent(CityState c, int kind)
    {
        foreach (JsonElement row in Tables.Rows("todolist").Where(r => r.Int("type") == kind))
        {
            int id = row.Int("id");
            if (!c.Todos.TryGetValue(id, out todo_item t))
                c.Todos[id] = t = new todo_item { Todo_list_id = (short)id };
            // Only open tasks (status 0) move on; status 1 is done and status 2 is taken.
            if (t.Status != 0)
                continue;
            // Building tasks count finished buildings of the subtype at the condition level or
            // above, capped at need_num; other kinds add one per event.
            t.Completed_num = kind == 1 ? Math.Min(row.Int("need_num"), Count(c, row.Int("subtype"), row.Int("condition"))) : t.Completed_num + 1;
            if (t.Completed_num >= row.Int("need_num"))
            {
                t.Status = 1;
                // Pushed only when Notifier is set.
                Notifier?.PushTo(LoggedIn().Id, new complete_todo_list { Data = t });
            }
        }
        // Achievement types whose last digit is the event kind, so type 21 moves on kind 1.
        foreach (int type in Tables.Rows("achievement").Where(r => r.Int("type") % 10 == kind).Select(r => r.Int("type")).Distinct())
        {
            achievement a = Achievement(c, type);
            // Building achievements follow the castle level; the others count one per event.
            int value = kind == 1 ? CastleLevel(c) : a.Value + 1;
            // An unchanged value pushes nothing.
            if (value == a.Value)
                continue;
            a.Value = value;
            Notifier?.PushTo(LoggedIn().Id, new new_achievement { Data = a });
        }
    }

    /// <summary>Finished buildings of a type at a level or above.</summary>
    private static int Count(CityState c, int type, int level) =>
        c.Buildings.Values.Count(b => b.Id / 100 == type && b.Id % 100 >= level && b.Work != Constructing);

    private static achievement Achievement(CityState c, int type)
    {
        if (!c.Achievements.TryGetValue(type, out achievement a))
            c.Achievements[type] = a = new achievement { Type = type, Is_take_list = new List<short> { 0, 0, 0 } };
        return a;
    }

    public override todo_list get_todo_list() => new() { Player_todo_list = City().Todos.Values.ToList() };

    public override int take_todo_list_award(short todo_list_id)
    {
        PlayerState p = LoggedIn();
        // Only a task that is done and not yet taken pays.
        if (!City().Todos.TryGetValue(todo_list_id, out todo_item t) || t.Status != 1)
            throw new get_todo_list_award_exception { Error_code = 1 };
        // Marked taken before paying, so a second call throws.
        t.Status = 2;
        int diamonds = Tables.Row("todolist", todo_list_id).Value.Int("diamond");
        p.Diamond += diamonds;
        return diamonds;
    }

    public override achievement_list get_achievement_list()
    {
        CityState c = City();
        // Makes every achievement type in the table appear in the list, even those never moved.
        foreach (int type in Tables.Rows("achievement").Select(r => r.Int("type")).Distinct())
            Achievement(c, type);
        return new achievement_list { Achievements = c.Achievements.Values.ToList() };
    }

    /// <summary>The lowest star reached and not yet taken pays its diamonds.</summary>
    public override int take_achievement_award(int achievement_type)
    {
        PlayerState p = LoggedIn();
        achievement a = Achievement(City(), achievement_type);
        // Stars are tried in order: the first whose condition the value has reached and whose flag
        // is still 0. Star numbers index Is_take_list from 1.
        JsonElement? star = Tables.Rows("achievement").Where(r => r.Int("type") == achievement_type).OrderBy(r => r.Int("star"))
            .Select(r => (JsonElement?)r).FirstOrDefault(r => r.Value.Int("condition") <= a.Value && a.Is_take_list[r.Value.Int("star") - 1] == 0);
        if (star == null)
            throw new achievement_exception { Error_code = 1 };
        // Flagging the star makes the next call move on to the following one.
        a.Is_take_list[star.Value.Int("star") - 1] = 1;
        p.Diamond += star.Value.Int("diamond");
        return star.Value.Int("diamond");
    }

    // ---- the daily reward ----

    /// <summary>Once a day (server time): resources by the castle's level, and a few diamonds.</summary>
    public override daily_reward get_daily_reward()
    {
        PlayerState p = LoggedIn();
        CityState c = City();
        // Award_pk is always sent, 10 per castle level.
        var reward = new daily_reward { Reward_list = new List<reward_data>(), Award_pk = 10 * CastleLevel(c) };
        // At castle level 3 the reward is 300 gold, 300 wood, 150 stone and 5 diamonds; once taken
        // today, the list comes back empty.
        if (c.DailyTaken.Date != Now.Date)
        {
            int level = CastleLevel(c);
            reward.Reward_list.Add(new reward_data { Gold = 100 * level, Wood = 100 * level, Stone = 50 * level, Diamond = 5 });
        }
        return reward;
    }

    public override int take_daily_reward(resource_type resoureceType)
    {
        PlayerState p = LoggedIn();
        CityState c = City();
        // An empty list means the reward was already taken today.
        reward_data reward = get_daily_reward().Reward_list.FirstOrDefault() ?? throw new take_daily_reward_exception { Error_code = take_daily_reward_errcode.OTHERS };
        int amount = resoureceType switch
        {
            resource_type.GOLD => reward.Gold, resource_type.WOOD => reward.Wood, resource_type.STONE => reward.Stone,
            resource_type.DIAMOND => reward.Diamond, _ => throw new take_daily_reward_exception { Error_code = take_daily_reward_errcode.OTHERS },
        };
        // A full resource is refused; otherwise the gain is capped at capacity.
        if (resoureceType != resource_type.DIAMOND && Res(p, resoureceType) >= Cap(p, resoureceType))
            throw new take_daily_reward_exception { Error_code = take_daily_reward_errcode.DAILY_REWARD_ERR_RESOURCE_FULL };
        Gain(p, resoureceType, amount);
        // Taking any one resource uses up the day's reward.
        c.DailyTaken = Now;
        return amount;
    }
}
