// Stand-in for the AppsFlyer SDK, an install-attribution service that is not rebuilt here: it
// keeps and prints what it was given.
using System;

public static class AppsFlyer
{
    public static string DevKey { get; private set; }
    public static string AppID { get; private set; }
    public static string CallbackObject { get; private set; }

    public static void setAppsFlyerKey(string key)
    {
        DevKey = key;
        Console.WriteLine("[appsflyer] key " + key);
    }

    public static void setAppID(string appID)
    {
        AppID = appID;
        Console.WriteLine("[appsflyer] app id " + appID);
    }

    public static void init(string devKey, string callbackObject)
    {
        DevKey = devKey;
        CallbackObject = callbackObject;
        Console.WriteLine("[appsflyer] init " + devKey + ", callbacks to " + callbackObject);
    }
}
