using System;
using System.Collections.Generic;
using System.Linq;
using Planet;
using Server;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// WORLD jobs: the world planet as a player past the tutorial reaches it from the city, against the stand-in server.
[Collection("Engine")]
public class WorldTests : GameHarness
{
    private PlayerState player;

    // A player past the tutorial logs in, reaches the city and goes to the world (before: the server's world at the login).
    private void EnterWorld(Action<GameServer.WorldState> before = null, bool view = false)
    {
        player = DevicePlayer();
        before?.Invoke(game.World());
        ToTheCity();
        WorldSceneHandler.Run(view);
        Assert.True(RunUntil(() => Loaded(WorldSceneHandler.sceneName) && WorldPlanetUtil.Instance() != null, 30), "the world was not reached");
        Engine.RunFrames(2);
    }

    [Fact] // The world scene loads with one island per island the server sends, and the home
    public void WorldLoadsOneIslandPerServerIsland()
    {
        EnterWorld();
        var planet = UnityEngine.Object.FindObjectOfType<WorldPlanet>();
        List<island_data> sent = game.World().Islands.Values.Where(i => i.Level_player_id != 0).ToList();
        Assert.Equal(sent.Count + 1, planet.mIslands.Count);
        Assert.All(sent.Where(i => i.Enemy_type != enemy_type.TreasureCase), i => Assert.Equal(i.Island_id,
            Util.GetIsland(i.Island_id).GetComponentInChildren<NavIsland>().IslandID));
        Assert.Equal(90, planet.Planet.Hexes.Count(h => h != null));
        Assert.Equal(10329, Util.mHomeID);
        GameObject home = Util.GetIsland(10329);
        Assert.NotNull(home.GetComponent<NavIslandClick>());
        Assert.Equal(0, home.GetComponentInChildren<NavIsland>().IslandID);
        Assert.NotNull(home.transform.Find("building"));
        Assert.NotNull(PlanetFowSystem.GetSceneFow());
        Assert.NotNull(PlayerRes.Instance);
    }

    private static WorldPlanetUtil Util => WorldPlanetUtil.Instance();

    // Same-named siblings are told apart by their order (#n).
    private static void Click(GameObject go)
    {
        Transform parent = go.transform.parent;
        var twins = parent == null ? new List<Transform>() : parent.Cast<Transform>().Where(t => t.name == go.name && t.gameObject.activeSelf).ToList();
        Engine.Command("click " + PathOf(go) + (twins.Count > 1 ? "#" + (twins.IndexOf(go.transform) + 1) : ""));
        Engine.RunFrames(2);
    }

    // The island's marker button, as a player taps it.
    private static void TapIsland(int id)
    {
        Engine.Command("click " + IslandButton(Util.GetIsland(id).transform));
        Engine.RunFrames(2);
    }

    // The open popup's prefab (pool instances are numbered).
    private static string Dialog() => WorldPlanetUtil.OperDlg.name.TrimEnd("0123456789".ToCharArray());

    private static UILabel Label(GameObject root, string name) => root.GetComponentsInChildren<UILabel>().First(l => l.name == name);

    [Fact] // An island's marker names it (no change marker on a boss), and a tap opens the popup for its kind, with the attack cost
    public void IslandMarkerOpensThePopupForItsKind()
    {
        EnterWorld();
        GameObject boss = Util.GetIsland(10341);
        Assert.Equal("Storm king", Label(boss, "Name").text);
        Assert.False(boss.transform.Find("OpPanel/Change").gameObject.activeSelf);
        TapIsland(10341);
        Assert.Equal("AttackPveOp", Dialog());
        Assert.Equal(10341, WorldPlanetUtil.OperDlg.GetComponent<PlanetOp>().IslandID);
        Assert.Contains(Level_Exp.GetAttackCost(player.Level).ToString(), Label(WorldPlanetUtil.OperDlg, "Cost").text);

        TapIsland(Util.mHomeID);
        Assert.Equal("BackHomeOp", Dialog());
    }

