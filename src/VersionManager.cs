using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using I2.Loc;

/// <summary>
/// Asks the game server which resource version is current before the game starts. While the
/// server cannot be reached isError holds and a retry prompt is shown; a newer version sets
/// hasNewVersion until the player chooses to go on with the installed one.
/// </summary>
public class VersionManager : Singleton<VersionManager>
{
    public bool isError = false;
    public bool hasNewVersion = false;
    public string newVersionUrl = string.Empty;
    private bool skipVersion = false;
    private ZENTAFENVersion localVersion;

    public ZENTAFENVersion GetLocalVersion()
    {
        if (localVersion == null)
        {
            TextAsset text = Resources.Load<TextAsset>("version");
            localVersion = LitJson.JsonMapper.ToObject<ZENTAFENVersion>(text.text);
        }
        return localVersion;
    }

    public string GetChannelVersion(ZENTAFENVersion version)
    {
        return version.version + "." + version.resource + " " + version.channel;
    }

    public bool GetSkipVersion()
    {
        return skipVersion;
    }

    /// <summary>
    /// Opens a connection for the one question and closes it again; the flags change only once
    /// the answer or the failure is in, so a retry keeps isError set until it succeeds.
    /// </summary>
    public IEnumerator StartProcess()
    {
        ZENTAFENVersion local = GetLocalVersion();
        bool waiting = true;
        bool failed = false;
        check_resource_version_res answer = null;
        Network.Connect(Singleton<Game>.Instance.ip, Singleton<Game>.Instance.port, delegate (Exception e)
        {
            LogDebug.Log("version check failed: " + e.Message);
            failed = true;
            waiting = false;
        }, delegate ()
        {
            Network.Client.check_resource_version(local.resource, delegate (MethodInfo mi, object obj)
            {
                answer = RpcResult.getResult<check_resource_version_res>(mi, obj);
                waiting = false;
            });
        });
        while (waiting)
        {
            yield return null;
        }
        Network.DisableHearbeat();
        Network.Release();

        isError = failed;
        if (failed)
        {
            ModelDialog.Open("", ScriptLocalization.Get("UnableConnect"), ScriptLocalization.Get("TRY_AGAIN"), delegate ()
            {
                StartCoroutine(StartProcess());
            }, ModelDialog.Level.Hight);
            yield break;
        }
        LogDebug.Log("resource version local " + local.resource + " server " + answer.Version);
        hasNewVersion = answer.Version > local.resource;
        if (hasNewVersion)
        {
            newVersionUrl = answer.Url;
            ModelDialog.Open("", ScriptLocalization.Get("NewVersion") + "\n" + answer.Url, ScriptLocalization.Get("Later"), delegate ()
            {
                skipVersion = true;
            }, ModelDialog.Level.Hight);
        }
    }
}
