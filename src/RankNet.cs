/*
 * Sends ranking list requests and passes the decoded ranking_list to a handler. The static
 * _handler holds the latest handler; once ResetHandlerNetNull clears it, replies that arrive later
 * are dropped.
 */
using UnityEngine;
using System.Net.Sockets;

public class RankNet
{
    private static INetPackageHandler _handler = null;

    public static void ResetHandlerNetNull()
    {
        _handler = null;
    }

    public static void GetRankingList(string arg, INetPackageHandler handler)
    {
        _handler = handler;
        Network.Client.get_ranking_list(arg, (mi, obj) =>
        {
            if (_handler == null)
            {
                return;
            }
            ranking_list ret = RpcResult.getResult<ranking_list>(mi, obj);
            handler.OnReceivePackage(ret);
        });
    }
}