    [Fact] // A player island whose time has come (its marker shows the change mark) is changed for another occupant (change_island_data)
    public void ChangeSwapsThePlayerIsland()
    {
        EnterWorld(w => w.Islands[3398].Refresh_time = new datetime { Year = 2000, Month = 1, Day = 1 });
        Assert.True(Util.GetIsland(3398).transform.Find("OpPanel/Change").gameObject.activeSelf);
        long before = DataManager.Instance().worldIslands[3398].data.Level_player_id;
        TapIsland(3398);
        Assert.Equal("AttackPvPOp", Dialog());
        Click(WorldPlanetUtil.OperDlg.transform.Find("Change").gameObject);
        Assert.True(RunUntil(() => DataManager.Instance().worldIslands[3398].data.Level_player_id != before));
        Assert.Equal(game.World().Islands[3398].Level_player_id, DataManager.Instance().worldIslands[3398].data.Level_player_id);
        Assert.NotNull(Util.GetIsland(3398));
        Assert.Null(WorldPlanetUtil.OperDlg);
    }

    [Fact] // Before its refresh time a player island offers no change; when the game's clock runs ahead the server
    // refuses the change and the island stays as it was
    public void ChangeBeforeTheRefreshTimeIsRefused()
    {
        island_data pvp = null;
        EnterWorld(w => (pvp = w.Islands.Values.First(i => i.Enemy_type == enemy_type.Pvp)).Refresh_time = Date(game.Now.AddMinutes(5)));
        long occupant = pvp.Level_player_id;
        TapIsland(pvp.Island_id);
        Assert.Equal("AttackPveOp", Dialog());

        TimeUtil.CalcCSTimeDiff(game.get_server_time_tick() + 10 * 60 * 1000);
        TapIsland(pvp.Island_id);
        Assert.Equal("AttackPvPOp", Dialog());
        bool answered = false;
        Action<string, long> reply = (call, ms) => answered |= call == "change_island_data";
        Network.addRpcReturnListener(reply);
        Click(WorldPlanetUtil.OperDlg.transform.Find("Change").gameObject);
        Assert.True(RunUntil(() => answered));
        Network.remomveRpcReturnListener(reply);
        Assert.Equal(occupant, DataManager.Instance().worldIslands[pvp.Island_id].data.Level_player_id);
        Assert.Equal(occupant, game.World().Islands[pvp.Island_id].Level_player_id);
    }

    [Fact] // A chest opens once: the server's diamonds, then the chest goes; its return is no refresh (no cup off,
    // nothing in the military log) and shows in the next world data
    public void ChestGivesDiamondsOnce()
    {
        EnterWorld();
        int diamonds = player.Diamond;
        WorldChestOpen chest = Util.GetIsland(10296).GetComponentInChildren<WorldChestOpen>();
        Click(chest.gameObject);
        Click(chest.gameObject);
        Assert.True(RunUntil(() => Util.GetIsland(10296) == null));
        Assert.Equal(diamonds + 2 * 1 + 1, player.Diamond);
        Assert.Equal(0, game.World().Islands[10296].Level_player_id);
        Assert.Throws<refresh_island_exception>(() => game.open_treasure_case(10296));

        int pk = DataManager.Instance().Player.Pk, unread = DataManager.Instance().PlanetMiUnRead;
        Later(TimeSpan.FromMinutes(11));
        Assert.True(RunUntil(() => !game.World().Respawn.ContainsKey(10296), 30));
        Engine.RunFrames(10);
        Assert.Equal(pk, DataManager.Instance().Player.Pk);
        Assert.Equal(unread, DataManager.Instance().PlanetMiUnRead);
        DataManager.Instance().GetWorldData();
        Assert.True(RunUntil(() => DataManager.Instance().worldIslands[10296].data.Level_player_id != 0));
    }

    private static datetime Date(DateTime t) =>
        new datetime { Year = t.Year, Month = t.Month, Day = t.Day, Hour = t.Hour, Minute = t.Minute, Second = t.Second };

    // The city's balloon (the world's radar) at level 1, built before the world is entered.
    private void Balloon(GameServer.WorldState w)
    {
        DateTime now = game.Now;
        game.construct_building(14, -3, 0, Date(now), new cost { Wood = 100, Stone = 50 });
        game.City().Buildings[14].Finish = now;
        game.City();
    }

