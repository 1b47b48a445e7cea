// The Unity editor's part that drove the game's editor tools, as typed device commands:
//   menu <object path> [<item>]  runs the [ContextMenu] item of a component on the object (without an item: lists them)
//   gizmos                       repaints the scene view: sends OnDrawGizmos to every object (the battle editor snaps its pieces there)
//   editor                       opens the battle editor scene (in the game only a simulated battle's result screen leads back there)
//   simulate [<map id>]          the simulator inspector's Read and Simulate: reads <data>/data/temp_sim.json and fights it on
//                                the PVE map <map id> (Config/ConfigData/Pve/<id>.json, default 1); the battle editor scene must be open
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host;

public static class EditorCommands
{
    public static void Register()
    {
        Engine.RegisterCommand("menu", args =>
        {
            if (args.Length == 0)
                throw new ArgumentException("usage: menu <object path> [<item>]");
            GameObject go = GameObject.Find(args[0]) ?? throw new ArgumentException("no object at '" + args[0] + "' (try `show /`)");
            string item = string.Join(" ", args.Skip(1));
            var items = go.GetComponents<MonoBehaviour>()
                .SelectMany(mb => mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Select(m => (mb, m, name: MenuName(m))).Where(x => x.name != null))
                .ToList();
            if (item.Length == 0)
            {
                foreach (var x in items)
                    Console.WriteLine("  " + x.name + "  (" + x.mb.GetType().Name + "." + x.m.Name + ")");
                return;
            }
            var hit = items.FirstOrDefault(x => x.name == item);
            if (hit.mb == null)
                throw new ArgumentException("'" + args[0] + "' has no menu item '" + item + "' (try `menu " + args[0] + "`)");
            hit.m.Invoke(hit.mb, BindingFlags.DoNotWrapExceptions, null, hit.m.GetParameters().Select(p => p.DefaultValue).ToArray(), null);
            Console.WriteLine("[Editor] " + hit.mb.GetType().Name + "." + hit.m.Name + " on " + args[0]);
        });
        Engine.RegisterCommand("gizmos", args =>
        {
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
                t.gameObject.SendMessage("OnDrawGizmos", SendMessageOptions.DontRequireReceiver);
        });
        Engine.RegisterCommand("editor", args => BattleEditorSceneHandler.Run());
        Engine.RegisterCommand("simulate", args =>
        {
            HoneyComb.SimulatorInitializer setup = UnityEngine.Object.FindObjectOfType<HoneyComb.SimulatorInitializer>()
                ?? throw new InvalidOperationException("the simulator is in the battle editor scene (open it with `editor`)");
            setup.ReadData(null);
            string map = new GameConfigs.PVEConfigReader().GetConfigText(args.Length > 0 ? args[0] : "1");
            HoneyComb.BattleSimulator.DoSimulator(Construction.TemplateTerrain.ReadJson(map));
        });
    }

    // The item name of a method marked [ContextMenu("...")], else null.
    private static string MenuName(MethodInfo m)
    {
        CustomAttributeData menu = m.GetCustomAttributesData().FirstOrDefault(a => a.AttributeType == typeof(ContextMenu));
        return menu?.ConstructorArguments[0].Value as string;
    }
}
