/*
 * Starts a persistent analytics session through the Flurry singleton and keeps launch statistics
 * in PlayerPrefs: a session counter and the number of days since the first recorded launch.
 * LogEvent forwards named events with string parameters to the same analytics instance.
 */
using UnityEngine;

using Analytics;


public class FlurryUse : MonoBehaviour
{
    public string _iosApiKey = string.Empty;
    public string _androidApiKey = string.Empty;

    public int sessionNumber;
    public int intentosNivel;
    public int daysPlaying;

    public static FlurryUse instance;

    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(this.gameObject);
            instance = this;

            Analytics.IAnalytics analytics = MonoSingleton<Flurry>.Instance;

            analytics.SetLogLevel(Analytics.LogLevel.All);
            analytics.StartSession(_iosApiKey, _androidApiKey);

            // GetInt returns 0 for a missing key, so the first launch records session 1.
            sessionNumber = PlayerPrefs.GetInt("SessionNumber");
            sessionNumber++;

            PlayerPrefs.SetInt("SessionNumber", sessionNumber);

            // The first launch date is stored once as DateTime.ToBinary text and parsed back
            // below. For example, a first launch three and a half days ago gives daysPlaying 3,
            // because Days drops partial days.
            if (!PlayerPrefs.HasKey("FirstDay"))
                PlayerPrefs.SetString("FirstDay", System.DateTime.Now.ToBinary().ToString());

            System.DateTime currentDate = System.DateTime.Now;
            long binaryDate = System.Convert.ToInt64(PlayerPrefs.GetString("FirstDay"));
            System.DateTime firstDate = System.DateTime.FromBinary(binaryDate);

            System.TimeSpan difference = currentDate.Subtract(firstDate);

            daysPlaying = difference.Days;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    //Flurry log event
    public void LogEvent(string eventName, System.Collections.Generic.Dictionary<string, string> parameters)
    {        
        IAnalytics analytics = MonoSingleton<Flurry>.Instance;
        
        analytics.LogEvent(eventName, parameters);
    }

    /// <summary>
    /// Marked conditional on UNITY_EDITOR, so calls to it are removed from builds that lack that
    /// symbol.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void Assert(bool condition, string message, Object context)
    {
        if (condition)
            return;

        Debug.LogError(message, context);
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void AssertNotNull(object target, string message, Object context)
    {
    }
}
