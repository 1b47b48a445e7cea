// The scenes' root objects, built when the game loads a scene by name (what Unity's scene files would hold). Each
// area adds its scene in its own function below; a scene with no builder loads empty.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host;

public static class Scenes
{
    public const string First = "Start";
    public static string ServerHost;
    public static int ServerPort;

    public static void Build(string scene)
    {
        if (builtScene != First && builtScene != "Loading")
            ClearSceneUI();
        builtScene = scene;
        switch (scene)
        {
            case First:
                BuildStart();
                break;
            case "Loading":
                break;
            case WorldSceneHandler.sceneName:
                BuildWorld();
                break;
            case "ResourceLand":
                UnderUIRoot(UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scenes/ResourceLand")).transform.Find("ResourceLandUI").gameObject);
                break;
            case BattleSceneHandler.sceneName:
                BuildBattle();
                break;
            case MajorCitySceneHandler.sceneName:
                BuildCity();
                BuildCitySocial();
                break;
            case "BattleEditor":
                BuildBattleEditor();
                break;
            default:
                Console.WriteLine("[Host] scene " + scene + " has no objects of its own");
                break;
        }
    }

    // ---- START: the first scene: the splash that runs the start, the game with its network, and the UI root
    // (kept across scenes) with the UI cameras and the shared pool. ----
    private static void BuildStart()
    {
        GameObject ui = UIRoot("UI Root");
        UnityEngine.Object.DontDestroyOnLoad(ui);
        Child(ui, "GlobalPool", 5).AddComponent<SpawnPool>();
        keptUI = ui;
        keptParts = ui.transform.Cast<Transform>().ToList();

        Game game = new GameObject("Game").AddComponent<Game>();
        game.ip = ServerHost;
        game.port = ServerPort;
        new GameObject("Splash").AddComponent<Splash>();
    }

    // ---- WORLD: the globe scene: its root objects are the children of the scene prefab Scenes/WorldPlanet, its UI
    // (WorldUI) under the UI root. The terrain atlas's texture is blank art of the atlas's size (the terrain UVs are cut
    // from that size). A resource island's scene ("ResourceLand") is the children of Scenes/ResourceLand, its UI (the way
    // back to the world) under the UI root. ----
    private static void BuildWorld()
    {
        GameObject world = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scenes/WorldPlanet"));
        UnderUIRoot(world.transform.Find("WorldUI").gameObject);
        Material atlas = new Material(Shader.Find("Unlit/Transparent Colored")) { mainTexture = new Texture2D(1280, 256) };
        world.GetComponentInChildren<UIAtlas>().spriteMaterial = atlas;
    }

    // ---- FLOW: the battle scene: its root objects are the children of the scene prefab Scenes/Battle (the battle's
    // driver with the fog, the two environments, the camera rig, the catch-all touch collider and the battle's UI). ----
    private static void BuildBattle()
    {
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scenes/Battle"));
    }

    // ---- CITY: the home city scene: its root objects are the children of the scene prefab Scenes/NewMajorCity (the city's
    // controller, the camera rig, the catch-all touch collider, the base terrain and birth place hubs, the fly-in manager,
    // the daily award boat and the city's UI). ----
    private static void BuildCity()
    {
        GameObject city = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scenes/NewMajorCity"));
        UnderUIRoot(city.transform.Find("CityUI").gameObject);
    }

    // ---- SOCIAL: the city's social buttons (chat, mail, ranking, settings, bug report, contact, friend list) under
    // their own UI root, from the scene prefab Scenes/CitySocial. ----
    private static void BuildCitySocial()
    {
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scenes/CitySocial"));
    }

    // ---- UTIL: the battle editor scene: its root objects are the children of the scene prefab Scenes/BattleEditor (the
    // simulator with its setup reader, the editor's hubs with the pieces placed on the map). ----
    private static void BuildBattleEditor()
    {
        UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scenes/BattleEditor"));
    }

    // The kept UI root stands for the UI root of Unity's scene: the scene's own UI sits under it (where the tutorial's
    // finder looks for a step's button), and what the scene and its code put there (the top bar, the guide's view,
    // dialogs and windows, also those put under its cameras) goes with its scene when the next scene is built, a pooled
    // object back to its pool. Its cameras and the shared pool stay. The start and the Loading scene between two scenes
    // have no UI of their own: what opens while they show (a notice after the login) stays for the scene they lead to.
    private static string builtScene;
    private static GameObject keptUI;
    private static List<Transform> keptParts;

    private static void UnderUIRoot(GameObject ui)
    {
        ui.transform.SetParent(NGUITools.GetUIRoot().transform, false);
    }

    private static void ClearSceneUI()
    {
        if (keptUI == null)
            return;
        foreach (Transform t in keptUI.transform.Cast<Transform>().Except(keptParts)
            .Concat(keptParts.Where(p => p.GetComponent<SpawnPool>() == null).SelectMany(p => p.Cast<Transform>())).ToList())
        {
            if (Scene.GetPool().IsSpawned(t))
                Scene.GetPool().Despawn(t);
            else
                UnityEngine.Object.DestroyImmediate(t.gameObject);
        }
    }

    /// <summary>A UI root (with its panel, as NGUI makes one) with the UI camera (layer UI) and the dialog camera (layer ModelLayer),
    /// both drawing in front of the scene's cameras; as in NGUI, their view is two units high, which the root's scale (2 / height) fills.</summary>
    public static GameObject UIRoot(string name)
    {
        var root = new GameObject(name) { layer = LayerMask.NameToLayer("UI") };
        root.AddComponent<UIRoot>();
        root.AddComponent<UIPanel>();
        Camera cam = Child(root, "Camera", root.layer).AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 1f;
        cam.depth = 1;
        cam.cullingMask = LayerMask.GetMask("UI");
        cam.gameObject.AddComponent<UICamera>();
        Camera model = Child(root, "ModelCamera", LayerMask.NameToLayer("ModelLayer")).AddComponent<Camera>();
        model.orthographic = true;
        model.orthographicSize = cam.orthographicSize;
        model.depth = 10;
        model.cullingMask = LayerMask.GetMask("ModelLayer");
        model.gameObject.AddComponent<UICamera>();
        return root;
    }

    private static GameObject Child(GameObject parent, string name, int layer)
    {
        var go = new GameObject(name) { layer = layer };
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
