using UnityEngine;

/// <summary>
/// The game's log front: joins its arguments with spaces and hands the line to Unity's Debug log.
/// </summary>
public static class LogDebug
{
    public static void Log(params object[] args)
    {
        Debug.Log(Join(args));
    }

    public static void LogWarning(params object[] args)
    {
        Debug.LogWarning(Join(args));
    }

    public static void LogError(params object[] args)
    {
        Debug.LogError(Join(args));
    }

    public static void Assert(bool condition, string message)
    {
        if (!condition)
        {
            Debug.LogError("Assert failed: " + message);
        }
    }

    private static string Join(object[] args)
    {
        if (args == null)
        {
            return "null";
        }
        string[] parts = new string[args.Length];
        for (int i = 0; i < args.Length; i++)
        {
            parts[i] = args[i] == null ? "null" : args[i].ToString();
        }
        return string.Join(" ", parts);
    }
}
