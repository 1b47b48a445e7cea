/// <summary>
/// Director of a unit in the 2D view: the unit is one child object (IDirector's), with no squad of
/// soldiers as Director3D keeps.
/// </summary>
public class Director2D : IDirector
{
}
