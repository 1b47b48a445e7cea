/*
 * Creates every guide handler, each keyed by its guide ID. The objects are not stored here. A
 * handler derived from GuideHandler registers itself with GuideHandlerFactory in its constructor,
 * and that registry is how guides later find their handler. Each group of IDs is one guide task,
 * listed in the order its steps run. Cutscene steps sit between interactive steps such as
 * selecting models, opening building panels, dragging, and world battle actions. InitRegister must
 * run before any guide is looked up, or GetGuideSceneHandler finds no handler.
 */
using UnityEngine;
using Guide;

namespace Guide
{
    public class GuideHandlerRegister
    {
        public static void InitRegister()
        {
            //指引1，剧情，炮台
            new CutsceneGuide(1000u);
            // The constructor argument is the guide ID that the factory later uses to find this
            // handler.
            new GuidePitchBallistaHandler(1001u);
            new CutsceneGuide(1002u);
            new GuideBallistaDragHandler(1003u);
            new CutsceneGuide(1004u);

            //指引2，剧情
            new CutsceneGuide(1100u);
            new CutsceneGuide(1101u);
            new CutsceneGuide(1102u);

            //指引3，剧情，招兵
            new CutsceneGuide(200401u);
            new CutsceneGuide(200501u);
            // The recruit steps appear twice: select a model, open the building panel, recruit,
            // then the same three steps again.
            new SelectModel(200502u);
            new OpenBuildingPanel(200503u);
            new RecruitGuide(200504u);
            new SelectModel(200505u);
            new OpenBuildingPanel(200506u);
            new RecruitGuide(200507u);
            new CutsceneGuide(200508u);
            new CutsceneGuide(200509u);

            //指引5,野外场景,剧情,基地被攻击
            new WorldHomeUnderAttack(200601u);
            new CutsceneGuide(200701u);

            //指引6，野外场景，点击侦查兵
            new WorldZhenchabing(200702u);
            // Some handlers are given GuideEnum values instead of numeric literals. They register
            // in the same way as the handlers around them.
            new SelectZhenchabingEnterBattle(GuideEnum.Guide0703);

            //指引7，剧情，聊天系统
            new CutsceneGuide(200758u);
            new CutsceneGuide(200704u);
            // Each of these touch handlers receives the same three extra arguments; only the guide
            // ID differs between them.
            new Guide3DPitchTouchHandler(200706u, true, true, 0f);
            new Guide3DPitchTouchHandler(200708u, true, true, 0f);
            new Guide2007xChatHandler(200709u);
            new Guide3DPitchTouchHandler(200710u, true, true, 0f);
            new Guide3DPitchTouchHandler(200711u, true, true, 0f);
            new CutsceneGuide(200712u);
            new Guide3DPitchTouchHandler(200714u, true, true, 0f);
            new Guide3DPitchTouch0715Handler(200715u, true, true, 0f);
            // Several battle groups in this list end with a GuideFinishBattleTask step.
            new GuideFinishBattleTask(GuideEnum.Guide0799);


            //指引8，野外场景，剧情，基地建造
            new CutsceneGuide(200801u);
            new PlanetIslandComeOut(200802u);
            new CutsceneGuide(200803u);

            //指引9，野外场景，选中攻击目标，选中部队
            new GuideWorldBattleSelect(GuideEnum.Guide0804);
            new Guide200806(200806u);
            new BattleEmPositionSelect(GuideEnum.Guide0807);

            //指引10，野外场景，点击部队，攻击
            new Guide3DPitchTouchHandler(200809u, true, true, 0f);
            new Guide3DPitchTouchHandler(200811u, true, true, 0f);
            new Guide3D0815PitchHandler(200815u, true, true, 0f);
            new GuideFinishBattleTask(GuideEnum.Guide0899);


            //指引11，野外场景，剧情，下一个时间轴
            new CutsceneGuide(200901u);
            new SelectWorldEnemy(GuideEnum.Guide1001);
            new BattleEmPositionSelect(GuideEnum.Guide1003);

            // These steps continue the group above without a heading of their own.
            new Guide3DPitchTouchHandler(201005u, true, true, 0f);
            new CutsceneGuide(201006u);
            new Guide3DPitchTouchHandler(201007u, true, true, 0f);
            new GuideFinishBattleTask(GuideEnum.Guide1099);


            //指引13，野外场景，剧情，第二个行星岛出现
            new PlanetIslandComeOut(201101u);
            new CutsceneGuide(201102u);

            //指引14，野外场景，选中攻击目标，选中部队
            new GuideWorldBattleSelect(GuideEnum.Guide1103);
            new BattleEmPositionSelect(GuideEnum.Guide1105);

            //指引15，野外场景，攻击
            new Guide1107Handler(201107u);
            new GuideFinishBattleTask(GuideEnum.Guide1199);

            //指引16 收集
            new CutsceneGuide(201201u);

            //指引17 迷雾
            new Epitasis13GuideHandler(201301u);

            //指引18 输入姓名
            new CutsceneGuide(201401u);
            new PlayerNameGuide(201402u);
            new CutsceneGuide(201403u);

            // This group has no heading and uses short IDs. Its steps match the earlier recruit
            // sequence, with a hint-style model selection and a recruit step that does not wait.
            new CutsceneGuide(8501u);
            new HintSelectModel(8502u);
            new OpenBuildingPanel(8503u);
            new RecruitGuideIngnoreWait(8504u);


            //指引19 剧情
            new CutsceneGuide(201601u);
            new CutsceneGuide(201602u);
            // Both construction pairs here end with the waiting variant,
            // ConstructGuide2WaitComplete. The later group at 202001 uses plain ConstructGuide2.
            new ConstructGuide1(201603u);
            new ConstructGuide2WaitComplete(201604u);

            //指引20，野外场景,剧情,基地被攻击
            new CutsceneGuide(201701u);
            new Guide201702Handler(201702u);
            new GuideFinishBattleTask(GuideEnum.Guide1703);
            new CutsceneGuide(201704u);
            // This is the last step of the group.
            new GuideSceneToHandler(201705u);

            //指引22 剧情
            new CutsceneGuide(201801u);
            new ConstructGuide1(201802u);
            new ConstructGuide2WaitComplete(201803u);
            new CutsceneGuide(201804u);

            //指引23 野外场景，点击侦查兵，点击迷雾上的发光点
            new GuideWorldSelectFog(GuideEnum.Guide1901);
            new GuideWorldOpenFog(GuideEnum.Guide1902);

            //指引25 剧情
            new CutsceneGuide(201911u);
            new GetTodoAwardGuide(201912u);
            new CutsceneGuide(201921u);
            new GuideWorldOpenChest(GuideEnum.Guide1922);
            new CutsceneGuide(201931u);
            new CutsceneGuide(201941u);
            new GuideWorldAotuSelectFog(GuideEnum.Guide1951);
            new GuideWorldOpenFog(GuideEnum.Guide1952);
            new CutsceneGuide(201953u);


            // This battle group has no heading. It repeats the select, position, attack and finish
            // pattern seen earlier, with GuideForceAttack as the attack step.
            new GuideWorldBattleSelect(GuideEnum.Guide1961);
            new BattleEmPositionSelect(GuideEnum.Guide1963);
            new GuideForceAttack(GuideEnum.Guide1964);
            new GuideFinishBattleTask(GuideEnum.Guide1969);
            new CutsceneGuide(201971u);

            //开始限制功能
            {
                //开始限制功能，剧情
                new CutsceneGuide(2001u);
                //开始限制功能，兵营指引，选中建筑
                new HintSelectModel(2002u);
                //开始限制功能，兵营指引，打开菜单
                new OpenBuildingPanel(2003u);
                // The block braces only group these lines visually; they do not change scope or
                // behaviour.
                new CutsceneGuide(2004u);
                new TuShuGuanGuide(2005u);
                new CutsceneGuide(2006u);
            }

            //开始限制功能，战争学院指引
            new CutsceneGuide(2201u);
            new HintSelectModel(2202u);
            new OpenBuildingPanel(2203u);
            new ZhanZhengXueYuanGuide(2204u);

            // 开始限制功能，资源补给站指引
            new ConstructGuide1(202001u);
            new ConstructGuide2(202002u);

            // 主城打开资源设施，给箭头，加速建造
            new CutsceneConditionGuide(202101u);
            new SelectModel2102(202102u);
            new SpeedConstruct2103(202103u);
            new SpeedupConfirm(202104u);
        }
    }
}
