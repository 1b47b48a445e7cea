using System.Collections.Generic;
using System.IO;
using System.Linq;
using BehaviorDesigner.Runtime.Tasks;
using LitJson;
using Xunit;

// AI jobs: the enemy's side played by AIController. A battle the game was closed in leaves its dump behind;
// at the next start the game plays it on in the background, both sides by their behaviour trees.
[Collection("Engine")]
public class AITests : GameHarness
{
    record Turn(int Round, bool Enemy, AI_Strategy Stance, Dictionary<int, int> Ai, Dictionary<int, int> Mine, Dictionary<int, int> ToCity, bool Cleared);

    static force Force(int army, int x, int y) => new force { Army_object_id = 100000000 + army, Grid_x = x, Grid_y = y, Force_class = force_class.OWN_FORCE };

    static Dictionary<int, int> Cells(bool ai) => HubDataUtil.Get_DictArmyUnits(ai).Where(u => !u.Value.IsDestroied())
        .ToDictionary(u => u.Key, u => u.Value.GetAttribute<ComAttribute>().curPosIdx);

    // Leaves the dump of a battle against an island (PVE level or, with pvp data, a player's) after the round-ready
    // command, plays it on and records each unit's action end (event 0 on AIController.eventSys).
    List<Turn> Resume(Planet.BattleType type, long level, pvp_battle_data pvp, params force[] mine)
    {
        var af = new attacker_forces { Own_forces = mine.ToList(), Mercenaries = new(), Support = new() };
        var island = new Planet.WorldIslandData { type = type, data = new island_data { Island_id = 614, Enemy_type = pvp == null ? enemy_type.Boss : enemy_type.Pvp, Level_player_id = level, Level = 1, Name = "" } };
        var lines = new List<string> { IDumper.flagStart, "{\"pid\":" + DataManager.Instance().Player.Player_id + "}", "{\"id\":1}", "{\"seed\":7}",
            new JsonData { ["af"] = TransSerializeUtil.SerializeToAttackerForce(af) }.ToJson(), "{\"bty\":" + (pvp == null ? 0 : 1) + "}",
            TransSerializeUtil.SerializeToWorldIsland(island).ToJson() };
        if (pvp != null) lines.Add(TransSerializeUtil.SerializeToPVP(pvp).ToJson());
        lines.AddRange(new[] { "{\"m\":\"\"}", "{\"a\":{\"d\":0},\"d\":{\"c\":0,\"t\":0}}", "{\"e\":8,\"nv\":0.1,\"hp\":0.01}" });
        File.WriteAllLines(IBtInitializer.GetDumpPath(false), lines);

        var turns = new List<Turn>();
        AIController.Instance().eventSys.RegisterEvent(0, GetHashCode(), a => turns.Add(new Turn(BattleController.Instance().RoundIndex,
            BattleController.Instance().isEnemyOperation, AIController.Instance().curStrategy, Cells(true), Cells(false), Cells(true).ToDictionary(c => c.Key, c => AICaculator.GetDistanceToCity(c.Value)),
            AIGlobalCache.GetGlobalMoveTargetIdxVal() == -1 && AIGlobalCache.GetGlobalAttackTargetVal() == 0)));
        bool done = false;
        AbBattleController.Instance().DoBackgroundBattle(() => done = true);
        Assert.True(RunUntil(() => done, 30), "the background battle did not end");
        AIController.Instance().eventSys.RemoveAllEventsOnListener(GetHashCode());
        return turns;
    }

    List<Turn> ResumeLevel(string aiType)
    {
        GameConfig.GeneralConfig[ConfigTableName.World_Level_Template]["1101"][World_Map_Level.ai_type] = aiType;
        try { return Resume(Planet.BattleType.PVE, 1101, null, Force(101, 0, 0), Force(201, 0, -3)); }
        finally { GameConfig.GeneralConfig[ConfigTableName.World_Level_Template]["1101"][World_Map_Level.ai_type] = "0"; }
    }

    [Fact] // In each enemy half its units move up to the player's and attack them, each action ends by event 0
    public void EnemyPlaysItsTurnAgainstThePlayersUnits()
    {
        DevicePlayer();
        ToTheCity();
        List<Turn> turns = ResumeLevel("0");

        // The player's side plays first (its units' cells are the AI's starting cells), then the enemy's.
        Assert.False(turns[0].Enemy);
        Turn first = turns.First(t => t.Enemy);
        Assert.Equal(1, first.Round);
        Assert.Contains(first.Ai, c => c.Value != turns[0].Ai[c.Key]);
        Assert.All(turns, t => Assert.True(t.Cleared, "the targets were not cleared at the action's end"));
        var enemy = BattleReport.Instance().RoundsList().SelectMany(r => r.lstDefencerCommands).ToList();
        Assert.Contains(enemy, c => c.type == CommandType.Move_Command);
        Assert.Contains(enemy, c => c is AttackCommand a && turns[0].Mine.ContainsKey(a.defencerID));
        // Each half ends and hands over: the player's side plays again in the next round.
        Assert.Contains(turns, t => t.Round == 2 && !t.Enemy);
        Assert.NotEqual(ResultCode.Unknown, BattleReport.Instance().Result().resultCode);
    }

