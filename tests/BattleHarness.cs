using System.Linq;
using Server;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// What battle tests share: a logged-in game in the city (tutorial closed), and a normal island battle started as the
// player starts it, with taps on the battle's hexes.
public abstract class BattleHarness : GameHarness
{
    protected BattleHarness()
    {
        Guide.GuideManager.Close();
        DevicePlayer().GuideMainStep = (int)GuideStep.GUIDE_STEP_EPITAXIS_BASE;
        ToTheCity();
    }

    // ---- a normal battle as the player plays it: world, scouting, deployment, start, taps on the hexes, the result ----

    protected static System.Collections.Generic.List<ArmyUnit> Units(CampData camp) => camp.Get_DictArmyUnits().Values.Where(u => !u.IsDestroied()).ToList();
    protected static FightAttribute Fight(ArmyUnit u) => u.GetAttribute<FightAttribute>();
    protected static int Cell(ArmyUnit u) => u.GetAttribute<ComAttribute>().curPosIdx;

    // A tap where the battle camera shows a point of the map (what `where` prints for an object).
    internal static void Touch(Vector3 world)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        Engine.Command("touch " + Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y));
        Engine.RunFrames(3);
    }

    protected static PlaneHexMap.HexNode Node(int index) => PlaneHexMap.World.GetInstance().hexes.Values.First(n => n.Index() == index);

    internal static bool Idle() => !BattleController.Instance().commandScheduler.IsBusyNow() && !AIController.Instance().isRunning;

    // A camp full of troops (sword men unless told), as the barracks show it after a login.
    protected void FullCamp(int army = 101)
    {
        attack_camp camp = game.City().Camps[11];
        camp.Status = camp_status.FULL;
        camp.Army_id = army;
        RecruitSystem.BarrackManager.Instance.Clear();
        RecruitSystem.BarrackManager.Instance.Init();
        Assert.True(RunUntil(() => RecruitSystem.BarrackManager.Instance.Get(11) != null && RecruitSystem.BarrackManager.Instance.Get(11).Full()));
    }

    // A second full camp (hole 12) for the server's next login: the battle then lands two troops.
    protected void SecondCamp(int army = 101) =>
        game.City().Camps[12] = new attack_camp { Hole_id = 12, Status = camp_status.FULL, Army_id = army, Finish_time = game.City().Camps[11].Finish_time };

    // From the city: the world, the island's popup, its scouting (Attack); the troops are placed on two landing hexes by
    // taps and Start pays and opens the battle; the player's first half begins once its round-ready command has played.
    // The island is the boss's, or the one of the world that holds the level given (a battle feature's map), the fogs
    // before it bought first.
    protected void StartBattle(int army = 101, int level = 0)
    {
        Scout(army, level);
        Engine.Command("click InvesBotRightMenu/BtnAttack");
        Assert.True(RunUntil(() => IBtInitializer.IsNormal() && Loaded(BattleSceneHandler.sceneName) && BattleController.Instance().isActive, 30));
        BattleController.Instance().eventSys.RegisterEvent((int)Game_Event.EVENT_ROUND_READY, GetHashCode(), a => roundReady = (int)a.argumets["roundIndex"]);
        Assert.True(RunUntil(() => roundReady == 1 && Idle(), 30));
    }

    protected void Scout(int army = 101, int level = 0)
    {
        foreach (System.Text.Json.JsonElement fog in Tables.Rows("world_fog"))
            if (level != 0 && !game.World().Fogs.Any(f => Tables.Row("world_fog", f).Value.Ints("grid_id").Contains(
                    game.World().Islands.Values.First(i => i.Level_player_id == level).Island_id)) && !game.World().Fogs.Contains(fog.Int("fog_id")))
            {
                game.LoggedIn().Gold += fog.Int("gold");
                game.open_world_fog(fog.Int("fog_id"), new cost { Gold = fog.Int("gold") });
            }
        FullCamp(army);
        Scout(() =>
        {
            if (level == 0)
                return "WorldBuildBoss(Clone)/OpPanel/Button";
            int tile = game.World().Islands.Values.First(i => i.Level_player_id == level).Island_id;
            return IslandButton(WorldPlanetUtil.Instance().GetIsland(World_Map_Template.GetPlanetID(tile)).transform);
        });
    }

    // The scouting of the island whose marker button the world shows at the path given, the barracks as they are.
    protected void Scout(System.Func<string> island)
    {
        Engine.Command("click CityUI/ToWorld");
        Assert.True(RunUntil(() => Loaded(WorldSceneHandler.sceneName), 30));
        Engine.RunFrames(2);
        Engine.Command("click " + island());
        Engine.RunFrames(2);
        Engine.Command("click " + WorldPlanetUtil.OperDlg.name + "/Attack");
        Assert.True(RunUntil(() => Loaded(BattleSceneHandler.sceneName) && UnityEngine.Object.FindObjectOfType<EmBattle>() != null, 30));
        Engine.RunFrames(10);
        EmBattle deploy = UnityEngine.Object.FindObjectOfType<EmBattle>();
        var troops = deploy.armys.Where(a => a.Status != EmBattleArmy.ArmyStatus.Empty).ToList();   // not the empty barracks
        foreach (HoneyComb.Vector3i landing in PlaneHexMap.WorldBattle.GetInstance().spawns.Keys.Take(troops.Count))
            Touch(landing.HexToWorld().XZToWorld());
        Assert.All(troops, a => Assert.Equal(EmBattleArmy.ArmyStatus.Fight, a.Status));
    }

    protected int roundReady;
}
