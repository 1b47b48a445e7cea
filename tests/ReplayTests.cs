using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Server;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// RPL jobs: battle dumps, background battles, reports and their replay as a player past the tutorial meets them, against
// the stand-in server in this process.
[Collection("Engine")]
public class ReplayTests : GameHarness
{
    private static string DumpPath => IBtInitializer.GetDumpPath(false);

    // The tutorial's trigger steps (a world tour on entry) are not what these jobs play.
    public ReplayTests() => Guide.GuideManager.Close();

    private static void Do(string command)
    {
        Engine.Command(command);
        Engine.RunFrames(3);
    }

    // The game dies without quitting; the device starts it again on the same folder.
    private void Restart()
    {
        base.Dispose();
        Engine.FrameStep = 1f / 30f;
        Engine.Platform = RuntimePlatform.WindowsPlayer;
        Host.Program.Configure(Root, data);
        Afresh();
        Guide.GuideManager.Close();
        ToTheCity();
    }

    private static void ToTheWorld()
    {
        WorldSceneHandler.Run(false);
        Assert.True(RunUntil(() => Loaded(WorldSceneHandler.sceneName) && WorldPlanetUtil.Instance() != null, 30));
        Engine.RunFrames(2);
    }

    // The military log's entry of the castle attack.
    private static void OpenTheLogEntry()
    {
        Do("click MiEntry/Button");
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<LogInfoItemDialog>() != null));
        Do("click " + PathOf(UnityEngine.Object.FindObjectOfType<LogInfoItemDialog>().gameObject));
    }

    // The military log's entry of the castle attack, and its View.
    private static void ViewTheReport()
    {
        OpenTheLogEntry();
        Do("click Military/Info/View");
        Assert.True(RunUntil(() => Loaded(BattleSceneHandler.sceneName) && IBtInitializer.IsReport()));
    }

    private static string Label(string path) => GameObject.Find(path).GetComponent<UILabel>().text;

    // Island 10341's battle with one troop landed, up to its first round-ready command in the dump.
    private PlaneHexMap.BattleData BattleAtIsland614()
    {
        DevicePlayer();
        ToTheCity();
        ToTheWorld();
        Do("click " + PathOf(WorldPlanetUtil.Instance().GetIsland(10341).GetComponentInChildren<UIButton>().gameObject));
        Do("click " + WorldPlanetUtil.OperDlg.name + "/Attack");
        Assert.True(RunUntil(() => Loaded(BattleSceneHandler.sceneName)));
        Do("click ArmyTemplate(Clone)#2");
        Vector3 spawn = PlaneHexMap.WorldBattle.GetInstance().spawns.Keys
            .Select(k => Camera.main.WorldToScreenPoint(HoneyComb.HexCoordinates.HexToWorld3D(k))).First(p => p.z > 0);
        Do("touch " + (int)spawn.x + " " + (int)spawn.y);
        Do("click InvesBotRightMenu/BtnAttack");
        PlaneHexMap.BattleData battle = PlaneHexMap.WorldBattle.GetInstance().battleData;
        // The first round begins after the camera's intro: its round-ready command follows the header.
        Assert.True(RunUntil(() => battle.battleID != 0 && Loaded(BattleSceneHandler.sceneName) && File.ReadAllLines(DumpPath).Length > 9));
        return battle;
    }

    [Fact] // A battle is dumped line by line; the game dies in it, and the next start finds the dump
    // (this player's, commands before any "end") and settles the battle in the background
    public void CrashedBattleIsSettledAtTheNextStart()
    {
        PlaneHexMap.BattleData battle = BattleAtIsland614();
        string[] dump = File.ReadAllLines(DumpPath);
        Assert.Equal(new[] { "begin", "{\"pid\":10001}", "{\"id\":" + battle.battleID + "}" }, dump.Take(3));
        Assert.Contains("\"bty\":0", dump[5]);
        Assert.Contains("\"i\":10341", dump[6]);
        Assert.DoesNotContain("end", dump);
        Assert.True(AbnormalDataParser.Parse());

        Restart();
        Assert.Contains(game.Battles().Results, r => r.Battle_id == battle.battleID);
        Assert.Empty(File.ReadAllText(DumpPath));
    }

    [Fact] // (route: a crashed battle's dump): the battle logged a burn on a defender and a defender's
    // ballista v1 shot at the player's troop as the game logs a built command; the next start settles the dump: its
    // builders burn the buff's effect value and the rage off the defender and hurt the troop along the shot's direction
    public void DumpedBlazeAndBallistaAreBuiltAtTheNextStart()
    {
        PlaneHexMap.BattleData battle = BattleAtIsland614();
        ComAttribute mine = HubDataCenter.Instance().AtkCamp.Get_DictArmyUnits().Values.Single().GetAttribute<ComAttribute>();
        var foes = HubDataCenter.Instance().DefCamp.Get_DictArmyUnits().Values.Select(u => u.GetAttribute<ComAttribute>()).ToList();
        Vector3 aim = HoneyComb.HexCoordinates.HexToWorld3D(WorldUtil.GetHexNode(mine.curPosIdx).position)
            - HoneyComb.HexCoordinates.HexToWorld3D(WorldUtil.GetHexNode(foes[1].curPosIdx).position);
        DumperManager.Instance().Dumper.Log(new BlazeCommand(foes[0].clientID, 30, 0, -0.5f));
        DumperManager.Instance().Dumper.Log(new BallisaAttackCommand(foes[1].clientID, new List<AtomAttack> {
            new AtomAttack(mine.clientID, mine.clientID, mine.curPosIdx, 1, editor_object_type.ARMY) }, new List<Vector3> { aim }, 0, 0, 0));

        Restart();
        Assert.Contains(game.Battles().Results, r => r.Battle_id == battle.battleID);
        List<ICommand> built = BattleReport.Instance().GetRoundData(0).lstDefencerCommands;
        BlazeCommand blaze = built.OfType<BlazeCommand>().Single();
        Assert.Equal(new object[] { foes[0].clientID, -1, -0.5f }, new object[] { blaze.actorID, blaze.hurtVal, blaze.angerVal });
        AtomAttack hit = built.OfType<BallisaAttackCommand>().Single().lstAtomTarget.Single();
        Assert.True(hit.clientID == mine.clientID && hit.hurtVal < 0);
    }

    [Fact] // Raiders attacked the city while the player was away: the start settles it in the
    // background and uploads its report (BZip2, "##1"); the military log's entry fetches it (get_battle_report) and replays
    // it round by round to its result: the players, the speed button, replay, exit; a second view comes from the cache
    public void CastleAttackIsReplayedFromTheMilitaryLog()
    {
        PlayerState me = DevicePlayer();
        me.CreatedAt -= TimeSpan.FromHours(GameServer.MockAttackHours + 1);
        ToTheCity();
        long id = GameServer.MockBattleId(me);
        Assert.StartsWith("##1", Encoding.Default.GetString(game.Battles().Reports[id]));

        ToTheWorld();
        ViewTheReport();
        Assert.Equal("Raider1", Label("ReportTLeftMenu/Name"));
        Assert.Equal("Lord10001", Label("ReportRightMenu/Name"));
        Do("click AssertSpeedMenu/Speed");
        Assert.Equal("x 2", Label("AssertSpeedMenu/Speed/Label"));
        Assert.True(RunUntil(() => GameObject.Find("ReportBattleResult(Clone)") != null, 30), "the replay did not end");
        Assert.True(BattleController.Instance().RoundIndex > 1);

        Do("click ReportBattleResult(Clone)/Replay");
        Assert.True(RunUntil(() => Loaded(BattleSceneHandler.sceneName) && BattleController.Instance().RoundIndex == 0));
        Do("click ReportExitMenu/Exit");
        Assert.True(RunUntil(() => Loaded(WorldSceneHandler.sceneName) && WorldPlanetUtil.Instance() != null));

        game.Battles().Reports.Remove(id);
        ViewTheReport();
    }

    [Fact] // (route: a replayed report): the castle attack's report, saved again as the game saves one with a burn
    // built in right after a raider's last action, is viewed from the military log: the burn plays
    // on the raider, who dies and leaves the field; the raids go on to the result
    public void ReplayedReportBurnsItsUnit()
    {
        PlayerState me = DevicePlayer();
        me.CreatedAt -= TimeSpan.FromHours(GameServer.MockAttackHours + 1);
        ToTheCity();
        long id = GameServer.MockBattleId(me);
        byte[] uploaded = game.Battles().Reports[id];
        ReportParserUtil.SetData(new BZip2().DeCompress(Encoding.Default.GetString(uploaded).Substring(3)));
        new ReportDataImporter().DoImport();
        // The raider whose part in the battle ends first by an action of its own (alive then); the burn follows that action
        // and waits for it, as a burn built then would.
        var played = BattleReport.Instance().RoundsList().SelectMany(r => new[] { r.lstAttackerCommands, r.lstAssisterCommands, r.lstDefencerCommands })
            .SelectMany(side => side.Select(c => (side, c))).ToList();
        Func<ICommand, List<int>> units = c => c.GetRelations().Append(((ZentafenCommand)c).actorID).ToList();
        int last = BattleReport.Instance().RoundsList()[0].lstAttackerCommands.OfType<ZentafenCommand>().Select(c => c.actorID).Where(u => u != 0)
            .Select(u => (u, i: played.FindLastIndex(p => units(p.c).Contains(u)))).Where(x => ((ZentafenCommand)played[x.i].c).actorID == x.u).Min(x => x.i);
        var (side, done) = played[last];
        int raiderId = ((ZentafenCommand)done).actorID;
        var burn = new BlazeCommand(raiderId, 30, -100000, -0.5f); // a burn beyond its life
        burn.lstIdDepends.Add(done.Id);
        side.Insert(side.IndexOf(done) + 1, burn);
        ReportParserUtil.SaveToServer(id, BattleReport.Instance().ToJson());
        Assert.True(RunUntil(() => game.Battles().Reports[id] != uploaded));
        // An earlier view in this process (another test) may have cached the report as it was.
        File.Delete((string)typeof(ReportParserUtil).GetField("_cachepath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));

        ToTheWorld();
        ViewTheReport();
        GameObject raider = HubDataUtil.Get_ArmyUnit(raiderId).behavior.gameObject;
        Assert.True(RunUntil(() => GameObject.Find("ReportBattleResult(Clone)") != null, 60), "the replay did not end");
        Assert.True(BattleReport.Instance().RoundsList().SelectMany(r => r.lstAttackerCommands.Concat(r.lstDefencerCommands)).OfType<BlazeCommand>().Single().isExecuted, "the burn did not play");
        Assert.Null(HubDataUtil.Get_ArmyUnit(raiderId));
        Assert.True(RunUntil(() => !raider.activeInHierarchy), "the burnt raider is still on the field");
    }

    [Fact] // The castle attack's report is shared to the chat from the military log; the chat's View replays it
    public void ReportIsSharedToChatAndViewedThere()
    {
        PlayerState me = DevicePlayer();
        me.CreatedAt -= TimeSpan.FromHours(GameServer.MockAttackHours + 1);
        ToTheCity();
        ToTheWorld();
        OpenTheLogEntry();
        Do("click Military/Info/Share");
        Assert.True(RunUntil(() => GameObject.Find("ReportSharePanel(Clone)/Content/Share") != null));
        Do("input ReportSharePanel(Clone)/Content/Input \"we held\"");
        Do("click ReportSharePanel(Clone)/Content/Share");
        Assert.True(RunUntil(() => BBChat.msgChatQueue.Any(m => m.reportId == GameServer.MockBattleId(me))));

        Do("click WorldUI/ToMajorCity");
        Assert.True(RunUntil(() => Loaded(MajorCitySceneHandler.sceneName)));
        Do("click CitySocial/Chat");
        Do("click List/" + UnityEngine.Object.FindObjectsOfType<UIChatItem>().Single(i => i.chat.reportId > 0).name);
        Do("click UIChatPanel(Clone)/View");
        Assert.True(RunUntil(() => Loaded(BattleSceneHandler.sceneName) && IBtInitializer.IsReport()));
    }

    [Fact] // A report the server does not hold, or one written by a newer version, is not replayed; a tip says why
    public void MissingOrNewerReportIsNotReplayed()
    {
        PlayerState me = DevicePlayer();
        game.RecordDefence(me.Id, 5, "Raider5", 1, 5, true, new cost());
        ToTheCity();
        ToTheWorld();
        OpenTheLogEntry();
        Do("click Military/Info/View");
        Assert.True(RunUntil(() => Tips().Contains(I2.Loc.ScriptLocalization.Get("Battle/FailedToReceiveReport"))));

        LitJson.JsonData newer = LitJson.JsonMapper.ToObject(new GameConfigs.OtherConfigurationReader().GetConfigText(ConfigTableName.Start_GreatWar));
        newer["v"]["v"] = "99.00.00";
        game.Battles().Reports[5] = Encoding.Default.GetBytes("##1" + new BZip2().Compress(newer.ToJson()));
        Do("click Military/Info/View");
        Assert.True(RunUntil(() => Tips().Contains(I2.Loc.ScriptLocalization.Get("ReportVersionError1"))));
        Engine.RunFrames(30);
        Assert.True(Loaded(WorldSceneHandler.sceneName));
    }

    [Fact] // AttackCommand.cs: a replayed attack keeps the cooldowns its report recorded (written and read as "lr")
    public void ReplayedAttackKeepsItsCooldowns()
    {
        DevicePlayer();
        ToTheCity();
        LitJson.JsonData story = LitJson.JsonMapper.ToObject(new GameConfigs.OtherConfigurationReader().GetConfigText(ConfigTableName.Start_GreatWar));
        foreach (LitJson.JsonData round in story["lr"])
            foreach (string side in new[] { "mr", "ar", "er" })
                foreach (LitJson.JsonData command in round[side] ?? LitJson.JsonMapper.ToObject("[]"))
                    if ((int)command["e"] == (int)CommandType.NormalAttack_Command)
                        command["lr"] = LitJson.JsonMapper.ToObject("[2,0,0,0]");
        ReportParserUtil.SetData(story.ToJson());
        new ReportDataImporter().DoImport();
        var attacks = BattleReport.Instance().RoundsList().SelectMany(r => r.lstAttackerCommands.Concat(r.lstDefencerCommands)).OfType<AttackCommand>().ToList();
        Assert.NotEmpty(attacks);
        Assert.All(attacks, a => Assert.Equal(2, a.lstLimitRoundsCD[0]));
    }
}
