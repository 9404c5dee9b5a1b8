/*
 * Starts a Flurry analytics session the first time the shared instance is requested. It logs
 * events tagged with the app and Unity versions, and has editor-only assertion helpers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Analytics;

public class AnalyticsHelper : MonoBehaviour
{
    private static AnalyticsHelper instance = null;



    [Header("Flurry Settings")]
    [SerializeField]
    private static string _iosApiKey = "YOUR_IOS_FLURRY_API_KEY";

    [SerializeField]
    private static string _androidApiKey = "YOUR_ANDROID_FLURRY_API_KEY";

    public static AnalyticsHelper GetInstance()
    {
        // The cast to object compares the raw reference, skipping UnityEngine.Object's overridden
        // equality. Once the instance is assigned it is reused, and the session start below runs
        // only on that first call.
        if ((object)instance == null)
        {
            instance = new AnalyticsHelper();

            var flurry = Flurry.Instance;
            flurry.SetLogLevel(LogLevel.All);
            flurry.StartSession(_iosApiKey, _androidApiKey);
        }

        return instance;
    }

    /// <summary>
    /// Attaches AppVersion and UnityVersion to every event. It does not start the session itself;
    /// that happens in GetInstance.
    /// </summary>
    public static void LogEvent(String evt)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("AppVersion", Application.version);
        data.Add("UnityVersion", Application.unityVersion);

        Flurry.Instance.LogEvent(evt, data);
    }


    /// <summary>
    /// Conditional on UNITY_EDITOR means calls to these helpers are removed from builds where that
    /// symbol is not defined.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    static void Assert(bool condition, string message)
    {
        if (!condition)
            Debug.LogError(message);
    }


    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    static void AssertNotNull(object target, string message)
    {
    }
}
