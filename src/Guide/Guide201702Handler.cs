/*
 * Starts the home defence tutorial battle. The camera focuses on the island's planet, and when the
 * focus reports back, the guide is marked done and the battle scene starts with the island and
 * level ids.
 */
namespace Guide
{
    /// <summary>
    /// 指引20,基地被攻击: 聚焦主岛(Param1 地图id)后进入守城的新手关卡(Param2 关卡id),胜负都算完成
    /// </summary>
    public class Guide201702Handler : GuideHandler
    {
        public Guide201702Handler(uint guideID)
            : base(guideID)
        {
        }

        public override void OnBegin()
        {
            base.OnBegin();
            // Both params must be integer strings; int.Parse throws otherwise.
            int islandID = int.Parse(guide.Param1);
            int levelID = int.Parse(guide.Param2);
            TouchesHandler.SceneInstance.FocusIsland(World_Map_Template.GetPlanetID(islandID), 0.5f, (int id) =>
            {
                FinishGuide();
                BattleSceneHandler.SetArgs(new NewbiewBSHanderArgs(islandID, levelID).GetArgs(), LevelExUtil.GetArgs2(levelID));
                BattleSceneHandler.Run();
            });
        }
    }
}
