/// <summary>
/// Plays a triggered trap on the battlefield; Play hands the finish handler on to the effect that
/// ends last.
/// </summary>
public abstract class ITriPlayer
{
    protected TriData _data;

    public ITriPlayer(TriData data)
    {
        _data = data;
    }

    public virtual void Play(OnVoidHandler handler)
    {
    }

    public abstract BuffType GType();
}
