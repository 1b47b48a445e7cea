using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrilaVia;
using HoneyComb;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// UTIL and EDIT jobs: the game's utilities, dialogs, small components and editor tools, each through the game's
// own entry (the engine's frames and typed device commands where a player or the editor reaches them).
[Collection("Engine")]
public class UtilTests : GameHarness
{
    private static void LoadConfigs()
    {
        if (GameConfigSource.GeneralTables == null)
            GameConfigSource.LoadConfigs();
        GameConfig.LoadConfigs();
    }

    // As the game reloads its tables after an update.
    private static void ReloadConfigs()
    {
        GameConfig.ClearConfigs();
        GameConfigs.Config.Instance.Clear();
        GameConfig.LoadConfigs();
    }

    [Fact] // A battle report's text is packed as ReportParserUtil packs it, and unpacked
    public void ReportTextRoundTripsThroughBZip2()
    {
        string report = "{\"v\":{\"v\":\"01.02.03\"},\"r\":[" + string.Join(",", Enumerable.Repeat("{\"a\":1,\"d\":\"弓箭手\"}", 200)) + "]}";
        string packed = new BZip2().Compress(report);
        Assert.StartsWith("QlpoO", packed); // base64 of the "BZh9" stream header
        Assert.True(packed.Length < report.Length / 4);
        Assert.Equal(report, new BZip2().DeCompress(packed));
    }

    [Fact] // Values kept scrambled in memory come back
    public void MemoryValuesRoundTrip()
    {
        Assert.Equal(0x05040404, MemoryEncrypt.Encrypt(1)); // bytes reversed, then XOR 4
        Assert.Equal(1, MemoryEncrypt.Decrypt(MemoryEncrypt.Encrypt(1)));
        Assert.Equal(-1234567890123L, MemoryEncrypt.Decrypt(MemoryEncrypt.Encrypt(-1234567890123L)));
        foreach (string s in new[] { "hello", "hell", "金币 9999", new string('x', 200) })
        {
            Assert.NotEqual(s, MemoryEncrypt.Encrypt(s));
            Assert.Equal(s, MemoryEncrypt.Decrypt(MemoryEncrypt.Encrypt(s)));
        }
    }

    [Fact] // CSV rows split (quotes, doubled quotes, keys) and files are written and read back
    public void CsvRowsSplitAndFilesAreReadBack()
    {
        Engine.ResourcesRoot = Path.Combine(Root, "tests/Data/Util");
        string[][] rows = CsvUtil.Parse("units.csv");
        Assert.Equal(3, rows.Length);
        Assert.Equal(new[] { "1", "Archer", "Shoots, far" }, rows[0]);
        Assert.Equal("Say \"hi\"", rows[1][1]);
        Assert.Equal(new[] { "3", "Catapult" }, rows[2]); // a trailing comma adds no field
        Assert.Equal("id", CsvUtil.Parse("units.csv", true)[0][0]);
        Assert.Equal("Catapult", CsvUtil.Parse("units.csv", 0)["3"][1]);
        Assert.Equal("2", CsvUtil.Parse("units.csv", 1, "Say \"hi\"")[0]);
        Assert.Null(CsvUtil.Parse("units.csv", 2)); // the last row is too short for key column 2
        Assert.Null(CsvUtil.Parse("missing.csv"));

        string text;
        Assert.True(FileHelper.LoadFileContent("notes", out text));
        Assert.StartsWith("first line", text);
        Assert.False(FileHelper.LoadFileContent("absent", out text));

        string dir = Path.Combine(data, "Data/");
        FileHelper.CreateDirectory(dir);
        string file = dir + "log.txt";
        FileHelper.WriteStream(file, "first", false);
        FileHelper.WriteStream(file, "second", true);
        Assert.Equal(new[] { "first", "second" }, FileHelper.ReadLinesStream(file));
        Assert.Equal(".txt", FileHelper.GetPostfixStr(file));
        FileHelper.RemoveFile(file);
        Assert.Null(FileHelper.ReadLinesStream(file));
        Assert.Equal(string.Empty, FileHelper.ReadStream(file));
    }

