/// <summary>
/// Told when the reply of a request it made arrives; the reply is the RPC's result struct.
/// </summary>
public interface INetPackageHandler
{
    void OnReceivePackage(object obj);
}
