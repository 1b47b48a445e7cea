/// <summary>
/// Inherits every IDumper method unchanged, so each dump call does nothing.
/// </summary>
public class EmptyDumper : IDumper {
    public EmptyDumper() : base() { }
}