    [Fact] // A thrown rock flies the cubic curve of its four points, warns before it lands, then lands
    public void RockFliesItsBezierCurve()
    {
        var points = new[] { Vector3.zero, new Vector3(0, 8, 0), new Vector3(8, 8, 0), new Vector3(8, 0, 0) };
        Assert.Equal(new Vector3(4, 6, 0), new Bezier(points[0], points[1], points[2], points[3]).GetPointAtTime(0.5f)); // weights 1/8, 3/8, 3/8, 1/8
        CurveRock rock = new GameObject("Rock").AddComponent<CurveRock>();
        int warned = 0, hits = 0;
        rock.DoPlayCurveRock(points, null, 24f, a => hits++, () => warned++); // 24 units of control polygon: one second
        Engine.RunFrames(15);
        Assert.Equal(4f, rock.transform.position.x, 3);
        Assert.Equal(6f, rock.transform.position.y, 3);
        Assert.Equal(0, warned);
        Engine.RunFrames(13);
        Assert.Equal(1, warned);
        Assert.Equal(0, hits);
        Engine.RunFrames(3);
        Assert.Equal(1, hits);
        Assert.True(rock == null);
    }

    [Fact] // The editor's army drop-downs list each type's levels from the army table
    public void InspectorListsEachArmyTypesLevels()
    {
        LoadConfigs();
        Assert.Equal(1, ArmyInspectorUtil.GetArmyMinLevel(CArmyType.Gongjianshou));
        Assert.Equal(3, ArmyInspectorUtil.GetArmyMaxLevel(CArmyType.Gongjianshou));
        Assert.Equal(new List<int> { 1, 2, 3 }, ArmyInspectorUtil.GetArmyLevelList(CArmyType.Toushiche));
        Assert.Equal("2级", ArmyInspectorUtil.GetArmyLevelListOption(CArmyType.Roubo)[1]);
        Assert.Equal(0, ArmyInspectorUtil.GetArmyMaxLevel(CArmyType.Zhucheng));
        Assert.Null(ArmyInspectorUtil.GetArmyAngerLevelOption(CArmyType.Zhucheng));
    }

    [Fact] // The level-extension editor rewrites level_extension.json; the battle then reads the saved level
    public void LevelExtensionIsSavedAndReadBack()
    {
        LoadConfigs();
        string table = ConfigTableName.Level_Extension;
        string shipped = GameConfigSource.GeneralTables[table];
        Engine.ResourcesRoot = data;
        string file = Path.Combine(data, "Config/ConfigData/level_extension.json");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        try
        {
            var item = new Level_ExItem { levelName = "Level/Test", retreat_pos = new Vector2i(2, -1), isTeamThrough = false };
            item.armys.Add(new A_AInfo("100000101:0:0,-3"));
            item.enemy_data.Add(new E_AInfo(new Vector2i(0, 2), 70));
            LevelExtensionTool.Save(ref item);
            int rows = GameConfig.GeneralConfig[table].Count;
            Assert.Equal(1000000 + rows, item.level_id);

            GameConfigSource.GeneralTables[table] = File.ReadAllText(file);
            ReloadConfigs();
            Assert.Equal(rows + 1, GameConfig.GeneralConfig[table].Count);
            Assert.Equal(item.level_id, LevelExtensionTool.FindLevelByName("Level/Test"));
            BSHandlerArgs2 args = LevelExUtil.GetArgs2(item.level_id);
            Assert.Equal(new Vector2i(2, -1).ToVector3i(), args.runAwaryTargetIdx);
            Assert.False(args.teamPassThrough);
            Assert.Equal(70, args.dictEnemyExtension[new Vector2i(0, 2)]);
            Assert.Equal(60, LevelExUtil.GetArgs2(2001).dictEnemyExtension[new Vector2i(1, 1)]); // other rows are kept
            Assert.Null(LevelExUtil.GetArgs2(-5));

            // Saved again under the same name, the level keeps its id and row.
            var again = new Level_ExItem { levelName = "Level/Test" };
            again.enemy_data.Add(new E_AInfo(new Vector2i(1, 1), 50));
            LevelExtensionTool.Save(ref again);
            Assert.Equal(item.level_id, again.level_id);
            Assert.Equal(rows + 1, Json(file).Count);
            Assert.Equal(-2, LevelExtensionTool.FindLevelByName("Level/None"));
        }
        finally
        {
            GameConfigSource.GeneralTables[table] = shipped;
            ReloadConfigs();
        }
    }

