/*
 * Builds a mock abnormal battle from a mock_battle_data object passed in through SetTemData1
 * instead of an importer. DataInit seeds randomness from the tick count, fakes a PVP island owned
 * by the current player and places the mock attacker forces on birth places read from the PVP
 * terrain template. It pushes tactics and additions into BattlePrevData, then starts the report
 * with the mock attacker and the local player as defender. SetTemData1 must run before DataInit,
 * which reads _mockData throughout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Elements.Battle;


public class AbMockInitializer : IBtInitializer
{
    protected mock_battle_data _mockData;

    public AbMockInitializer()
    {

    }

    public override void SetTemData1(object temData)
    {
        // The as-cast leaves _mockData null when temData is some other type.
        _mockData = temData as mock_battle_data;
    }
    public override void DataInit()
    {
        base.DataInit();

        DumperManager.Instance().SetDumper(new EmptyDumper());
        DumperManager.Instance().Dumper.Start();
        BattleController.Instance().SetSchedulerCoroutine(new AbScheduleCoroutine());
        BattleController.Instance().SetExecutorScheduler(new AbnormalExecuteScheduler());
        
        // A tick-count seed makes each mock run differ; the same seed is handed to the report
        // below.
        int randomSeed = Environment.TickCount;
        IRandomUtil.Init(randomSeed);


        Player p = DataManager.Instance().Player;
        Planet.WorldIslandData island = new Planet.WorldIslandData();
        island.type = Planet.BattleType.PVP;    //假
        island.data = new island_data();
        island.data.Island_id = 0;
        island.data.Enemy_type = enemy_type.Pvp;
        island.data.Level_player_id = p.Player_id;

        attacker_forces af = UpdateForcesBirthPlace();

        PlaneHexMap.BattleData data = new PlaneHexMap.BattleData(_mockData.Battle_id, island, af, _mockData.Battle_data);
        BattlePrevData.SetTacticsData(_mockData.Battle_data.Attacker_tactics, _mockData.Battle_data.Defender_tactics);
        BattlePrevData.SetAttacker_Addition(_mockData.Battle_data.Attacker_addition.Construction_damage);
        BattlePrevData.SetDefencer_Addition(_mockData.Battle_data.Defender_addition.Castle_hp, _mockData.Battle_data.Defender_addition.Tower_hp);

        JoinParter att = new JoinParter(_mockData.Attacker_info.Level, _mockData.Attacker_info.Pk, _mockData.Attacker_info.Name);
        JoinParter def = new JoinParter(p.Level, p.Pk, p.Name);


        PlaneHexMap.WorldBattle.GetInstance().PrepareBattleData(data);
        BattleReport.Instance().InitStart(randomSeed, att, def);
    }

    public override void LoadInit(bool autoPlay)
    {
    }


    private attacker_forces UpdateForcesBirthPlace()
    {
        int temIndex = 0;
        Construction.TemplateTerrain tter = LitJson.JsonMapper.ToObject<Construction.TemplateTerrain>(new GameConfigs.PVPTemplateReader().GetConfigText(string.Empty));
        attacker_forces af = _mockData.Forces;
        // One shared index runs through all three lists in this order, so own forces take the
        // first birth places, then support, then mercenaries. Example: 3 own forces and 5 places
        // leave indexes 3 and 4 for support, and nothing for mercenaries.
        SetForcesBirthday(af.Own_forces, tter.birth_place, ref temIndex);
        SetForcesBirthday(af.Support, tter.birth_place, ref temIndex);
        SetForcesBirthday(af.Mercenaries, tter.birth_place, ref temIndex);

        return af;
    }

    private void SetForcesBirthday(List<force> lst, List<HoneyComb.Vector2i> birthPlaces, ref int temIndex)
    {
        // Returns unchanged for a null list, no places, or places already used up; forces beyond
        // the last place keep their existing grid coordinates.
        if (lst == null || birthPlaces.Count == 0 || birthPlaces.Count <= temIndex)
            return;

        for (int i = 0; i < lst.Count; i++)
        {
            if (temIndex >= birthPlaces.Count)
                break;
            HoneyComb.Vector2i p = birthPlaces[temIndex];
            lst[i].Grid_x = p.x;
            lst[i].Grid_y = p.y;
            temIndex += 1;
        }
    }
}
