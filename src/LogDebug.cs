using System;
using UnityEngine;

/// <summary>
/// The game's log front: joins its arguments with spaces, hands the line to Unity's Debug log and
/// appends it to this run's log file in the data folder (Log/, named by the start time). PlayerPrefs
/// keep its path as "Log_Last_Path:" and, once an error is logged, as "Log_Error_Path:": the logs a
/// bug report sends (BBBug). The previous run's log goes unless it is the error log.
/// </summary>
public static class LogDebug
{
    private static readonly object fileLock = new object();
    private static string logFile;

    public static void Log(params object[] args)
    {
        string line = Join(args);
        Write("[Log] ", line, false);
        Debug.Log(line);
    }

    public static void LogWarning(params object[] args)
    {
        string line = Join(args);
        Write("[Warning] ", line, false);
        Debug.LogWarning(line);
    }

    public static void LogError(params object[] args)
    {
        string line = Join(args);
        Write("[Error] ", line, true);
        Debug.LogError(line);
    }

    public static void Assert(bool condition, string message)
    {
        if (!condition)
        {
            Write("[Error] ", "Assert failed: " + message, true);
            Debug.LogError("Assert failed: " + message);
        }
    }

    // A new data folder (another device) starts a new log.
    private static void Write(string kind, string line, bool error)
    {
        lock (fileLock)
        {
            string dir = PathConst.OSPersistDataPath() + "Log/";
            if (logFile == null || !logFile.StartsWith(dir))
            {
                string last = PlayerPrefs.GetString("Log_Last_Path:");
                if (last != PlayerPrefs.GetString("Log_Error_Path:"))
                    FileHelper.RemoveFile(last);
                logFile = dir + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".log";
                FileHelper.CreateDirectory(dir);
                PlayerPrefs.SetString("Log_Last_Path:", logFile);
            }
            FileHelper.WriteStream(logFile, DateTime.Now.ToString("HH:mm:ss ") + kind + line, true);
            if (error && PlayerPrefs.GetString("Log_Error_Path:") != logFile)
                PlayerPrefs.SetString("Log_Error_Path:", logFile);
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
