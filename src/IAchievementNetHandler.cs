/// <summary>
/// Told when the achievement list arrives and when an achievement changes.
/// </summary>
public interface IAchievementNetHandler
{
    void OnReceiveListAchievement();
    void OnReceiveNewsAchivement();
}

/// <summary>
/// Told when an achievement award was taken: the award and the achievement after it.
/// </summary>
public interface IAwardAchievementNetHandler
{
    void OnAchievementReceiveAward(int award, achievement data);
}
