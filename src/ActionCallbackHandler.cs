/// <summary>
/// Called when a soldier's action (attack, hurt, move, idle) is over.
/// </summary>
public delegate void ActionCallbackHandler(Soldier soldier);
