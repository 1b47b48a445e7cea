// Stand-in game server, the tutorial's part: the player's guide progress (the main chain's task and step, and the
// trigger tasks by id) as the client reports it, and handed back at login.
using System.Collections.Generic;
using System.Linq;

namespace Server;

public partial class GameServer
{
    /// <summary>A new player has step 0 (nothing seen yet); the client moves it on as each step finishes.</summary>
    public override newbie_guide get_newbie_guide()
    {
        PlayerState p = LoggedIn();
        lock (p)
            return new newbie_guide
            {
                Main_task = new force_task { Main_step = p.GuideMainStep, Sub_step = p.GuideSubStep },
                Trigger_tasks = p.GuideTriggerTasks.Select(t => new trigger_task { Task_id = t.Key, Status = t.Value }).ToList(),
            };
    }

    /// <summary>A step below 0 is refused (false).</summary>
    public override bool update_newbie_force_task(force_task force_task)
    {
        PlayerState p = LoggedIn();
        if (force_task == null || force_task.Main_step < 0 || force_task.Sub_step < 0)
            return false;
        lock (p)
        {
            p.GuideMainStep = force_task.Main_step;
            p.GuideSubStep = force_task.Sub_step;
        }
        return true;
    }

    /// <summary>A task id of 0 or less is refused (false), and a trigger task once over stays over.</summary>
    public override bool update_newbie_trigger_task(trigger_task trigger_task)
    {
        PlayerState p = LoggedIn();
        if (trigger_task == null || trigger_task.Task_id <= 0)
            return false;
        lock (p)
        {
            if (p.GuideTriggerTasks.TryGetValue(trigger_task.Task_id, out trigger_task_status s) && s == trigger_task_status.Over)
                return false;
            p.GuideTriggerTasks[trigger_task.Task_id] = trigger_task.Status;
        }
        return true;
    }
}
