// Stand-in game server: one player's record as the server keeps it in memory. The areas of the game keep their own
// parts (city, world, mail...) in their GameServer.<Area>.cs files, keyed by the player where they need to be.
using System;
using System.Collections.Generic;

namespace Server;

public sealed class PlayerState
{
    public long Id;
    public string Account;
    public string Name;
    public int Level = 1;
    public int Experience;
    public int Gold = 1000;
    public int Wood = 1000;
    public int Stone = 500;
    public int Diamond = 100;
    public int Pk;
    public int GoldCapacity = 2000;
    public int WoodCapacity = 2000;
    public int StoneCapacity = 1000;
    public DateTime CreatedAt;
    public DateTime LastHeartbeat;
    public bool Online;
    /// <summary>The player's country code, as the game asks for its national ranking; null until then.</summary>
    public string Area;

    // The tutorial's progress: the main task's step and sub-step and the trigger tasks by id.
    public int GuideMainStep;
    public int GuideSubStep;
    public Dictionary<int, trigger_task_status> GuideTriggerTasks = new();

    public player ToPlayer() => new()
    {
        Player_id = Id, Name = Name, Level = Level, Experience = Experience,
        Gold = Gold, Wood = Wood, Stone = Stone, Diamond = Diamond, Pk = Pk,
    };
}