    // The UI root the start builds (UI camera, dialog camera), and a few frames for Start and the tweens.
    private static GameObject UI()
    {
        GameObject root = Host.Scenes.UIRoot("UI Root");
        Engine.RunFrames(2);
        return root;
    }

    private static void Tap(string path)
    {
        Engine.Command("click " + path);
        Engine.RunFrames(15);
    }

    // An object of a dialog made from its prefab, by its path below the dialog ("ConfirmDialog/Content/Des").
    private static GameObject Dlg(string path)
    {
        return GameObject.Find(path.Insert(path.IndexOf('/'), "(Clone)"));
    }

    private static string Text(string path)
    {
        return Dlg(path).GetComponent<UILabel>().text;
    }

    [Fact] // The confirm, spend-diamonds and warning dialogs show, give their handler the answer and close
    public void DialogsAnswerTheirHandlersAndClose()
    {
        UI();
        bool? answer = null;
        ConfirmWindow.GetDialog().ShowDialog(true, "Leave", "Leave the battle?", ok => answer = ok);
        Engine.RunFrames(15);
        Assert.Equal("Leave the battle?", Text("ConfirmDialog/Content/Des"));
        Assert.Equal((int)GUILAYER.GUI_TIPWINDOW, Dlg("ConfirmDialog/Content").GetComponent<UIPanel>().depth);
        Tap("ConfirmDialog/Content/Ok");
        Assert.True(answer);
        Assert.Null(GameObject.Find("ConfirmDialog(Clone)"));

        ConfirmWindow.GetDialog().ShowDialog(true, "Cancel the upgrade?", ok => answer = ok);
        Engine.RunFrames(15);
        Tap("ConfirmDialog/Mask"); // a tap beside the dialog is a no
        Assert.False(answer);
        Assert.Null(GameObject.Find("ConfirmDialog(Clone)"));

        int paid = 0;
        SpendDiamondsWindow.GetDialog().ShowDialog("Speed up", "Finish now?", 25, () => paid++);
        Engine.RunFrames(15);
        Assert.Equal("25", Text("SpendDiamondsDialog/Content/Ok/Amount"));
        Tap("SpendDiamondsDialog/Content/Ok");
        Assert.Equal(1, paid);
        Assert.Null(GameObject.Find("SpendDiamondsDialog(Clone)"));

        WarningWindow forced = WarningWindow.GetDialog();
        forced.type = TipWindowType.ForceToClick;
        int seen = 0;
        forced.ShowDialog(true, "Not enough gold", () => seen++);
        Engine.RunFrames(15);
        Tap("WarningDialog/Mask"); // a forced warning stays until its button is pressed
        Assert.Equal(0, seen);
        Assert.True(forced.gameObject.activeSelf);
        Tap("WarningDialog/Content/Ok");
        Assert.Equal(1, seen);
        Assert.Null(GameObject.Find("WarningDialog(Clone)"));

        TipShow.MsgTipInfo("Saved");
        TipShow.MsgTipError("Failed");
        GameObject tip = GameObject.FindWithTag("TipShow");
        Assert.Equal("ModelCamera", tip.transform.parent.name);
        Assert.Equal(15, tip.GetComponent<UIPanel>().depth);
        Assert.Single(GameObject.FindGameObjectsWithTag("TipShow"));
    }

