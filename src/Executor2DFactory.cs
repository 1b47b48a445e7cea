/// <summary>
/// Adds no overrides, so Create returns null for every command.
/// </summary>
public class Executor2DFactory : ExecutorFactory
{
    public Executor2DFactory()
        : base()
    {

    }

}
