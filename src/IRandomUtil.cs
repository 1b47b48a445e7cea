using System;

public class IRandomUtil
{
    private static Random random;

    /// <summary>
    /// Must be called before Range or RangeI. The same seed reproduces the same sequence.
    /// </summary>
    public static void Init(int seed)
    {
        random = new System.Random(seed);
    }

    public static float Range(float min, float max)
    {
        // Works at four decimal places. For example, Range(0.5f, 1f) gives values from 0.5 up to
        // 0.9999, and Range(0f, 3f) from 0 up to 2.9999.
        int minInt = (int)(min * 10000);
        int maxInt = (int)(max * 10000);
        int retInt = random.Next(minInt, maxInt);
        float retValue = (float)Math.Round(((float)retInt / 10000), 4);

        return retValue;
    }

    public static int RangeI(int min, int max)
    {
        // max is exclusive: RangeI(0, 3) gives 0, 1 or 2.
        int retValue = random.Next(min, max);
        return retValue;
    }
}
