/// <summary>
/// What the battle does once it is decided; result 1 is the attacker's win.
/// </summary>
public interface IOnBattleFinishedHandler
{
    void OnFinished(int result);
    bool IsSendToServerSuccess();
}
