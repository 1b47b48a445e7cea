namespace Guide
{
    /// <summary>
    /// 引导/任务状态
    /// </summary>
    public enum GuideTaskStatus
    {
        Sleep = 0,
        Ready,
        Running,
        Finish,
    }

    /// <summary>
    /// 任务优先级: High 为触发任务(id小于9000), Normal 为主线任务链
    /// </summary>
    public enum GuidePriority
    {
        Normal,
        High,
    }

    /// <summary>
    /// 引导类型(配置Newbie2D,配置Newbie3D), newbie_guide 表的 type 列
    /// </summary>
    public enum GuideArrowType
    {
        Newbie2D = 0,
        Newbie3D = 1,
    }

    /// <summary>
    /// 箭头方向, newbie_guide 表的 arrowdir 列
    /// </summary>
    public enum ArrowDir
    {
        Up = 0,
        Down = 1,
        Left = 2,
        Right = 3,
    }

    /// <summary>
    /// 有专门处理器的引导ID: 20 + 指引编号(两位) + 步骤(两位)
    /// </summary>
    public enum GuideEnum : uint
    {
        Guide0703 = 200703,
        Guide0799 = 200799,
        Guide0804 = 200804,
        Guide0807 = 200807,
        Guide0899 = 200899,
        Guide1001 = 201001,
        Guide1003 = 201003,
        Guide1099 = 201099,
        Guide1103 = 201103,
        Guide1105 = 201105,
        Guide1199 = 201199,
        Guide1703 = 201703,
        Guide1901 = 201901,
        Guide1902 = 201902,
        Guide1922 = 201922,
        Guide1951 = 201951,
        Guide1952 = 201952,
        Guide1961 = 201961,
        Guide1963 = 201963,
        Guide1964 = 201964,
        Guide1969 = 201969,
    }
}
