using System;
using System.Reflection;
using UnityEngine;
using I2.Loc;

/// <summary>
/// Logs the connected client in. Without an account the device's own id is the account, so a
/// device keeps its player from one run to the next.
/// </summary>
public static class GameLogin
{
    /// <summary>
    /// Called with the account, the password and the player id.
    /// </summary>
    public static Action<string, string, string> OnLoginSuccess;
    /// <summary>
    /// Called with the text to show the player.
    /// </summary>
    public static Action<string> OnLoginFailed;

    public static void Login(string account, string password)
    {
        if (string.IsNullOrEmpty(account))
        {
            account = SystemInfo.deviceUniqueIdentifier;
            password = string.Empty;
        }
        LoginByAccount(account, password);
    }

    public static void LoginByAccount(string account, string password)
    {
        int pro_ver = Singleton<VersionManager>.Instance.GetLocalVersion().protocol;
        LogDebug.Log("login as " + account);
        Network.Client.login(pro_ver, account, password, delegate (MethodInfo mi, object obj)
        {
            long player_id;
            try
            {
                player_id = RpcResult.getResult<long>(mi, obj);
            }
            catch (account_exception)
            {
                Failed(ScriptLocalization.Get("Login/AccountError"));
                return;
            }
            catch (version_exception)
            {
                Failed(ScriptLocalization.Get("Login/VersionError"));
                return;
            }
            catch (banned_exception)
            {
                Failed(ScriptLocalization.Get("Login/Banned"));
                return;
            }
            catch (raw_exception e)
            {
                Failed(e.Msg);
                return;
            }
            LogDebug.Log("login succeeded, player " + player_id);
            UM.SignIn(player_id);
            if (OnLoginSuccess != null)
            {
                OnLoginSuccess(account, password, player_id.ToString());
            }
        });
    }

    private static void Failed(string detail)
    {
        LogDebug.Log("login failed: " + detail);
        if (OnLoginFailed != null)
        {
            OnLoginFailed(detail);
        }
    }
}
