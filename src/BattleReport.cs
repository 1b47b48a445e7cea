using System.Collections.Generic;
using LitJson;
using PlaneHexMap;

/// <summary>
/// Record of the running battle: its data, seed and mode, the two participants, every command by
/// round and side, and the forces that started and fell. A finished battle is saved from it
/// (ToJson) and a saved report is loaded back into it (DataTransUtil.ReportToObject).
/// </summary>
public class BattleReport
{
    static BattleReport _instance;

    BattleData _data;
    BattleResult _result = new BattleResult();
    int _randomSeed;
    int _battleMode;
    JoinParter _attacker;
    JoinParter _defencer;
    List<BattleRound> _lstRounds = new List<BattleRound>();

    public static BattleReport Instance()
    {
        if (_instance == null)
        {
            _instance = new BattleReport();
        }
        return _instance;
    }

    /// <summary>
    /// Starts a new record for the battle WorldBattle holds. Without participants the player
    /// attacks and the island's owner defends.
    /// </summary>
    public void InitStart(int seed, JoinParter attacker = null, JoinParter defencer = null)
    {
        _data = WorldBattle.GetInstance().battleData;
        _result = new BattleResult();
        _lstRounds.Clear();
        _randomSeed = seed;
        _battleMode = (int)_data.island.type;

        Player player = DataManager.Instance().Player;
        if (attacker == null && player != null)
        {
            attacker = new JoinParter(player.Level, player.Pk, player.Name);
        }
        if (defencer == null && _data.island.data != null)
        {
            island_data island = _data.island.data;
            defencer = new JoinParter(island.Level, island.Pk, island.Name);
        }
        _attacker = attacker;
        _defencer = defencer;
    }

    /// <summary>
    /// Empties the record before a saved report is read into it.
    /// </summary>
    public void Clear()
    {
        _data = null;
        _result = new BattleResult();
        _attacker = null;
        _defencer = null;
        _lstRounds.Clear();
    }

    public BattleData Data()
    {
        return _data;
    }

    public void SetData(BattleData data)
    {
        _data = data;
    }

    public BattleResult Result()
    {
        return _result;
    }

    public int RandomSeed()
    {
        return _randomSeed;
    }

    public void SetRandomSeed(int seed)
    {
        _randomSeed = seed;
    }

    public int BattleMode()
    {
        return _battleMode;
    }

    public void SetBattleMode(int mode)
    {
        _battleMode = mode;
    }

    public JoinParter GetJoinParter(bool isAttacker)
    {
        return isAttacker ? _attacker : _defencer;
    }

    public void SetJoinParter(JsonData data, bool isAttacker)
    {
        if (isAttacker)
            _attacker = new JoinParter(data);
        else
            _defencer = new JoinParter(data);
    }

    /// <summary>
    /// Used when a saved report is loaded; the rounds arrive in order.
    /// </summary>
    public void AddRound(BattleRound round)
    {
        _lstRounds.Add(round);
    }

    /// <summary>
    /// Files a command under its round. AI commands play as the defender's and succor commands as
    /// the assister's, which are the lists a replay plays.
    /// </summary>
    public void AddRoundCommand(ICommand command, int roundIndex, CProducter producter)
    {
        if (command == null)
            return;

        if (producter == CProducter.DefencerAI)
            producter = CProducter.Defencer;
        else if (producter == CProducter.Succor)
            producter = CProducter.Attacker_Assister;

        for (int i = _lstRounds.Count - 1; i >= 0; i--)
        {
            if (_lstRounds[i].roundIndex == roundIndex)
            {
                _lstRounds[i].AddRoundCommand(command, producter);
                return;
            }
        }
        _lstRounds.Add(new BattleRound(command, roundIndex, producter));
    }

    public List<BattleRound> RoundsList()
    {
        return _lstRounds;
    }

    /// <summary>
    /// The i-th recorded round, or null past the last one.
    /// </summary>
    public BattleRound GetRoundData(int i)
    {
        return (i >= 0 && i < _lstRounds.Count) ? _lstRounds[i] : null;
    }

    public int GetRoundCount()
    {
        return _lstRounds.Count;
    }

    public void AddInitforceData(ArmyUnit unit)
    {
        _result.AddInitforce(unit);
    }

    /// <summary>
    /// A fallen unit of the player's side in a played battle marks the war as damaging, so the
    /// barracks are refreshed afterwards.
    /// </summary>
    public void AddDeathforceData(ArmyUnit unit)
    {
        _result.AddDeathforce(unit);
        if (unit != null && !unit.GetAttribute<ComAttribute>().isAI
            && (IBtInitializer.IsNormal() || IBtInitializer.IsAmbormal()))
        {
            BattleController.hasWarDamaged = true;
        }
    }

    public string ToJson()
    {
        return DataTransUtil.ReportToJson();
    }
}
