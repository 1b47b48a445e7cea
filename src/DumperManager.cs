/// <summary>
/// Holds the dumper of the running battle; the initializer picks it (a file dumper for a live
/// battle, an empty one for replays).
/// </summary>
public class DumperManager
{
    static DumperManager _instance;

    IDumper _dumper = new EmptyDumper();

    public static DumperManager Instance()
    {
        if (_instance == null)
        {
            _instance = new DumperManager();
        }
        return _instance;
    }

    public IDumper Dumper
    {
        get { return _dumper; }
    }

    public void SetDumper(IDumper dumper)
    {
        _dumper = (dumper != null) ? dumper : new EmptyDumper();
    }
}
