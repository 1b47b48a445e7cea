/// <summary>
/// The two camps of the running battle and the buffs that act on the whole field. HubDataUtil
/// reaches them through Instance(); Destroy drops them so the next battle starts empty.
/// </summary>
public class HubDataCenter
{
    static HubDataCenter _instance;

    CampData _atkCamp = new CampData();
    CampData _defCamp = new CampData();
    GlobalBuffs _globalBuffs = new GlobalBuffs();

    public static HubDataCenter Instance()
    {
        if (_instance == null)
        {
            _instance = new HubDataCenter();
        }
        return _instance;
    }

    public static void Destroy()
    {
        _instance = null;
    }

    /// <summary>
    /// The player's side (units without the AI flag).
    /// </summary>
    public CampData AtkCamp
    {
        get { return _atkCamp; }
    }

    /// <summary>
    /// The AI side.
    /// </summary>
    public CampData DefCamp
    {
        get { return _defCamp; }
    }

    public GlobalBuffs globalBuffs
    {
        get { return _globalBuffs; }
    }
}