    [Fact] // The one shared message dialog; a lower-level message does not replace a pending higher one
    public void MessageDialogKeepsTheHigherLevelMessage()
    {
        UI();
        ModelDialog.curLevel = ModelDialog.Level.Low;
        int retries = 0;
        ModelDialog.Open("", "Unable to connect", "Try again", () => retries++, ModelDialog.Level.Hight);
        Engine.RunFrames(2);
        ModelDialog.Open("", "Kicked out", "OK", () => { }, ModelDialog.Level.Low);
        Engine.RunFrames(2);
        Assert.Equal("Unable to connect", Text("ModelDialog/Content"));
        Assert.Equal("Try again", Text("ModelDialog/Button/Label"));
        Tap("ModelDialog/Button");
        Assert.Equal(1, retries);
        Assert.False(ModelDialog.curModelDlg.activeSelf);
        ModelDialog.Open("", "Kicked out", "OK", () => { });
        Engine.RunFrames(2);
        Assert.Equal("Kicked out", Text("ModelDialog/Content"));
        ModelDialog.Close();
    }

    [Fact] // The buy-resources dialog lists what is missing with its icons and the diamond price; windows layer, tween and hide
    public void BuyResourcesDialogListsTheShortfall()
    {
        LoadConfigs();
        UI();
        int bought = 0;
        BuyResWindow dialog = BuyResWindow.GetDialog();
        var lack = new List<ResourceData> { new ResourceData((int)resource_type.GOLD, 300), new ResourceData((int)resource_type.STONE, 40) };
        dialog.ShowDialog(true, "Not enough", "Buy the rest?", 17, lack, () => bought++);
        Engine.RunFrames(15);
        Transform table = Dlg("BuyResDialog/Content/Table").transform;
        Assert.Equal(2, table.childCount);
        Assert.Equal("icon_gold_small", table.GetChild(0).GetComponentInChildren<UISprite>().spriteName);
        Assert.Equal("40", table.GetChild(1).GetComponentInChildren<UILabel>().text);
        Assert.Equal("icon_diamond_small", Dlg("BuyResDialog/Content/Ok/PriceType").GetComponent<UISprite>().spriteName);
        Assert.Equal("17", Text("BuyResDialog/Content/Ok/Price"));
        Assert.Equal(2, dialog.mask.depth);
        Assert.Equal((int)GUILAYER.GUI_TIPWINDOW, dialog.content.depth);
        Assert.Equal(Vector3.one, dialog.content.transform.localScale); // the opening tween has run
        Tap("BuyResDialog/Content/Ok");
        Assert.Equal(1, bought);
        Assert.Null(GameObject.Find("BuyResDialog(Clone)"));

        BuyResWindow cancelled = BuyResWindow.GetDialog();
        cancelled.ShowDialog(true, "Not enough", "Buy the rest?", 5, lack, () => bought++);
        Engine.RunFrames(15);
        Tap("BuyResDialog/Content/Cancel");
        Assert.Equal(1, bought);
        Assert.Null(GameObject.Find("BuyResDialog(Clone)"));
    }

    // A widget of the game's UI made as its prefab would hold it.
    private static T Widget<T>(GameObject parent, string name, bool clickable = false) where T : UIWidget
    {
        var go = new GameObject(name) { layer = parent.layer };
        go.transform.SetParent(parent.transform, false);
        T widget = go.AddComponent<T>();
        widget.width = 100;
        widget.height = 40;
        if (clickable)
            go.AddComponent<BoxCollider>().size = new Vector3(100, 40, 1);
        return widget;
    }

