/*
 * Reads the device's country code, lowercase. On iOS it calls native functions linked into the
 * player ("__Internal"), and on Android it calls static methods on a Java plugin class.
 * GetCountryBySim tries the SIM's country first and falls back to GetCountry. GetCountry falls
 * back to "en" when the native call returns null or empty.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;



/// <summary>
///  기기 언어정보를 가져옵니다.
/// </summary>
static class DeviceLocale
{
    [DllImport("__Internal", EntryPoint = "UnityLocale_GetISOLanguage")]
    extern public static string UnityLocale_GetISOLanguage();

    [DllImport("__Internal", EntryPoint = "UnityLocale_GetSimISOCountry")]
    extern public static string UnityLocale_GetSimISOCountry();

    [DllImport("__Internal", EntryPoint = "UnityLocale_GetISOCountry")]
    extern public static string UnityLocale_GetISOCountry();

    public static string GetCountry()
    {
        string value;
        AndroidJavaClass nativeClass = new AndroidJavaClass("com.StarFish.UnityAndroidPlugin.UnityLocale");
        value = nativeClass.CallStatic<string>("getCountry");

        if (string.IsNullOrEmpty(value)) value = "en";

        return value.ToLower();
    }

    public static string GetCountryBySim()
    {
        string value;

        AndroidJavaClass nativeClass = new AndroidJavaClass("com.StarFish.UnityAndroidPlugin.UnityLocale");
        value = nativeClass.CallStatic<string>("getSimCountryIso");

        if (string.IsNullOrEmpty(value))
            value = GetCountry();

        return value.ToLower();
    }
}
