/// <summary>
/// Which value of the player changed (Player.OnPlayerAttiChangeHandler).
/// </summary>
public enum PlayerAtti
{
    Player_Name,
    Player_Level,
    Player_Exp,
    Player_Gold,
    Player_Wood,
    Player_Stone,
    Player_Diamond,
    Player_Pk,
}