    [Fact] // A row's hint opens above its icon and stays until a tap elsewhere; a bubble picks its corner by quadrant and fades after 2 s
    public void TooltipPicksItsCornerAndFades()
    {
        GameObject root = UI();
        var rowGo = new GameObject("Row") { layer = root.layer };
        rowGo.transform.SetParent(root.transform, false);
        ItemAtti row = rowGo.AddComponent<ItemAtti>();
        row.Icon = Widget<UISprite>(rowGo, "Icon");
        row.Des = Widget<UILabel>(rowGo, "Des");
        row.Value = Widget<UILabel>(rowGo, "Value");
        row.btnClick = Widget<UISprite>(rowGo, "Button", true).gameObject.AddComponent<UIButton>();
        Widget<UISprite>(root, "Elsewhere", true);
        row.StrDes = "Attack";
        row.ToolTip = "Attack +20%";
        Engine.RunFrames(1);

        Tap("Row/Button");
        EditorTooltip tip = EditorTooltip.GetTooltip();
        Assert.Equal("Attack +20%", tip.tipText.text);
        Assert.True(tip.tipCornerCB.gameObject.activeSelf);
        Assert.False(tip.tipCornerLB.gameObject.activeSelf);
        Assert.True(tip.container.localPosition.y > 0); // the bubble sits above its tail
        Engine.RunFrames(90);
        Assert.True(tip != null); // a row's hint does not fade by itself
        Tap("Elsewhere");
        Assert.True(tip == null);

        EditorTooltip bubble = EditorTooltip.GetTooltip();
        bubble.ShowTooltip("Gold 300", new Vector3(300, 200, 0), true);
        Assert.True(bubble.tipCornerRT.gameObject.activeSelf);
        Assert.True(bubble.container.localPosition.x < 0 && bubble.container.localPosition.y < 0);
        bubble.ShowTooltip("Gold 300", new Vector3(-300, -200, 0), true);
        Assert.True(bubble.tipCornerLB.gameObject.activeSelf);
        Assert.False(bubble.tipCornerRT.gameObject.activeSelf);
        Engine.RunFrames(50);
        Assert.False(EditorTooltip.IsHidded());
        Engine.RunFrames(30);
        Assert.True(EditorTooltip.IsHidded());
        Assert.True(bubble == null);

        // A tap elsewhere while a bubble fades takes it at once; the next bubble still fades by itself
        bubble = EditorTooltip.GetTooltip();
        bubble.ShowTooltip("Gold 300", new Vector3(300, 200, 0), true);
        Assert.True(RunUntil(() => EditorTooltip.IsHidding()));
        Engine.Command("click Elsewhere");
        Engine.RunFrames(2);
        Assert.True(bubble == null);
        bubble = EditorTooltip.GetTooltip();
        bubble.ShowTooltip("Gold 300", new Vector3(300, 200, 0), true);
        Engine.RunFrames(80);
        Assert.True(EditorTooltip.IsHidded());
        Assert.True(bubble == null);
    }

