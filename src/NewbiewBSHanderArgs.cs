/// <summary>
/// Builds the scene arguments for a PVE creep battle on one island at one level. The rewards come
/// from config tables, and the forces come from NewbiewLevelUtil for that level id.
/// </summary>
public class NewbiewBSHanderArgs
{
    private int _islandID;
    private int _levelID;

    public NewbiewBSHanderArgs(int islandID, int levelID)
    {
        _islandID = islandID;
        _levelID = levelID;
    }

    public BSHandlerArgs GetArgs()
    {
        var pbData = new pve_battle_data();
        // The auto-fight level is fixed at 1 for these battles.
        pbData.Auto_fight_level = 1;

        Planet.WorldIslandData islandData = new Planet.WorldIslandData();
        islandData.type = Planet.BattleType.PVE;
        islandData.data = new island_data();

        islandData.data.Enemy_type = enemy_type.Creeps;
        islandData.data.Island_id = _islandID;
        islandData.data.Level_player_id = _levelID;
        int playerLevel = DataManager.Instance().Player.Level;
        // Gold is the level's gold award plus the attack cost for the player's current level. For
        // example, an award of 100 and a cost of 20 give 120. Both table cells must parse as ints.
        islandData.data.Gold = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Level][_levelID.ToString()][Level.gold_award]) + int.Parse(GameConfig.GeneralConfig[ConfigTableName.Level_Exp][playerLevel.ToString()][Level_Exp.attack_cost]);
        islandData.data.Wood = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Level][_levelID.ToString()][Level.wood_award]);
        islandData.data.Stone = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Level][_levelID.ToString()][Level.stone_award]);

        // The battle id is 0 and the init type is Normal.
        BSHandlerArgs args = new BSHandlerArgs(new PlaneHexMap.BattleData(0, islandData, NewbiewLevelUtil.GetForces(islandData.data.Level_player_id), pbData), InitType.Normal);
        return args;
    }
}
