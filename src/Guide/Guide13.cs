/*
 * Stages a scripted battle replay with narration. Begin creates a host that persists across
 * scenes, registers dialogs for three battle commands and starts the battle from a configured
 * report. The battle code calls DoCheckPause for each command, which pauses the battle and shows
 * the mapped CutsceneDialog, and closing that dialog resumes it. Event 1001 (command finished)
 * re-arms pause checking, and Update shows a closing dialog once the report has finished. Finished
 * then reports progress, gathers the surviving units into a GuideData and loads the major city
 * scene, with the static gws linking the static hooks to the live instance.
 */
using UnityEngine;
using System.Collections.Generic;
using static Network;
using Thrift.Async;
using System.Reflection;
using Construction;

namespace Guide
{
    /// <summary>
    /// Dialog entry for one paused command: a localization key plus a portrait taken from an army
    /// id.
    /// </summary>
    public class GInof
    {
        int _armyID;
        bool _isAI;
        string _szText = string.Empty;
        public GInof(int armyID, string szText, bool isAI)
        {
            _armyID = armyID;
            _szText = szText;
            _isAI = isAI;
        }
        public string GetText()
        {
            return _szText;
        }
        /// <summary>
        /// Returns the army's own-camp portrait unless the entry is flagged AI, in which case
        /// "shaozhu" replaces it; the army lookup still runs first.
        /// </summary>
        public string GetProrait()
        {
            string head = ArmyUtil.GetProtrait(_armyID, CampBelongType.Camp_Mine);
            if (_isAI)
            {
                head = "shaozhu";
            }
            return head;
        }
    }

    /// <summary>
    /// A Great Battle
    /// </summary>
    public class GreatWarShowHandler : MonoBehaviour
    {
        protected int taskID;
        protected int guideID;
        /// <summary>
        /// Live instance reached by the static DoCheckPause; null means no show is running, and
        /// Finished clears it.
        /// </summary>
        protected static GreatWarShowHandler gws;

        protected static GameObject _obj = null;

        /// <summary>
        /// While false, DoCheckPause ignores every command; it is cleared by command 123 and set
        /// again by the command-finished event.
        /// </summary>
        private bool bPauseCheck;
        /// <summary>
        /// Commands that trigger a dialog; each is removed after it fires once, except 123, which
        /// stays listed.
        /// </summary>
        private List<int> lstPauseCommands1 = new List<int>();

        Dictionary<long, GInof> dictGInfo = new Dictionary<long, GInof>();

        /// <summary>
        /// Any previous host is destroyed first, and DontDestroyOnLoad keeps the new one alive
        /// across scene loads. The event handler is registered after DoStart has already launched
        /// the battle scene, keyed by the instance's hash code.
        /// </summary>
        public static void Begin(int taskID, int guideID)
        {
            if (null != _obj)
            {
                GameObject.Destroy(_obj);
            }
            _obj = null;
            _obj = new GameObject();
            _obj.name = "GreatWarShowHandler";
            gws = _obj.AddComponent<GreatWarShowHandler>();

            GameObject.DontDestroyOnLoad(_obj);

            gws.DoStart(taskID, guideID);
            EventDispatcher.RegisterEvent(BattleController.Instance().eventSys, 1001,
                                                                                gws.GetHashCode(),
                                                                                gws.OnCommandExecuteOverEvent);
        }