    [Fact] // A button shrinks and tints while pressed; the fades, the dandelions and the kept objects follow their state
    public void ButtonsAndSmallComponentsFollowTheirState()
    {
        LoadConfigs();
        GameObject root = UI();
        UISprite sprite = Widget<UISprite>(root, "Build", true);
        BaseButton button = sprite.gameObject.AddComponent<BaseButton>();
        UISprite locked = Widget<UISprite>(sprite.gameObject, "Lock");
        locked.color = NGUIColor.Disable;
        Engine.RunFrames(1);
        Engine.Command("press Build");
        Engine.RunFrames(10);
        Assert.Equal(Vector3.one * 0.95f, sprite.transform.localScale);
        Assert.Equal(NGUIColor.NormalSelect, sprite.color);
        Assert.Equal(NGUIColor.DisableSelect, locked.color);
        Engine.Command("release Build");
        Engine.RunFrames(10);
        Assert.Equal(Vector3.one, sprite.transform.localScale);
        Assert.Equal(NGUIColor.Normal, sprite.color);
        Assert.Equal(NGUIColor.Disable, locked.color);

        var fader = new GameObject("Curtain");
        var plane = new GameObject("Plane");
        plane.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Custom/AlphaCurtain"));
        fader.SetActive(false);
        CommonAlphaController curtain = fader.AddComponent<CommonAlphaController>();
        curtain.matObj = plane;
        fader.SetActive(true);
        Material mat = plane.GetComponent<Renderer>().material;
        curtain.FadeIn();
        Engine.RunFrames(30);
        Assert.Equal(0f, mat.GetFloat("_Alpha"));
        curtain.FadeOut(); // a finished fade lets the next one run
        Engine.RunFrames(30);
        Assert.Equal(1f, mat.GetFloat("_Alpha"));
        curtain.Blink(); // the editor's menu item
        Engine.RunFrames(12);
        Assert.InRange(mat.GetFloat("_Alpha"), 0.2f, 0.95f);

        var field = new GameObject("Field");
        var seeds = new GameObject("Seeds");
        ParticleSystem particles = seeds.AddComponent<ParticleSystem>();
        field.SetActive(false);
        DandelionEff dandelion = field.AddComponent<DandelionEff>();
        dandelion.bValidTicktime = true;
        dandelion.objSub = seeds;
        field.SetActive(true);
        Engine.RunFrames(2);
        Assert.False(seeds.activeSelf);
        Engine.RunFrames(5 * 30 + 25); // shown after 5 s, swelling by 5 a frame
        Assert.True(seeds.activeSelf);
        Assert.Equal(100f, particles.emissionRate);
        Engine.RunFrames(10 * 30 + 5);
        Assert.True(particles.emissionRate < 100f); // fading out 10 s later

        CostItem cost = Widget<UISprite>(root, "Cost").gameObject.AddComponent<CostItem>();
        cost.costType = cost.GetComponent<UISprite>();
        cost.costAmount = Widget<UILabel>(cost.gameObject, "Amount");
        cost.SetData(resource_type.WOOD, 250);
        Assert.Equal("icon_wood_small", cost.costType.spriteName);
        Assert.Equal("250", cost.costAmount.text);

        new GameObject("Keeper").AddComponent<DontDestory>();
        Application.LoadLevel("Loading");
        Engine.RunFrames(2);
        Assert.NotNull(GameObject.Find("Keeper"));
        Assert.Null(GameObject.Find("Field"));
    }

    // A player past the tutorial starts the game (the host's first scene, with the editor's commands) and reaches the city.
    private void BootWithEditor()
    {
        Host.EditorCommands.Register();
        DevicePlayer();
        ToTheCity();
    }