    [Fact] // The radar shows the fogs it can open (and the next level's, locked); a fog is bought and opened, its islands shown at once
    public void RadarFogIsBoughtAndOpened()
    {
        EnterWorld(Balloon);
        Assert.Equal(1, Util.GetRadarLevel());
        PlanetIslandTile tile = (PlanetIslandTile)UnityEngine.Object.FindObjectOfType<WorldPlanet>().Planet.Hexes[1117];
        Assert.True(((PlanetIslandTile)tile.Owner.Hexes[10329]).fogIsOpen);
        Assert.False(Util.IsOpen(1117));
        PlanetOpenFogLimit locked = Util.GetFogTipObject(4).GetComponent<PlanetOpenFogLimit>();
        Assert.False(locked.CanOpen);
        Assert.Equal("Needs balloon level 2", locked.Need.text);
        Assert.False(locked.GetComponent<BoxCollider>().enabled);
        Assert.Null(Util.GetFogTipObject(5));

        int gold = player.Gold;
        Click(Util.GetFogTipObject(2));
        Assert.Equal(2, WorldPlanetUtil.lastSelectFogID);
        Assert.Equal("500", WorldPlanetUtil.OperDlg.GetComponent<PlanetOpenFog>().GoldNum.text);
        Click(WorldPlanetUtil.OperDlg.transform.Find("BtnOpenFog").gameObject);
        Assert.True(RunUntil(() => Util.IsOpen(1117) && tile.fogIsOpen));
        Assert.Equal(gold - 500, player.Gold);
        Assert.Equal(gold - 500, DataManager.Instance().Player.Gold);
        Assert.Contains(2, game.World().Fogs);
        Assert.NotNull(Util.GetIsland(1117));   // the fog's islands show at once: the world sent held them, hidden by the fog
        Assert.Null(Util.GetFogTipObject(2));
    }

