/*
 * Calls a static Java GetCountry method through one shared Android Java object to get the locale;
 * GetBindID always returns an empty string.
 */
using UnityEngine;

public class AndroidUtils
{
    static AndroidJavaObject javaObject = new AndroidJavaObject("com.nd.zentafen.an_common.AndroidUtils");
    /**
     * 获取Android平台语言国家
     */
    public static string GetCountry()
    {
        return javaObject.CallStatic<string>("GetCountry");
    }
    /**
     * 获取是否绑定UC账号
     */
    public static string GetBindID()
    {
        return string.Empty;
    }
}