    [Fact] // The level's ai_type fixes the enemy's stance (2 Retreat, 4 Defense) or draws it by weight (0); the player's side always attacks
    public void EnemyStanceFollowsTheLevelsAiType()
    {
        DevicePlayer();
        ToTheCity();
        foreach (var (aiType, stance) in new[] { ("2", AI_Strategy.Retreat), ("4", AI_Strategy.Defense) })
        {
            List<Turn> fixedTurns = ResumeLevel(aiType);
            Assert.All(fixedTurns.Where(t => t.Enemy), t => Assert.Equal(stance, t.Stance));
            Assert.All(fixedTurns.Where(t => !t.Enemy), t => Assert.Equal(AI_Strategy.Attack, t.Stance));
        }
        var drawn = ResumeLevel("0").Where(t => t.Enemy).Select(t => t.Stance).Distinct().ToList();
        Assert.Contains(AI_Strategy.Attack, drawn);
        Assert.Contains(AI_Strategy.Retreat, drawn);
    }

    [Fact] // On a player's island, a retreating enemy unit far from its castle falls back toward it
    public void RetreatingEnemyFallsBackTowardItsCastle()
    {
        DevicePlayer();
        ToTheCity();
        var pvp = new pvp_battle_data
        {
            Defender_editor_objects = new player_editor_objects { Player_id = 5, Objects = new() { new editor_object { Object_id = 200000101, Instance_id = 1 } } },
            Defender_forces = new defender_forces { Own_forces = new() { Force(101, 4, -4), Force(201, 5, -4) }, Garrison_forces = new() },
            Attacker_tactics = new(), Defender_tactics = new(), Attacker_addition = new attacker_addition(), Defender_addition = new defender_addition(), Constructing_buildings = new(),
        };
        List<Turn> turns = Resume(Planet.BattleType.PVP, 5, pvp, Force(303, -3, 0), Force(303, -3, 1), Force(203, -4, 1));

        Turn retreat = turns.First(t => t.Enemy);
        Assert.Equal(AI_Strategy.Retreat, retreat.Stance);
        Turn before = turns.Last(t => !t.Enemy && t.Round == retreat.Round);
        Turn after = turns.Last(t => t.Enemy && t.Round == retreat.Round);
        // Units beyond the map's retreat reach (half its width, 10 here: 2 cells) move; the nearer ones fight on.
        var far = before.ToCity.Keys.Where(u => before.ToCity[u] > 2).ToList();
        Assert.NotEmpty(far);
        Assert.All(far, u => Assert.True(after.ToCity[u] < before.ToCity[u], "unit " + u + " did not fall back"));
    }

    [Fact] // A dumped battle on a player's island whose PvP block has null tactics entries reads them as no tactics
    public void DumpedPvpBlockWithNullTacticsIsRead()
    {
        JsonData pvp = TransSerializeUtil.SerializeToPVP(new pvp_battle_data { Defender_editor_objects = new player_editor_objects { Player_id = 5 },
            Defender_forces = new defender_forces { Own_forces = new(), Garrison_forces = new() }, Attacker_addition = new attacker_addition(),
            Defender_addition = new defender_addition(), Constructing_buildings = new() });
        pvp["at"] = null;
        pvp["dt"] = null;
        var island = new Planet.WorldIslandData { type = Planet.BattleType.PVP, data = new island_data { Island_id = 614, Enemy_type = enemy_type.Pvp, Level_player_id = 5, Level = 1, Name = "" } };
        var af = new attacker_forces { Own_forces = new(), Mercenaries = new(), Support = new() };
        string path = Path.Combine(data, "null_tactics_dump.log");
        File.WriteAllLines(path, new[] { IDumper.flagStart, "{\"pid\":1}", "{\"id\":1}", "{\"seed\":7}", new JsonData { ["af"] = TransSerializeUtil.SerializeToAttackerForce(af) }.ToJson(),
            "{\"bty\":1}", TransSerializeUtil.SerializeToWorldIsland(island).ToJson(), pvp.ToJson(), "{\"m\":\"\"}", "{\"a\":{\"d\":0},\"d\":{\"c\":0,\"t\":0}}" });
        var dump = new DumpDataImporter(path);
        dump.DoImport();
        Assert.Empty(dump.GetPVPData().Attacker_tactics);
        Assert.Empty(dump.GetPVPData().Defender_tactics);
    }

    [Fact] // The attack-worth mark fails while no target is marked (0) and succeeds once one is
    public void AttackWorthMarkNeedsAMarkedTarget()
    {
        var mark = new MarkTargetByAttackWorth();
        AIGlobalCache.SetGlobalAttackTargetVal(0);
        Assert.Equal(TaskStatus.Failure, mark.OnUpdate());
        AIGlobalCache.SetGlobalAttackTargetVal(7);
        Assert.Equal(TaskStatus.Success, mark.OnUpdate());
    }
}