        //底层调用,查询指令是否需要暂停战斗
        public static void DoCheckPause(int commandID)
        {
            // For a listed command, the battle is paused and its dialog shown, closing itself
            // after 3 s, and the dialog's finish callback resumes the battle. bResumeOnce is reset
            // on every checked command. Command 123 sets it and turns checking off, so resumption
            // uses ResumeOnce. Any other listed command, e.g. 100, is removed from the list and
            // followed by a plain Resume.
            if (null != gws)
            {
                if (gws.bPauseCheck)
                {
                    gws.bResumeOnce = false;
                    if (gws.lstPauseCommands1.Contains(commandID))
                    {
                        if (commandID == 123)
                        {
                            gws.bResumeOnce = true;
                            gws.bPauseCheck = false;
                        }
                        else
                        {
                            gws.lstPauseCommands1.Remove(commandID);
                        }
                        BattleController.Instance().Pause();
                        LogDebug.Log("Pause command's ID:" + commandID);

                        // The lookup relies on each listed command having an entry added in
                        // DoStart; a listed command without one would throw KeyNotFoundException.
                        CutsceneDialog.Show(gws.dictGInfo[commandID].GetProrait(), UIAnchor.Side.BottomLeft, gws.dictGInfo[commandID].GetText(), gws.OnHandlerResumeBattle, 3f);
                    }
                }
            }
        }

        private bool bResumeOnce;
        private bool bFinished;
        /// <summary>
        /// Finish callback of the per-command dialogs; chooses ResumeOnce or Resume from the flag
        /// left by the last DoCheckPause.
        /// </summary>
        private void OnHandlerResumeBattle()
        {
            LogDebug.Log("OnHandlerResumeBattle ResumeOnce");
            if (bResumeOnce)
            {
                BattleController.Instance().ResumeOnce();
            }
            else
            {
                BattleController.Instance().Resume();
            }
        }
        /// <summary>
        /// When a command still in the list finishes executing, pause checking is re-enabled and
        /// the battle resumed; commands already removed, such as 100 after its dialog, are only
        /// logged.
        /// </summary>
        private void OnCommandExecuteOverEvent(ZentafenEventArgs args)
        {
            if (null != args && args.eventID == 1001)
            {
                int commandID = (int)args.argumets["commandID"];
                LogDebug.Log("Greatwar command execute over: " + commandID);
				if(lstPauseCommands1.Contains(commandID))
				{
					bPauseCheck = true;
					BattleController.Instance().Resume();
				}
            }
        }

        /// <summary>
        /// Registers dialogs for commands 100, 110 and 123, all with army 101's portrait and with
        /// 100 and 123 flagged AI. It then loads the configured report, marks the battle as a story
        /// and runs the battle scene. The table is filled before the battle runs because
        /// DoCheckPause indexes it.
        /// </summary>
        void DoStart(int taskID, int guideID)
        {
            {//战斗前的暂停回调
                this.taskID = taskID;
                this.guideID = guideID;
                this.bPauseCheck = true;
                int nCommand = 100;
                lstPauseCommands1.Add(nCommand);
                dictGInfo[nCommand] = new GInof(101, "newbie_guide_03_001", true);
                nCommand = 110;
                lstPauseCommands1.Add(nCommand);
                dictGInfo[nCommand] = new GInof(101, "newbie_guide_03_002", false);
                nCommand = 123;
                lstPauseCommands1.Add(nCommand);
                dictGInfo[nCommand] = new GInof(101, "newbie_guide_03_003", true);
            }

            string szReport = new GameConfigs.OtherConfigurationReader().GetConfigText(ConfigTableName.Start_GreatWar);
            ReportParserUtil.SetData(szReport);
            IBtInitializer.SetInitializerType(InitType.Report);
            BattleController.isStory = true;
            BattleSceneHandler.Run();
        }

        /// <summary>
        /// Waits until the battle scene is current and its report has finished, then shows the
        /// closing dialog; bFinished keeps it from being shown again on later frames.
        /// </summary>
        void Update()
        {
            if (!bFinished &&
                null != Singleton<SceneManager>.Instance.curScene &&
                Singleton<SceneManager>.Instance.curScene.SceneName.Equals(BattleSceneHandler.sceneName) &&
                BattleController.Instance().isReportFinished)
            {
                bFinished = true;
                LogDebug.Log("Update Report Finished!");
                CutsceneDialog.Show(ArmyUtil.GetProtrait(101, CampBelongType.Camp_Mine), UIAnchor.Side.BottomLeft, "newbie_guide_03_006", Finished, 3f);
            }
        }

