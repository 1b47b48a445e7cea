using HoneyComb;

/// <summary>
/// A defending force placed on the battle map: the template's force entry plus the instance id the
/// server gave it (0 for a template's own force).
/// </summary>
public class ForceInsObject : Construction.ForceObject
{
    public int instance_id;

    public ForceInsObject() {}

    public ForceInsObject(int object_id, int nuqi_id, Vector2i pos, int instance_id)
        : base(object_id, nuqi_id, pos)
    {
        this.instance_id = instance_id;
    }
}