    [Fact] // A fog the game's gold seems to pay, the gold spent elsewhere meanwhile: the server refuses it (the
    // warning), the fog stays shut and the game's gold as it was
    public void FogRefusedByTheServerStaysShut()
    {
        EnterWorld(Balloon);
        int fog = Util.GetCanOpenFog(), gold = DataManager.Instance().Player.Gold;
        player.Gold = 0;
        Click(Util.GetFogTipObject(fog));
        Click(WorldPlanetUtil.OperDlg.transform.Find("BtnOpenFog").gameObject);
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<WarningWindow>() != null
            && Label(UnityEngine.Object.FindObjectOfType<WarningWindow>().gameObject, "Des").text == "Error:4"));
        Assert.False(Util.IsOpen(Util.GetFog(fog).grid_id[0]));
        Assert.Equal(gold, DataManager.Instance().Player.Gold);
    }

    [Fact] // A drag turns the globe, a pinch zooms, and a focus turns the camera onto an island and calls back
    public void CameraDragsPinchesAndFocuses()
    {
        EnterWorld();
        TouchesHandler touch = TouchesHandler.SceneInstance;
        Vector3 start = touch.camTrans.position;
        foreach (string line in new[] { "down 640 360", "wait 2", "move 600 360", "wait 2", "move 560 360", "wait 2", "up" })
            Engine.Command(line);
        Assert.True(RunUntil(() => touch.m_RotateMode == TouchesHandler.RotateMode.End && touch.camTrans.position != start));
        Assert.Equal(start.magnitude, touch.camTrans.position.magnitude, 2);

        Engine.Command("pinch 640 360 200 6");
        Assert.True(RunUntil(() => touch.m_ZoomAmount > 0.5f));

        int focused = -1;
        Vector3 before, after, island = Util.getIndexPosition(10341);
        Assert.True(Util.getPlanetSurfaceForCameraPosition(out before, new Vector3(0.5f, 0.5f, 0)));
        touch.FocusIsland(10341, 0.5f, id => focused = id);
        Assert.True(RunUntil(() => focused == 10341));
        Assert.True(Util.getPlanetSurfaceForCameraPosition(out after, new Vector3(0.5f, 0.5f, 0)));
        Assert.True(Vector3.Angle(after, island) < Vector3.Angle(before, island) / 2);
    }

    [Fact] // Viewing an island scouts it (the forces from get_forces, its battle data, the scouting battle); the
    // attack then pays its cost (start_battle) and opens the battle
    public void IslandIsScoutedThenAttacked()
    {
        EnterWorld();
        TapIsland(10341);
        Click(WorldPlanetUtil.OperDlg.transform.Find("Attack").gameObject);
        Assert.True(RunUntil(() => SceneManager.Instance.curScene.SceneName == BattleSceneHandler.sceneName));
        PlaneHexMap.BattleData scouted = PlaneHexMap.WorldBattle.GetInstance().battleData;
        Assert.Equal(10341, scouted.island.data.Island_id);
        Assert.False(scouted.normalAttack);
        Assert.True(IslandReviewRecord.IsReview(10341));
        Assert.True(RunUntil(() => Loaded(BattleSceneHandler.sceneName), 30));

        int gold = player.Gold, cost = game.AttackCost(player);
        WorldAttack.AttackIsland(10341);
        Assert.True(RunUntil(() => scouted.battleID != 0 && !WorldAttack.IsWaittingNet()));
        Assert.True(scouted.normalAttack);
        Assert.Equal(gold - cost, player.Gold);
        Assert.Equal(10341, game.World().Battles[scouted.battleID]);
        Assert.True(RunUntil(() => Loaded(BattleSceneHandler.sceneName) && IBtInitializer.IsNormal() && ISetter.Setter() != null, 30));
        Assert.IsType<NormalSetter>(ISetter.Setter()); // the attack's fog follows its units; the scouting's setter went with the scouting
    }

    [Fact] // With the exploring reward due the creature stops and says so; a tile is picked and dug, and its chest
    // gives the reward (take_explore_reward), the next one six hours later
    public void ChestMiningDigsTheExploringReward()
    {
        EnterWorld();
        ChestMining creature = UnityEngine.Object.FindObjectOfType<ChestMining>();
        Assert.True(creature.recvChest);
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<BubbleTipShow>() != null, 30));
        Assert.Equal("The explorer found treasure! Tap to dig.", UnityEngine.Object.FindObjectOfType<BubbleTipShow>().labelText.text);

        int diamonds = player.Diamond;
        Click(DigTheChest(creature).gameObject);
        Assert.True(RunUntil(() => player.Diamond == diamonds + 5 && !creature.recvChest));
        Assert.Equal(1, Assert.Throws<take_explore_reward_exception>(() => game.take_explore_reward(new datetime(), 5)).Error_code);
    }

    // A tile is picked and dug; its chest comes out there.
    private static ChestMiningPrize DigTheChest(ChestMining creature)
    {
        Click(creature.gameObject);
        ChestMiningGetPrize[] spots = UnityEngine.Object.FindObjectsOfType<ChestMiningGetPrize>();
        Assert.NotEmpty(spots);
        Click(spots[0].btnSearch.gameObject);
        Engine.Command("click ConfirmDialog/Content/Ok");
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<ChestMiningPrize>() != null, 10));
        ChestMiningPrize prize = UnityEngine.Object.FindObjectOfType<ChestMiningPrize>();
        Assert.True(Vector3.Distance(creature.mPlanet.Hexes[spots[0].idx].position, prize.transform.position) < 0.01f);
        return prize;
    }

    [Fact] // A chest the server refuses (the reward counted anew since the game fetched it) pays nothing and leaves the reward due
    public void ARefusedChestClaimLeavesTheRewardDue()
    {
        EnterWorld();
        ChestMining creature = UnityEngine.Object.FindObjectOfType<ChestMining>();
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<BubbleTipShow>() != null, 30));
        game.World().Explore.Diamonds = 7;
        datetime due = DataManager.Instance().exploreReward.Award_time;
        int diamonds = player.Diamond;
        Click(DigTheChest(creature).gameObject);
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<WarningWindow>() != null));
        Assert.Equal(diamonds, player.Diamond);
        Assert.True(creature.recvChest);
        Assert.Same(due, DataManager.Instance().exploreReward.Award_time);
    }

    [Fact] // The explorer is the world's: the city hides it, the next world shows it again
    public void ExplorerStaysInTheWorld()
    {
        EnterWorld();
        ChestMining creature = UnityEngine.Object.FindObjectOfType<ChestMining>();
        Engine.Command("click WorldUI/ToMajorCity");
        Assert.True(RunUntil(() => Loaded(MajorCitySceneHandler.sceneName)));
        Assert.False(creature.gameObject.activeInHierarchy);
        WorldSceneHandler.Run();
        Assert.True(RunUntil(() => Loaded(WorldSceneHandler.sceneName), 30));
        Assert.True(creature.gameObject.activeInHierarchy);
    }

    // The server's clock moves on, and the game's clock with it (as its time check at login would find).
    private void Later(TimeSpan time)
    {
        game.ClockOffset += time;
        TimeUtil.CalcCSTimeDiff(game.get_server_time_tick());
    }

    [Fact] // On its timers the world refreshes: an emptied island gets its new occupant (refresh_world), an event
    // island past its time a new level (refresh_island_data)
    public void WorldRefreshesOnItsTimers()
    {
        EnterWorld();
        game.EmptyIsland(3407);
        datetime activity = DataManager.Instance().worldIslands[10290].data.Refresh_time;
        int pk = DataManager.Instance().Player.Pk, unread = DataManager.Instance().PlanetMiUnRead;
        Later(TimeSpan.FromMinutes(31));
        Assert.True(RunUntil(() => DataManager.Instance().worldIslands[10290].data.Refresh_time.Minute != activity.Minute
            && DataManager.Instance().PlanetMiUnRead > unread));
        Assert.Equal(game.World().Islands[3407].Level_player_id, DataManager.Instance().worldIslands[3407].data.Level_player_id);
        Assert.NotEqual(0, DataManager.Instance().worldIslands[3407].data.Level_player_id);
        Assert.Equal(pk - 1, DataManager.Instance().Player.Pk);
        Assert.Equal(unread + 1, DataManager.Instance().PlanetMiUnRead);
        Assert.Equal(2, game.World().Records.Count);
    }

    [Fact] // A maintenance notice among the news takes the player back through a reconnect (it shows in the
           // scene the login leads to, the city)
    public void MaintenanceNoticeReconnects()
    {
        DateTime end = DateTime.UtcNow.AddHours(1);
        game.News.Add(new news_info { System_news_id = 90, Type = news_type.update_server, Title = "Maintenance", Content = "",
            Send_time = new datetime { Year = 2000, Month = 1, Day = 1 },
            Dead_line = Date(end) });
        player = DevicePlayer();
        ToTheCity();
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<WarningWindow>() != null
            && Label(UnityEngine.Object.FindObjectOfType<WarningWindow>().gameObject, "Des").text == "The server is going down for maintenance."));
        Engine.Command("click WarningDialog/Content/Ok");
        Assert.True(RunUntil(() => Application.loadedLevelName == "Loading"));
    }

    [Fact] // From the city's balloon the world is seen from the air: UI and touch off, the camera flies over the
    // opened tiles on the balloon's sphere
    public void BalloonFliesOverTheOpenedWorld()
    {
        EnterWorld(w => { Balloon(w); game.open_world_fog(2, new cost { Gold = 500 }); }, view: true);
        WorldReqiqiu balloon = UnityEngine.Object.FindObjectOfType<WorldReqiqiu>();
        Assert.NotNull(balloon);
        Assert.False(TouchesHandler.enablePanel);
        Assert.Null(UnityEngine.Object.FindObjectOfType<TouchesHandler>());
        Assert.Null(UnityEngine.Object.FindObjectOfType<MiEntry>());
        Vector3 start = Camera.main.transform.position;
        Engine.RunFrames(60);
        Assert.NotEqual(start, Camera.main.transform.position);
        Assert.Equal(balloon.radius, Camera.main.transform.position.magnitude, 2);
    }

    [Fact] // The city button takes the player home, and shows the build hint while a worker is free;
    // while the world's data is still coming (a pending request) a tap does nothing
    public void CityButtonGoesHome()
    {
        EnterWorld();
        WorldToMajor button = UnityEngine.Object.FindObjectOfType<WorldToMajor>();
        Assert.True(button.buildNotity.activeSelf);
        DataManager.Instance().GetWorldData();
        Assert.True(NetWaitQueue.shareNetWaitQueue.HasRef());
        Engine.Command("click " + PathOf(button.gameObject)); // taps come before the frame's replies
        Assert.True(RunUntil(() => !NetWaitQueue.shareNetWaitQueue.HasRef()));
        Engine.RunFrames(30);
        Assert.Equal(WorldSceneHandler.sceneName, SceneManager.Instance.curScene.SceneName);
        Click(button.gameObject);
        Assert.True(RunUntil(() => Loaded(MajorCitySceneHandler.sceneName)));
        Assert.Null(WorldPlanetUtil.Instance());
    }

    [Fact] // The military log lists what happened on the world; an entry focuses its island and tells it there
    public void MilitaryLogEntryShowsItsIsland()
    {
        EnterWorld(w =>
        {
            w.Islands[3398].Refresh_time = new datetime { Year = 2000, Month = 1, Day = 1 };
            game.change_island_data(3398);
        });
        MiEntry entry = UnityEngine.Object.FindObjectOfType<MiEntry>();
        Assert.True(entry.btnEntry.gameObject.activeSelf);
        Assert.Equal("1", entry.unreadCount.text);
        Click(entry.btnEntry.gameObject);
        MilitaryLogDialog log = UnityEngine.Object.FindObjectOfType<MilitaryLogDialog>();
        Assert.True(RunUntil(() => log.mLogTable.transform.childCount == 1));
        Assert.True(Util.isMilitaryPanelVisible());
        Assert.Equal("0", entry.unreadCount.text);
        LogInfoItemDialog item = log.mLogTable.GetComponentInChildren<LogInfoItemDialog>();
        Assert.Equal("A lord appeared", item.mEvent.text);

        Click(item.gameObject);
        Assert.True(RunUntil(() => WorldPlanetUtil.OperDlg != null && Dialog() == "DetailOp"));
        Assert.Equal("A lord appeared", Label(WorldPlanetUtil.OperDlg, "Title").text);
        Assert.Equal("A new lord has settled an island.", Label(WorldPlanetUtil.OperDlg, "Detail").text);
    }

    [Fact] // The player's own resource island opens in its scene: its map, the island's terrain and its buildings,
    // each told of when it is new since the player's last look; its button goes back to the world
    public void OwnResourceIslandOpensItsScene()
    {
        EnterWorld(w =>
        {
            w.Islands[10328].Enemy_type = enemy_type.ResourcePointOwn;
            w.ResPointObjects[10328] = new List<editor_object> { new editor_object { Object_id = 200000701, Instance_id = 7, Grid_x = 0, Grid_y = 0 } };
        });
        TapIsland(10328);
        Assert.Equal("OwnIslandOp", Dialog());
        Assert.Equal("Visit", Label(WorldPlanetUtil.OperDlg, "Login").text);
        Click(WorldPlanetUtil.OperDlg.transform.Find("Login").gameObject);
        Assert.True(RunUntil(() => Loaded(ResIslandSceneHandler.sceneName)));
        Assert.Equal(10328, Construction.ResourceLandMap.Instance().island_id);
        Assert.True(Construction.ResourceLandMap.Instance().Data.ContainsKey(7));
        Assert.Single(Construction.ConstructionManager.Instance.GetPlayerModels());
        Assert.Equal(4, Construction.ConstructionManager.Instance.GetTemplateModels().Count);
        Assert.True(RunUntil(() => Tips().Contains("New on the island: Gold Vault (level 1)"))); // new since the last look
        Engine.Command("click ResourceLandUI/ToWorld");   // and its button leads back to the world
        Assert.True(RunUntil(() => Loaded(WorldSceneHandler.sceneName), 30));
    }

    [Fact] // The globe's tiles and triangles, each tile found again from its centre, and its flat mesh data
    public void GlobeGeometryAndMeshData()
    {
        var planet = new HexPlanet { Radius = 7.53f };
        planet.Create(2);
        Assert.Equal(92, planet.Hexes.Count);
        Assert.Equal(180, planet.Tris.Count);
        // found again away from the UV seam and the poles (the tile test is made in UV space)
        Assert.All(planet.Hexes.Where(t => Mathf.Abs(planet.PosToUv(t.position).x - 0.5f) < 0.35f && Mathf.Abs(planet.PosToUv(t.position).y - 0.5f) < 0.35f),
            t => Assert.Equal(t.id, planet.getHexIndexFromPoint(t.position)));
        // and on the seam too, its corners on both ends of u
        Assert.All(planet.Hexes.Where(t => Mathf.Abs(planet.PosToUv(t.position).x - 0.5f) >= 0.35f && Mathf.Abs(planet.PosToUv(t.position).y - 0.5f) < 0.35f),
            t => Assert.Equal(t.id, planet.getHexIndexFromPoint(t.position)));
        Assert.All(planet.Hexes, t => Assert.InRange(planet.GetNeighbors(t.id).Count, 5, 6));
        Vector3 hit;
        Assert.True(planet.rayHitPlanet(new Vector3(20, 0, 0), Vector3.left, out hit));
        Assert.Equal(7.53f, hit.magnitude, 2);

        var mesh = new EntirePlanetMeshData(planet);
        mesh.CreateMeshData();
        Assert.Equal(3 * 180, mesh.vertices.Length);
        Assert.Equal(planet.Hexes[planet.Tris[7].PointB].position, mesh.vertices[3 * 7 + 1]);
        Assert.Equal(Enumerable.Range(0, 540), mesh.triangles);
    }

    [Fact] // Each terrain sprite of the atlas gives 30 UVs inside its rect; an unknown terrain is refused
    public void TerrainUVsComeFromTheAtlas()
    {
        UIAtlas atlas = new GameObject("atlas").AddComponent<UIAtlas>();
        atlas.spriteMaterial = new Material(Shader.Find("Unlit")) { mainTexture = new Texture2D(512, 256) };
        atlas.spriteList.Add(new UISpriteData { name = "caodi", x = 256, y = 0, width = 256, height = 256 });
        var terrain = new CombinePlanetTerrainManager(atlas);
        Vector2[] uv = terrain.GetTerrainUV("caodi");
        Assert.Equal(30, uv.Length);
        Assert.All(uv, p => Assert.InRange(p.x, 0.5f, 1f));
        Assert.Equal(new Vector2(0.75f, uv[0].y), uv[0]);
        Assert.Throws<Exception>(() => terrain.GetTerrainUV("hupo"));
    }

    [Fact] // The cloud shell sinks over the open tiles; the water is four 65 x 65 chunks
    public void CloudsSinkOverOpenTilesAndWaterIsChunked()
    {
        EnterWorld();
        Mesh clouds = UnityEngine.Object.FindObjectOfType<WorldCloud>().GetComponent<MeshFilter>().sharedMesh;
        float[] heights = clouds.vertices.Select(v => v.magnitude).ToArray();
        Assert.Equal(Util.mCloudRadius - 0.31f, heights.Min(), 2);
        Assert.Equal(Util.mCloudRadius, heights.Max(), 2);

        WorldWater water = UnityEngine.Object.FindObjectOfType<WorldWater>(); // the scene's, with its chunk's prefab
        water.Init(UnityEngine.Object.FindObjectOfType<WorldPlanet>().Planet, new Vector4(0.4f, 0.2f, 0.3f, 0.4f));
        Assert.Equal(4, water.transform.childCount);
        Assert.All(water.GetComponentsInChildren<MeshFilter>(), f => Assert.Equal(65 * 65, f.sharedMesh.vertexCount));
    }

    [Fact] // Before an attack, own units stand in their slots and withdraw; a mercenary takes a free slot; the march
    // asks before going with fewer than six
    public void PreWarSlotsDeployAndWithdraw()
    {
        EnterWorld();
        var window = NGUITools.AddChild(NGUITools.GetUIRoot().gameObject, Resources.Load<GameObject>("Prefab/UI/World/PreWarWindow")).GetComponent<PreWarWindow>();
        Engine.RunFrames(2);
        attacker_forces forces = game.get_forces();
        forces.Own_forces.Add(new force { Army_object_id = 101, Force_class = force_class.OWN_FORCE });
        forces.Own_forces.Add(new force { Army_object_id = 201, Force_class = force_class.OWN_FORCE });
        window.Fill(DataManager.Instance().worldIslands[10341], forces);
        Engine.RunFrames(10);
        Assert.Equal(2, window.FightForces.Count(f => f.isReady));
        Assert.Equal(1, window.Reinforcement);
        Assert.Equal(3, window.Mercenaries.Count);

        OwnForceItem first = window.GetComponentsInChildren<OwnForceItem>().First();
        Click(first.gameObject);
        Assert.False(window.GetFightForce(1, true).isReady);
        Assert.False(first.IsReady);

        MercenaryItem mercenary = window.GetComponentsInChildren<MercenaryItem>().First();
        Click(mercenary.gameObject);
        FightForce hired = window.FightForces.Single(f => f.isMercenary);
        Assert.Equal(3, hired.ownForce_pos);
        Assert.True(mercenary.IsReady);
        Assert.Equal(window.Mercenaries[0], hired.mercenary_id);

        Click(window.GetComponentInChildren<Mercenaries>().diceObj);
        Assert.True(RunUntil(() => game.World().MercenaryRefreshes == 2 && window.refreshCount == 2));
        Assert.DoesNotContain(window.FightForces, f => f.isMercenary);
        Assert.Equal(game.World().Mercenaries.Select(m => m.Ext_id), window.Mercenaries);

        Click(window.GetComponentInChildren<March>().marchBtn.gameObject);
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<ConfirmWindow>() != null
            && Label(UnityEngine.Object.FindObjectOfType<ConfirmWindow>().gameObject, "Des").text == "Fewer than six troops march. Attack anyway?"));
    }

    [Fact] // A ruin's panel fades in on a tap; the resource and role panels show their values
    public void HudWidgetsShowTheirValues()
    {
        EnterWorld();
        WorldOpTobeExpected ruin = UnityEngine.Object.FindObjectOfType<WorldOpTobeExpected>();
        Assert.False(ruin.panel.activeSelf);
        Click(ruin.gameObject);
        Assert.True(ruin.panel.activeSelf);
        Assert.NotNull(ruin.panel.GetComponent<TweenAlpha>());

        var res = new GameObject("res").AddComponent<WorldPlanetResDialog>();
        res.mGold = res.gameObject.AddComponent<UILabel>();
        res.mWood = res.mStone = res.mDiamond = new GameObject("l").AddComponent<UILabel>();
        res.mGoldPro = new GameObject("g").AddComponent<UISlider>();
        res.mWoodPro = res.mStonePro = new GameObject("w").AddComponent<UISlider>();
        res.SetRes(125000, 1, 2, 3);
        Assert.Equal("125000", res.mGold.text);
        Assert.Equal(0.25f, res.mGoldPro.value, 3);
    }

    [Fact] // A scout walks over the globe from tile to tile and reports its arrival once; a mover follows its target
    public void MoversWalkTheGlobe()
    {
        EnterWorld();
        var scout = new GameObject("scout");
        scout.AddComponent<Animator>();
        var walk = scout.AddComponent<PlanetZhenchabing>();
        walk.fsm = scout.AddComponent<ActionFSM>();
        int arrived = 0;
        walk.finish = () => arrived++;
        walk.Init(10329, 10341);
        Assert.True(RunUntil(() => arrived == 1));
        Engine.RunFrames(10);
        Assert.Equal(1, arrived);
        Assert.True(Vector3.Distance(scout.transform.position, Util.getIndexPosition(10341).normalized * Util.getPlanetRadius()) < 0.2f);

        var mover = new GameObject("mover").AddComponent<PlanetMove>();
        mover.nInitIndex = 10329;
        Engine.RunFrames(1);
        mover.toTarget(Util.getIndexPosition(3407));
        Engine.RunFrames(120);
        Assert.True(Vector3.Angle(mover.transform.position, Util.getIndexPosition(3407)) < 0.5f);
        Assert.Equal(Util.getPlanetRadius() + 0.8f, mover.transform.position.magnitude, 2);

        var flock = new GameObject("flock").AddComponent<PlaneFlockController>();
        var birds = Enumerable.Range(0, 3).Select(i => new GameObject("bird" + i)).ToList();
        birds.ForEach(b => { b.transform.parent = flock.transform; b.transform.localPosition = new Vector3(birds.IndexOf(b), 0, 0); });
        birds.ForEach(b => b.AddComponent<Flock>());
        Engine.RunFrames(30);
        Assert.All(birds, b => Assert.NotEqual(new Vector3(birds.IndexOf(b), 0, 0), b.transform.localPosition));
    }

    [Fact] // An island's detail shows its rewards (gold with the attack cost back) and, for a player island whose
    // time has come, the change button
    public void IslandDetailShowsTheRewards()
    {
        EnterWorld(w => w.Islands[3398].Refresh_time = new datetime { Year = 2000, Month = 1, Day = 1 });
        var detail = NGUITools.AddChild(NGUITools.GetUIRoot().gameObject, Resources.Load<GameObject>("Prefab/UI/World/IslandDetail")).GetComponent<IslandDetail>();
        island_data pvp = game.World().Islands[3398];
        detail.IslandID = 3398;
        Assert.Equal((pvp.Gold + game.AttackCost(player)).ToString(), detail.RecvGold.text);
        Assert.Equal(pvp.Wood.ToString(), detail.RecvWood.text);
        Assert.True(detail.btnChange.gameObject.activeSelf);
        Assert.Equal("[FFE240]" + game.AttackCost(player), detail.Cost.text);
        detail.IslandID = 10341;
        Assert.False(detail.btnChange.gameObject.activeSelf);
    }

    [Fact] // a scouted island's popup shows its rewards until the island gets a new occupant
    public void ScoutedIslandShowsItsRewardsUntilItChanges()
    {
        EnterWorld();
        IslandReviewRecord.Review(10341);
        TapIsland(10341);
        Assert.Equal("AttackPveOpWithRes", Dialog());
        Assert.Equal(game.World().Islands[10341].Gold.ToString(), Label(WorldPlanetUtil.OperDlg, "GoldNum").text);

        game.World().Islands[10341] = new island_data { Island_id = 10341, Enemy_type = enemy_type.Boss, Level_player_id = 1101, Level = 3,
            Name = "", Refresh_time = new datetime() };
        DataManager.Instance().GetWorldData();
        Assert.True(RunUntil(() => DataManager.Instance().worldIslands[10341].data.Level_player_id == 1101));
        Assert.False(IslandReviewRecord.IsReview(10341));
    }
}