    [Fact] // The world scene's editor menu writes the planet's tiles and fog map, the start-explore and the mapping tables
    public void WorldEditorMenuWritesItsFiles()
    {
        BootWithEditor();
        WorldSceneHandler.Run();
        Assert.True(RunUntil(() => Loaded(WorldSceneHandler.sceneName) && WorldPlanetUtil.Instance() != null, 30), "the world was not reached");
        Engine.RunFrames(2);

        // The planet is made afresh in the scene, then its tiles and its fog map are saved as JSON with their vectors.
        Engine.Command("menu WorldPlanet(Clone)/Planet CreatePlanetInScene");
        Engine.Command("menu WorldPlanet(Clone)/Planet Save Planet");
        Engine.Command("menu WorldPlanet(Clone)/Planet Save Map");
        Engine.RunFrames(3);
        LitJson.JsonData tile = Json(Path.Combine(data, "Data/planet_tiles_tris.json"))["tiles"][0];
        Vector3 p = UnityEngine.Object.FindObjectOfType<WorldPlanet>().Planet.Hexes[(int)tile["id"]].position;
        float[] saved = new[] { "x", "y", "z" }.Select(c => float.Parse(tile["p"][c].ToJson(), System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        Assert.True(Vector3.Distance(p, new Vector3(saved[0], saved[1], saved[2])) < 1e-4f);
        Vector4 fog = UnityEngine.Object.FindObjectOfType<Planet.PlanetFowSystem>().fogRect;
        Assert.Equal(fog.w, float.Parse(Json(Path.Combine(data, "Data/planet_fog_reveal.json"))["fowRect"]["w"].ToJson(), System.Globalization.CultureInfo.InvariantCulture), 4);

        // The scene holds the handler's list as the tables have it: a save writes them back unchanged, plus what is added.
        Engine.ResourcesRoot = data; // the editor's project
        Directory.CreateDirectory(Path.Combine(data, "Config/ConfigData"));
        string[] tables = { "Config/ConfigData/worldmap_initexplore.json", "Config/ConfigData/world_mapping.json" };
        Engine.Command("menu Touches Save Init Explore");
        Engine.Command("menu Touches Save world_mapping");
        Engine.RunFrames(2); // one command a frame
        Assert.All(tables, t => Assert.Equal(File.ReadAllText(Path.Combine(Root, "Resources", t)), File.ReadAllText(Path.Combine(data, t))));

        UnityEngine.Object.FindObjectOfType<TouchesHandler>().mListExplores.AddRange(new[] { 10296, 10329 }); // as typed in the inspector
        Engine.Command("menu Touches Save Init Explore");
        Engine.Command("menu Touches Save world_mapping");
        Engine.RunFrames(2);
        LitJson.JsonData explore = Json(Path.Combine(data, tables[0]));
        Assert.Equal(new[] { 10329, 10296 }, Enumerable.Range(0, explore.Count).Select(i => (int)explore[i]["id"]));
        LitJson.JsonData mapping = Json(Path.Combine(data, tables[1]));
        Assert.Equal(2, (int)mapping[1]["planeid"]);
        Assert.Equal(10296, (int)mapping[1]["planetid"]);
    }

    [Fact] // The battle editor scene opens with its pieces; the scene view's repaint snaps them to their hexes
    public void BattleEditorPlacesItsPiecesOnHexes()
    {
        BootWithEditor();
        Engine.Command("editor");
        Assert.True(RunUntil(() => Loaded(BattleEditorSceneHandler.sceneName)), "the battle editor was not reached");
        Assert.NotNull(BattleSimulator.Instance().Initialzier());
        Engine.Command("gizmos");
        Engine.RunFrames(2);

        var army = GameObject.Find("ArmyHub").GetComponentInChildren<BattleEditor.Army>();
        Assert.Equal(HexCoordinates.HexToWorld(army.pos.ToVector3i()).XZToWorld(), army.transform.position);
        Assert.Equal(army.pos.ToString(), army.name);
        Assert.Equal(Vector3.zero, army.soldier.transform.localPosition);
        Assert.Equal(HideFlags.NotEditable, army.soldier.hideFlags);

        var ground = GameObject.Find("GroundHub").GetComponentInChildren<BattleEditor.Ground>();
        Vector3 centre = HexCoordinates.HexToWorld(ground.pos.ToVector3i()).XZToWorld();
        Assert.Equal(centre.x, ground.transform.position.x, 4);
        Assert.Equal(0.4f, ground.height, 4); // heights snap to tenths
        Assert.Equal(101, ground.GetTerrainID());
        Assert.Equal(0f, ground.land.transform.localPosition.x);

        var rock = GameObject.Find("TerrainHub").GetComponentInChildren<BattleEditor.Terrain>();
        Assert.Equal(2, rock.rotate); // 125 degrees is two 60-degree steps
        Assert.Equal(203, rock.GetTerrainID());

        var castle = GameObject.Find("BuildingHub").GetComponentInChildren<BattleEditor.Building>();
        Assert.Equal(castle.pos.ToString(), castle.name);
        Assert.Equal(Vector3.zero, castle.house.transform.localPosition);
    }

    [Fact] // The simulator's setup is saved to and read back from <data>/data (and remembered); with no army placed no battle starts
    public void SimulatorSetupRoundTripsAndNeedsAnArmy()
    {
        BootWithEditor();
        Engine.Command("editor");
        Assert.True(RunUntil(() => Loaded(BattleEditorSceneHandler.sceneName)), "the battle editor was not reached");
        SimulatorInitializer setup = BattleSimulator.Instance().Initialzier();
        BattleSimulator.simulatorType = SimulatorType.Simulator_PVE;
        setup.battleSimData.Castle_hp = 500;
        setup.battleSimData.Construction_damage = 0.25f;
        setup.battleSimData.ai_Attack = 3;
        setup.battleSimData.lstAtkTactics = new[] { new SimulatorTacticsData(-1, 1, 0), new SimulatorTacticsData(1, 2, 0) };
        setup.battleSimData.vector3iRetreatTargetPos = new Vector3i(1, -1, 0);
        setup.battleSimData.levelName = "Level/Sim";
        Directory.CreateDirectory(Path.Combine(data, "data"));
        setup.SaveData(Path.Combine(data, "data/temp_sim.json"));

        setup.ReadData(null); // the inspector's Read: <data>/data/temp_sim.json
        Assert.Equal(500, setup.battleSimData.Castle_hp);
        Assert.Equal(25, setup.GeneralAttackerAdditional().Construction_damage);
        Assert.Equal(new Vector3i(1, -1, 0), setup.battleSimData.vector3iRetreatTargetPos);
        Assert.Equal("Level/Sim", setup.battleSimData.levelName);
        List<tactics_data> tactics = setup.GetTacticsData(setup.battleSimData.lstAtkTactics);
        Assert.Equal(1, tactics[0].Tactics_type); // the unset slot is left out
        Assert.Single(tactics);
        var again = new GameObject("Again").AddComponent<SimulatorInitializer>(); // the last file read is remembered
        Assert.Equal(3, again.battleSimData.ai_Attack);

        Engine.Command("simulate 1");
        Engine.RunFrames(5);
        Assert.False(BattleSimulator.bSimulatoring);
        Assert.Equal(BattleEditorSceneHandler.sceneName, SceneManager.Instance.curScene.SceneName);
    }

    [Fact] // The simulator fights the saved setup on the template map to its result; the result's replay leads back to the editor
    public void SimulatorFightsToItsResultAndBackToTheEditor()
    {
        BootWithEditor();
        Engine.Command("editor");
        Assert.True(RunUntil(() => Loaded(BattleEditorSceneHandler.sceneName)), "the battle editor was not reached");
        SimulatorInitializer setup = BattleSimulator.Instance().Initialzier(); // the inspector: one cavalry on a birth place, saved
        BattleSimulator.simulatorType = SimulatorType.Simulator_PVE;
        setup.battleSimData.lstArmys = new[] { new SimulatorArmyData(CArmyType.Qibing, 1, 1) };
        setup.battleSimData.dictBirthPlaceOfArmys[0] = new Vector2i(0, -3);
        Directory.CreateDirectory(Path.Combine(data, "data"));
        setup.SaveData(Path.Combine(data, "data/temp_sim.json"));
        Engine.Command("simulate 1");
        Assert.True(RunUntil(() => Loaded(BattleSceneHandler.sceneName), 30), "the simulated battle did not start");
        Assert.Equal(PlaneHexMap.WorldBattle.WorldType.Simulator, PlaneHexMap.WorldBattle.GetInstance().battleType);
        Assert.True(RunUntil(() => BattleController.Instance().isActive && BattleController.Instance().RoundIndex > 0), "the first round did not begin");
        Engine.Command("click TopRightMenu/Auto");
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<ReportBattleResult>() != null, 120), "the battle did not end");
        Assert.Equal(0, HubDataUtil.Get_DictArmyUnits(true).Count * HubDataUtil.Get_DictArmyUnits(false).Count); // one side is gone
        Assert.Equal(SimulatorType.Simulator_Unknown, BattleSimulator.simulatorType);
        Assert.True(RunUntil(() => // the first full anger's cutscene, when it came, is tapped through
        {
            if (Guide.GuideManager.HookName == "CutsceneMask" && Engine.PendingCommands == 0) Engine.Command("click CutsceneMask");
            return Guide.GuideManager.HookName.Length == 0;
        }), "the cutscene did not end");
        Engine.Command("click ReportBattleResult(Clone)/Replay");
        Assert.True(RunUntil(() => Loaded(BattleEditorSceneHandler.sceneName)), "the editor was not back");
    }

    private static LitJson.JsonData Json(string file)
    {
        return LitJson.JsonMapper.ToObject(File.ReadAllText(file));
    }
}
