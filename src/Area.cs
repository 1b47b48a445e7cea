using System.Runtime.InteropServices;

public class Area
{
	[DllImport("__Internal",EntryPoint="_getCountryCode")]
	private static extern string _getCountryCode();
	
	public static string getCountryCode()
	{
		 string countryCode = "CN";
#if UNITY_IPHONE
		countryCode = _getCountryCode();
#elif UNITY_ANDROID
		countryCode = AndroidUtils.GetCountry();
		LogDebug.Log("===>country code: " + countryCode);
#else
		
#endif
		return countryCode;
	}

    public static int GetCountryID()
    {
        string curAreaName = getCountryCode();
        return AreaUtil.GetAreaID(curAreaName);
    }
}
