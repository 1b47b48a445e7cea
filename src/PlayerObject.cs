/// <summary>
/// Declares the four layer kinds that ConstructionLayer subclasses report. Also defines
/// PlayerObject, a plain record of object id, instance id, direction and grid coordinates, built
/// from raw values or from an editor_object.
/// </summary>
public enum LayerType
{
    Base,               //不被认作层，只是临时占位符
    Model,              //中间层，最高层，主要是对地形扩散处理优化
    Sky,                //高空层，效果最差的层
    Terrain             //地表层，高低结合，效果较好的层
}

public class PlayerObject
{
    public int object_id;

    public int instance_id;//instance id is bigger than zero

    public int direction;

    //网格xy
    public int x;
    public int y;

    /// <summary>
    /// Marks both ids as -1, while direction and coordinates stay 0.
    /// </summary>
    public PlayerObject()
    {
        object_id = -1;
        instance_id = -1;
    }

    public PlayerObject(int o, int i, int x, int y)
    {
        object_id = o;
        instance_id = i;
        this.y = y;
        this.x = x;
    }

    /// <summary>
    /// Direction is copied as stored, which ToEditorObject fills as the Y rotation divided by 60.
    /// </summary>
    public PlayerObject(editor_object o)
    {
        object_id = o.Object_id;
        x = o.Grid_x;
        instance_id = o.Instance_id;
        y = o.Grid_y;
        direction = o.Direction;
    }
}
