/// <summary>
/// A buff a unit carries: Run ticks it per round, RunOnce applies it once, RunDestory takes its
/// effect back.
/// </summary>
public interface IBuff
{
    int GetBuffID();
    int GetBuffType();
    int GetRoundCounter();
    bool IsValid();
    void Run();
    void RunOnce();
    void RunDestory();
}
