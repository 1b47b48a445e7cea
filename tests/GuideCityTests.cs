using System;
using Guide;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The tutorial's city tasks after the naming (a building built, then one built and sped up), as the player
// meets them.
[Collection("Engine")]
public class GuideCityTests : GameHarness
{
    private static GuideManager Manager => Singleton<GuideManager>.Instance;

    // The step's tap once it points at its object.
    private static void Tap(uint step, string name)
    {
        Assert.True(RunUntil(() => Manager.GetCurGuide()?.ID == step && GameObject.Find(name) != null), "step " + step + ": " + name);
        Engine.RunFrames(30);
        Engine.Command("click " + name);
        Engine.Frame();
    }

    // The construction step's taps: the build list, its tab, the building's item, then the placed model's OK.
    private static void Build(uint listStep, uint okStep, int type)
    {
        Tap(listStep, "OpenBuildingList");
        Tap(listStep, "BuildingList/Panel/Support");
        Tap(listStep, "BuildingList/Panel/Grid/building_" + type);
        Tap(okStep, "ConstructPanel(Clone)/Ok");
    }

    [Fact] // Task 201600's build steps point at the build list, the support tab and the wood store, then
           // at the placed model's OK; the tap builds it in its hole (9) and the step waits for the building to finish
    public void BuildStepsBuildTheWoodStoreAndWaitForIt()
    {
        Server.PlayerState player = DevicePlayer(201400, 201403);
        ToTheCity();
        Tap(201601, "CutsceneMask");
        Tap(201602, "CutsceneMask");
        Build(201603, 201604, 8);
        Assert.True(RunUntil(() => player.GuideSubStep == 201603 && game.City().Buildings.ContainsKey(9)));
        Assert.Equal(801, game.City().Buildings[9].Id);
        RunUntil(() => false, 1);
        Assert.Equal(201604u, Manager.GetCurGuide().ID);

        game.ClockOffset += TimeSpan.FromSeconds(31);
        player.LastHeartbeat += TimeSpan.FromSeconds(31);
        TimeUtil.mCSTimeDiff -= TimeSpan.FromSeconds(31);
        Assert.True(RunUntil(() => player.GuideSubStep == 201604));
        Assert.False(Construction.BuildingManager.Instance.Get(9).Constructing());
    }

    [Fact] // Task 202000 builds the stone store (hole 10) and ends on the OK; task 202100 points at the
           // store under construction, then at its menu's speed-up and the diamond dialog's OK, which finishes it; the
           // finished store starts the war academy's trigger task (22): the academy's tap, its research button and the
           // first research, whose upgrade dialog opens, and the task is uploaded as over
    public void StoneStoreIsBuiltAndSpedUpThenTheAcademyTaskRuns()
    {
        Server.PlayerState player = DevicePlayer(201900, 201971);
        ToTheCity();
        Build(202001, 202002, 9);
        Assert.True(RunUntil(() => player.GuideSubStep == 202002));
        Assert.True(Construction.BuildingManager.Instance.Get(10).Constructing());

        Tap(202101, "CutsceneMask");
        Assert.True(RunUntil(() => Manager.GetCurGuide()?.ID == 202102 && GameObject.Find("guide_tip") != null));
        Engine.RunFrames(30);
        Vector3 store = Camera.main.WorldToScreenPoint(Construction.ConstructionManager.Instance.GetPlayerModel(10).transform.position);
        Engine.Command("touch " + store.x + " " + store.y);
        Assert.True(RunUntil(() => player.GuideSubStep == 202102));
        int diamonds = player.Diamond;
        Tap(202103, "MenuPanel(Clone)/Btn3");
        Tap(202104, "SpendDiamondsDialog(Clone)/Content/Ok");
        Assert.True(RunUntil(() => player.GuideSubStep == 202104 && game.City().Buildings[10].Work == Server.GameServer.CityBuilding.Idle
            && !Construction.BuildingManager.Instance.Get(10).Constructing()));
        Assert.True(player.Diamond < diamonds);

        Tap(2201, "CutsceneMask");
        Assert.True(RunUntil(() => Manager.GetCurGuide()?.ID == 2202 && GameObject.Find("guide_tip") != null));
        Engine.RunFrames(30);
        Vector3 academy = Camera.main.WorldToScreenPoint(Construction.ConstructionManager.Instance.GetPlayerModel(2).transform.position);
        Engine.Command("touch " + academy.x + " " + (academy.y - 10));   // beside its research bubble
        Tap(2203, "MenuPanel(Clone)/Btn3");
        Tap(2204, "SDPanel(Clone)/Content/Science(Clone)/Items/research_1");
        Assert.True(RunUntil(() => player.GuideTriggerTasks.TryGetValue(22, out trigger_task_status s) && s == trigger_task_status.Over));
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<SDUp>());
    }
}
