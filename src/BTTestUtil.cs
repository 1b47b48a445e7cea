/// <summary>
/// Test helper that always returns the fixed test stage area number 2.
/// </summary>
public class BTTestUtil
{
    public static int GetTestArea()
    {
        return 2;    //测试关卡
    }
}
