/*
 * Sends a player bug report to the server. CapScreen grabs the screen into screenShot through a
 * coroutine. SendBugInfo picks a log file path from PlayerPrefs and passes that log and, if
 * requested, the screenshot as JPG to the network client's feedback call. OnCommit handles the
 * reply and raises onCommitEvent on success. isReporting stops a second report from starting while
 * one is in flight. Clear drops the screenshot and the image flag.
 */
using System.Collections;
using UnityEngine;
using System.IO;
using Thrift.Async;
using Thrift.Transport;
using System.Collections.Generic;
using Thrift.Protocol;
using System.Reflection;
using I2.Loc;

public delegate void OnVoidHandler();

public class BBBug
{
	public static event OnVoidHandler onCommitEvent;

	public static Texture2D screenShot = null;

    public static bool needCommitImage = false;

    public static bool isReporting = false;

    public static string logPath;

	public static void CapScreen(Rect rect)
	{
        // The coroutine is handed to Task and the local is not used again. screenShot stays null
        // until the capture finishes, and BtnBugHandler polls for that.
        Task capTask = new Task(_capScreen(rect), false, true);
    }

    static IEnumerator _capScreen(Rect rect)
    {
        // ReadPixels reads the current frame buffer, so it has to wait until the frame has
        // finished rendering.
        yield return new WaitForEndOfFrame();
        // The rect's float size is truncated to int. The texture is RGB24 with no mipmaps.
        screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();
    }
    
	public static void SendBugInfo(string msg, bool skipError = true)
	{
        // This guard is released either in OnCommit or by the early exit below.
        if (isReporting)
        {
            return;
        }
        isReporting = true;

        // When a report is sent from a valid battle, the battle report is saved alongside it.
        if (Singleton<SceneManager>.Instance.curScene != null && Singleton<SceneManager>.Instance.curScene.SceneName == BattleSceneHandler.sceneName &&
            IBtInitializer.IsNormal() && BattleReport.Instance().Data() != null)
        {
            LogDebug.Log("===>Battle Report's ID: " + BattleReport.Instance().Data().battleID);
            ReportParserUtil.SaveBugReport();
        }

        // The error log path is preferred. The last log is used only when skipError is true (the
        // default). With skipError false and no error log, logPath stays empty.
        logPath = PlayerPrefs.GetString("Log_Error_Path:");
        if (string.IsNullOrEmpty(logPath) && skipError)
        {
            logPath = PlayerPrefs.GetString("Log_Last_Path:");
        }
        
        // If there is no readable log and no requested screenshot, there is nothing to send. The
        // guard is released so a later attempt can run.
        if ((string.IsNullOrEmpty(logPath) || !File.Exists(logPath)) && 
            (!needCommitImage || null == screenShot))
        {
            isReporting = false;
            return;
        }

        // Each attachment is passed as null when it is absent, so a report can carry the log, the
        // image, both, or neither with a message.
        Network.Client.feedback(msg, string.Empty, needCommitImage && null != screenShot ? screenShot.EncodeToJPG() : null, 
            !string.IsNullOrEmpty(logPath) && File.Exists(logPath) ? FileHelper.ReadBytes(logPath) : null, new AsyncMethodCallback(OnCommit));
	}

    private static void OnCommit(MethodInfo mi, object obj)
    {
        // The guard is released before getResult, so a failed send still allows a retry.
        isReporting = false;
        try
        {
            RpcResult.getResult(mi, obj);
            // The file is deleted only when the error-path key is set. A last-log file used as a
            // fallback is kept.
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("Log_Error_Path:")) && File.Exists(logPath))
            {
                File.Delete(logPath);
            }
            // With the key cleared, the next report falls back to the last log.
            PlayerPrefs.SetString("Log_Error_Path:", string.Empty);
            
            if (null != onCommitEvent)
            {
                onCommitEvent();
            }
        }
        catch (feedback_exception ex)
        {
            // Error codes other than these two are swallowed without a tip.
            feedback_errcode code = ex.Error_code;
            if (code == feedback_errcode.SEND_QUICKLY)
            {
                TipShow.MsgTipError(ScriptLocalization.Get("Bug_Tip_1"));
            }
            else if (code == feedback_errcode.MESSAGE_ILLEGAL_CHARACTER)
            {
                TipShow.MsgTipError(ScriptLocalization.Get("Bug_Tip_2"));
            }
        }
    }

	public static void Clear()
	{

		screenShot = null;
        needCommitImage = false;
	}
}
