// A plain stand-in for the Google Analytics plugin's GoogleAnalyticsV4 component: each hit is logged
// to the console and sent nowhere.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("Analytics event: " + eventCategory + "/" + eventAction + "/" + eventLabel + " " + value);
    }
}
