/// <summary>
/// 本类主要功能：
/// [1] 本类是携带部分属性的基类，当构建每个军队的本体类时由引用创建管理类中的本类子类的对象来进行初始化。
///     每个子类对象的功能是携带从DgryTemProData（表）中拿到的对应的数据。
/// </summary>

public class ObjAttribute
{
	public ObjAttribute()
	{
	}

    /// <summary>
    /// The base returns null, so Clone yields a copy only where a derived type overrides it.
    /// </summary>
    public virtual ObjAttribute Clone()
    {
        return null;
    }
}
