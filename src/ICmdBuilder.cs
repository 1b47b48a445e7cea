/// <summary>
/// One command builder per command type (XCommandBuilder): Build makes the command from what was
/// set on the builder, Clear forgets it.
/// </summary>
public interface ICmdBuilder
{
    ICommand Build();
    void Clear();
}
