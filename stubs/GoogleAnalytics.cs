// Stand-in for Google Analytics (an analytics service, not rebuilt): screens and events are logged.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour
{
    public static GoogleAnalytics instance;

    void Awake()
    {
        instance = this;
    }

    public void LogScreen(string title)
    {
        Debug.Log("analytics screen: " + title);
    }

    public void LogEvent(string category, string action, string label)
    {
        Debug.Log("analytics event: " + category + " " + action + " " + label);
    }
}
