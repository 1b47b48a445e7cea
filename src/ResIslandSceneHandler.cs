/*
 * Loads the resource-island scene for one island and drives its setup through the scene's event
 * hooks. Run parses the island's terrain template from config text before loading starts. It keeps
 * the template in a static field because the handler instance is only fetched later, inside the
 * ShowUI callback. BeginEventHandler passes the island id to ResourceLandMap and initialises it.
 * WaitEventHandler waits until the map reports ready. LoadedEventHandler then builds the hex
 * graph, birth places and models from the template and player data, and starts a coroutine that
 * announces new or upgraded items one by one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using GameConfigs;
using LitJson;
using Construction;
using HoneyComb;
using PlaneHexMap;

public class ResIslandSceneHandler : MonoBehaviour
{
	public static string sceneName = "ResourceLand";
	public static ResIslandSceneHandler Instance{ get; set;}

    private int island_id;
    /// <summary>
    /// Written by Run and read by LoadedEventHandler, so Run must have been called for the current
    /// island before the scene finishes loading.
    /// </summary>
    static TemplateTerrain template_terrain;
	public static void Run(int island_id, bool justOccupy = false) {
        island_data _islandData = DataManager.Instance ().worldIslands [island_id].data;
        ResIslandConfigReader _config = new ResIslandConfigReader ();
        // Walks from the island's Ext_id to a level id and then to a map id, and uses that id as
        // the config key for the template's JSON.
        string _templateTerrainData = _config.GetConfigText(World_Map_Level.GetMapID(ResPoint.GetLevelID(_islandData.Ext_id).ToString()).ToString());
        template_terrain = JsonMapper.ToObject<TemplateTerrain> (_templateTerrainData);

        Scene.ShowUI(delegate() {
            ResIslandSceneHandler cb = Scene.GetHandler<ResIslandSceneHandler> ();
			// Stored on the handler so BeginEventHandler can pass it on to ResourceLandMap, which
			// needs it before Init.
			cb.island_id = island_id;

            Scene curScene = Scene.Run(ResIslandSceneHandler.sceneName, true);
            curScene.SetAsync(true);
            curScene.SetLoadingTip(string.Empty);

            curScene.onBeginEvent = cb.BeginEventHandler;
            curScene.onWaitEvent = cb.WaitEventHandler;
            curScene.onLoadedEvent = cb.LoadedEventHandler;
            curScene.onQuitEvent = cb.QuitEventHandler;
        }, Scene.UIType.DefaultUI);
    }

	void Awake()
	{
		Instance = this;
	}

	public void BeginEventHandler(Scene curScene) {
        ResourceLandMap.Instance().island_id = island_id;
        ResourceLandMap.Instance().Init();
	}
    /// <summary>
    /// Yields once, then checks Ready each frame. After Ready turns true it still yields one more
    /// frame before finishing.
    /// </summary>
    public IEnumerator WaitEventHandler()
	{
        yield return 1;
        bool all_ready = false;
        do {
            all_ready = ResourceLandMap.Instance().Ready();
            yield return null;
        } while(all_ready == false);
        
	}
	public void LoadedEventHandler(Scene curScene) {
        AudioManager.Load(ResIslandSceneHandler.sceneName);
		AudioManager.PlaySceneMusic(ResIslandSceneHandler.sceneName, false, 0f, false);

        PlaneHexMap.World.GetInstance().CreateGraph(template_terrain.grids, template_terrain.def_id);
        ConstructionBirthPlaceHub.Instance().InstantiateBirthPlace(template_terrain.birth_place);
        // Terrain combining only happens when a CombineTerrain object exists in the scene;
        // otherwise the step is skipped.
        if (GameObject.FindObjectOfType<CombineTerrain>() != null)
        {
            GameObject.FindObjectOfType<CombineTerrain>().Combine();
        }
        // This filter returns true only for object ids whose type is TERRAIN, and false for every
        // other template object.
        ConstructionManager.Instance.InitTemplateModels(template_terrain, delegate(int object_id, Vector2i xy)
        {
            if (ObjectUtil.ObejctId2Type(object_id) == editor_object_type.TERRAIN)
            {
                return true;
            }

            return false;
        }, false);
        // Player models use a filter that returns true for every object.
        ConstructionManager.Instance.InitPlayerModels(ResourceLandMap.Instance(), delegate(int object_id, Vector2i xy)
        {
            return true;
        });

        // The template camera pose is applied only when both position and rotation are non-zero.
        // If either is zero, the view controller keeps its current pose.
        if (template_terrain.camera_pos != Vector3.zero && template_terrain.camera_euler != Vector3.zero)
        {
            ViewController.Instance.target.position = template_terrain.camera_pos;
            ViewController.Instance.target.localEulerAngles = template_terrain.camera_euler;
        }

        if (ResourceLandMap.Instance().upgradeItems.Count > 0)
        {
            ConstructionManager.Instance.RebirthModels();
        }

        StartCoroutine(ReportUpgradeInfo());
	}

    /// <summary>
    /// Waits 0.3 s before each message, so three upgrade items show their tips at about 0.3, 0.6
    /// and 0.9 s. Name and level come from building or army config. Any other object type keeps an
    /// empty name and level 1. Items that are neither ADD nor UPGRADE show nothing.
    /// </summary>
    private IEnumerator ReportUpgradeInfo()
    {
        List<ResourceLandMap.UpgradeItem> items = ResourceLandMap.Instance().upgradeItems;
        if (items.Count > 0)
        {
            for (int i = 0; i < items.Count; i++)
            {
                yield return new WaitForSeconds(0.3f);

                editor_object_type obj_type = ObjectUtil.ObejctId2Type(Convert.ToInt32(items[i].object_id));
                int template_id = ObjectUtil.ObjectId2TemplateId(Convert.ToInt32(items[i].object_id));
                string name = string.Empty;
                int lv = 1;
                if (obj_type == editor_object_type.BUILDING)
                {
                    lv = BuildingConfig.BuildingId2Level(template_id);
                    name = BuildingConfig.GetBuildingName(BuildingConfig.BuildingId2Type(template_id));
                }
                else if (obj_type == editor_object_type.ARMY)
                {
                    lv = ArmyUtil.GetArmyLevel(template_id);
                    name = ArmyUtil.GetName(template_id);
                }

                if (items[i].type == res_point_item_upgrade_type.ADD)
                {
                    TipShow.MsgTipInfo(string.Format(ScriptLocalization.Get("ResIslandNewItem"), name, lv));
                }
                else if (items[i].type == res_point_item_upgrade_type.UPGRADE)
                {
                    TipShow.MsgTipInfo(string.Format(ScriptLocalization.Get("ResIslandUpgradeItem"), name, lv));
                }
            }
        }
    }

	public void QuitEventHandler(Scene curScene) {
		// Unity destroys the component at the end of the frame, so the handler can still be
		// cleared in the lines below. Resetting all four hooks stops the scene from calling back
		// into this destroyed handler.
		Destroy(this);
		Instance = null;
		curScene.onBeginEvent = null;
		curScene.onWaitEvent = null;
		curScene.onLoadedEvent = null;
		curScene.onQuitEvent = null;
	}
}
