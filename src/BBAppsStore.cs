using System.Collections.Generic;

/// <summary>
/// The in-app store. This device has no store to pay through, so nothing can be bought: the
/// products of the buy table are listed and every purchase stays unpaid.
/// </summary>
public static class BBAppsStore
{
    public static List<GameConfigs.Buy> products = new List<GameConfigs.Buy>();
    public static bool isAvailable = false;

    public static void Init()
    {
        products = GameConfigs.Config.Instance.GetTable<GameConfigs.Buy>().Values();
        isAvailable = false;
        LogDebug.Log("store: " + products.Count + " products, no payment service on this device");
    }

    /// <summary>
    /// A receipt the server confirmed credits its diamonds to the player.
    /// </summary>
    public static void Register()
    {
        Network.NotifyMgr.Register<receipt_result>(OnReceipt);
    }

    private static void OnReceipt(object obj)
    {
        receipt_result receipt = (receipt_result)obj;
        DataManager.Instance().Player.Diamond += receipt.Diamond;
    }
}