        /// <summary>
        /// Returns early unless GuideManager is running. Otherwise it sends the task and guide step
        /// to the server and records the step locally only in the async callback. It then destroys
        /// the host and clears gws so DoCheckPause stops acting, and loads the major city with the
        /// collected unit layout.
        /// </summary>
        void Finished()
        {
            if (false == GuideManager.Running)//保险
            {
                return;
            }

            LogDebug.Log("GreatWar Finished!");
            force_task task = new force_task();
            task.Main_step = taskID;
            task.Sub_step = guideID;
            Client.update_newbie_force_task(task, (MethodInfo mi, System.Object obj) =>
            {
                UM.SetNewbieStep(task.Main_step, task.Sub_step);
                LogDebug.Log("Net Save Main Guide:" + guideID);
            });

            GameObject.Destroy(this.gameObject);

            gws = null;

            MajorCitySceneHandler.guide_data = GetParam();
            MajorCitySceneHandler.Run();
        }

        /// <summary>
        /// Converts both unit dictionaries into ForceObject lists, skipping destroyed units, units
        /// still being built and units on a hex that holds a building. Position is the hex under
        /// the unit's world X and Z. Direction is the Y angle in 60-degree steps truncated toward
        /// zero, e.g. 120 gives 2 and 170 gives 2. n_id is the skill id, or 0 when the unit has no
        /// skill. The default call feeds attackers and the false call feeds defenders.
        /// </summary>
        GuideData GetParam()
        {//data  pass  to next  scene
            GuideData param = new GuideData();
            param.hide_loading = true;
            param.hide_ui = true;
            param.attackers = new List<ForceObject>();
            Dictionary<int, ArmyUnit> belongst = HubDataUtil.Get_DictArmyUnits();
            foreach (KeyValuePair<int, ArmyUnit> kvp in belongst)
            {
                if (kvp.Value.IsDestroied())
                {
                    continue;
                }
                if (kvp.Value.GetAttribute<ComAttribute>().isBuiling)
                {
                    continue;
                }
                PlaneHexMap.HexNode tmpHexNode = WorldCoordUtil.GetBelongsHexNode(
                     new Vector2(kvp.Value.behavior.transform.position.x, kvp.Value.behavior.transform.position.z)
                     );
                if (HubDataUtil.Get_BuildingUnit(tmpHexNode.Index()) != null)
                {
                    continue;
                }
                ForceObject force = new ForceObject();
                force.n_id = kvp.Value.nuQiSkill == null ? 0 : kvp.Value.nuQiSkill.id;
                force.o_id = kvp.Value.GetAttribute<ComAttribute>().objID;
                force.x = tmpHexNode.position.ToVector2i().x;
                force.y = tmpHexNode.position.ToVector2i().y;
                force.dir = (int)(kvp.Value.behavior.GetDirection().y / 60);
                param.attackers.Add(force);
            }

            belongst = HubDataUtil.Get_DictArmyUnits(false);
            foreach (KeyValuePair<int, ArmyUnit> kvp in belongst)
            {
                if (kvp.Value.IsDestroied())
                {
                    continue;
                }
                if (kvp.Value.GetAttribute<ComAttribute>().isBuiling)
                {
                    continue;
                }
                PlaneHexMap.HexNode tmpHexNode = WorldCoordUtil.GetBelongsHexNode(
                     new Vector2(kvp.Value.behavior.transform.position.x, kvp.Value.behavior.transform.position.z)
                     );
                if (HubDataUtil.Get_BuildingUnit(tmpHexNode.Index()) != null)
                {
                    continue;
                }
                ForceObject force = new ForceObject();
                force.n_id = kvp.Value.nuQiSkill == null ? 0 : kvp.Value.nuQiSkill.id;
                force.o_id = kvp.Value.GetAttribute<ComAttribute>().objID;
                force.x = tmpHexNode.position.ToVector2i().x;
                force.y = tmpHexNode.position.ToVector2i().y;
                force.dir = (int)(kvp.Value.behavior.GetDirection().y / 60);
                param.defenders.Add(force);
            }
            return param;
        }

    }


}
