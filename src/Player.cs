/*
 * Keeps the server's player values and the storage capacities worked out from the city's finished
 * buildings. Each named setter raises OnPlayerAttiChangeHandler with a PlayerAtti tag; the player
 * id is the one value that raises none. SetData copies a server record through those setters.
 * UpdateCapacity must run once BuildingManager is ready. The G properties then clamp gains of
 * gold, wood and stone to those capacities through Capped; diamond is never clamped.
 */
using System.Collections.Generic;

/// <summary>
/// The logged-in player as the client keeps it: the server's player record plus the storage
/// capacities, telling listeners which value changed.
/// </summary>
public class Player
{
    public event OnVoidHandler<PlayerAtti> OnPlayerAttiChangeHandler;

    /// <summary>
    /// Written directly by both Player_id and SetData, so a change of id tells no listener.
    /// </summary>
    private long player_id;
    private string name = string.Empty;
    private int level;
    private int experience;
    private int gold;
    private int wood;
    private int stone;
    private int diamond;
    private int pk;

    /// <summary>
    /// Set only by UpdateCapacity; a capacity of zero or less lets Capped pass any value.
    /// </summary>
    public int GoldCapcity;
    public int WoodCapcity;
    public int StoneCapcity;

    public long Player_id
    {
        get { return player_id; }
        set { player_id = value; }
    }

    public string Name
    {
        get { return name; }
        set { name = value; Changed(PlayerAtti.Player_Name); }
    }

    public int Level
    {
        get { return level; }
        set { level = value; Changed(PlayerAtti.Player_Level); }
    }

    public int Experience
    {
        get { return experience; }
        set { experience = value; Changed(PlayerAtti.Player_Exp); }
    }

    public int Gold
    {
        get { return gold; }
        set { gold = value; Changed(PlayerAtti.Player_Gold); }
    }

    public int Wood
    {
        get { return wood; }
        set { wood = value; Changed(PlayerAtti.Player_Wood); }
    }

    public int Stone
    {
        get { return stone; }
        set { stone = value; Changed(PlayerAtti.Player_Stone); }
    }

    public int Diamond
    {
        get { return diamond; }
        set { diamond = value; Changed(PlayerAtti.Player_Diamond); }
    }

    public int Pk
    {
        get { return pk; }
        set { pk = value; Changed(PlayerAtti.Player_Pk); }
    }

    /// <summary>
    /// Gains: a resource received fills the storage up to its capacity and no further.
    /// </summary>
    public int GoldG
    {
        get { return Gold; }
        // With a capacity of 1000 and 900 gold, setting 1200 stores 1000, while setting 800 is a
        // loss and stores 800; both go through Gold and raise its event.
        set { Gold = Capped(value, gold, GoldCapcity); }
    }

    public int WoodG
    {
        get { return Wood; }
        set { Wood = Capped(value, wood, WoodCapcity); }
    }

    public int StoneG
    {
        get { return Stone; }
        set { Stone = Capped(value, stone, StoneCapcity); }
    }

    public int DiamondG
    {
        get { return Diamond; }
        // Diamond gains are stored as given, with no capacity.
        set { Diamond = value; }
    }

    public void SetData(player data)
    {
        // The other eight values go through their setters, so SetData raises eight events in this
        // order, one per value.
        player_id = data.Player_id;
        Name = data.Name;
        Level = data.Level;
        Experience = data.Experience;
        Gold = data.Gold;
        Wood = data.Wood;
        Stone = data.Stone;
        Diamond = data.Diamond;
        Pk = data.Pk;
    }

    /// <summary>
    /// The capacities are the storage of the finished buildings of the city, once it is loaded.
    /// </summary>
    public void UpdateCapacity()
    {
        // Until the buildings are loaded the capacities keep their previous values, which start at
        // zero and so cap nothing.
        if (!Construction.BuildingManager.Instance.Ready())
        {
            return;
        }
        int goldCap = 0, woodCap = 0, stoneCap = 0;
        List<Construction.BuildingData> buildings = Construction.BuildingManager.Instance.Get();
        for (int i = 0; i < buildings.Count; i++)
        {
            // A building under construction adds no storage yet.
            if (buildings[i].Constructing())
            {
                continue;
            }
            goldCap += Construction.BuildingConfig.GetGoldCapacity(buildings[i].building_id);
            woodCap += Construction.BuildingConfig.GetWoodCapacity(buildings[i].building_id);
            stoneCap += Construction.BuildingConfig.GetStoneCapacity(buildings[i].building_id);
        }
        // The totals replace the old capacities; a lower capacity does not reduce stock already
        // held.
        GoldCapcity = goldCap;
        WoodCapcity = woodCap;
        StoneCapcity = stoneCap;
    }

    private static int Capped(int value, int current, int capacity)
    {
        // A gain never takes the stock past the capacity, but never lowers a stock already over it.
        if (value > current && capacity > 0 && value > capacity)
        {
            // With a capacity of 1000, stock at 1200 gaining to 1300 stays at 1200, and stock at
            // 900 gaining to 1300 becomes 1000.
            return current > capacity ? current : capacity;
        }
        return value;
    }

    private void Changed(PlayerAtti atti)
    {
        // With no listener the setters only store the value.
        if (OnPlayerAttiChangeHandler != null)
        {
            OnPlayerAttiChangeHandler(atti);
        }
    }
}
